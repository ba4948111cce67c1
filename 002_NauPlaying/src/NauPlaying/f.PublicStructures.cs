/*
 * Ten int-backed region kinds, 0 to 9: none, inner, four corners, four edges.
 */
namespace NauPlaying
{
	public enum RegionalType:int
	{
		None			= 0,
		Inner			= 1,
		TopLeft			= 2,
		TopRight 		= 3,
		BottomRight		= 4,
		BottomLeft		= 5,
		TopEdge			= 6,
		RightEdge		= 7,
		BottomEdge		= 8,
		LeftEdge		= 9,
	}
}

/*
 * Contract for a tag reader: check the file, read it, then expose its Tag.
 */
namespace NTag
{
	public interface ITagReader
	{
		Tag Tag { get; }
		string FilePath { get; }
		bool IsValidFile();
		void Read();
	}
}

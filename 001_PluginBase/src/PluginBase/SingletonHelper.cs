namespace PluginBase
{
	/// <summary>
	/// シングルトン
	/// </summary>
	public class SingletonHelper
		: SingletonHelperBase<iTunesMonitorPlugin>
	{}
}

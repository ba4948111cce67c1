using iTunesLib;

namespace PluginBase
{
	public partial class iTunesMonitorPlugin
	{
		#region Operate the application
		/// <summary>
		/// iTunes に接続し、イベントを購読する
		/// </summary>
		private void ConnectiTunes()
		{
			_app = new iTunesApp();
			_app.OnPlayerPlayEvent += new _IiTunesEvents_OnPlayerPlayEventEventHandler(_app_OnPlayerPlayEvent);
			_app.OnPlayerStopEvent += new _IiTunesEvents_OnPlayerStopEventEventHandler(_app_OnPlayerStopEvent);
			_app.OnAboutToPromptUserToQuitEvent += new _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler(_app_OnAboutToPromptUserToQuitEvent);
			_app.OnQuittingEvent += new _IiTunesEvents_OnQuittingEventEventHandler(_app_OnQuittingEvent);
		}
		#endregion
	}
}

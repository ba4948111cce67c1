namespace PluginBase
{
  /// <summary>  
  /// アプリケーション プレイヤー監視 (Winamp) プラグインのシングルトンヘルパー
  /// </summary>
  public class SingletonHelper : SingletonHelperBase<WinampMonitorPlugin> {}
}

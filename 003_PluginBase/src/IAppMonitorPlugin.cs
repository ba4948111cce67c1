/*
 * Declares the contract for plugins that watch and control a media player. The contract covers
 * status properties, starting and stopping monitoring, sending player commands, Init, Exit and
 * Config hooks, and polling for events through PopAppMonitorEvent. IAppMonitorPlugin adds these
 * members to IPlugin's identity members and to IDisposable.
 */
using System;

namespace PluginBase {
    public enum AppMonitorEvent {
        /// <summary>
        /// None is the zero value, so default(AppMonitorEvent) equals None.
        /// </summary>
        None = 0,
        Connect,
        Disconnect,
        StopPlayingTrack,
        ChangePlayingTrack,
        PluginErrorEvent,
    }

    public interface IAppMonitorPlugin : IDisposable, IPlugin {
        string SupportPlayerName { get; }
        TrackInfo CurrentTrackInfo { get; }
        bool IsBusy { get; }
        bool IsPlaying { get; }
        int PlayerPosition { get; set; }
        int SoundVolume { get; set; }
        bool IsConnected { get; }
        Exception LastException { get; }
        bool StartMonitor(int appMonitorInterval, int appStopWait);
        void StopMonitor();
        bool ControlPlayer(PlayerControl type);
        void Init(object obj);
        void Exit(object obj);
        void Config(object obj);
        AppMonitorEvent PopAppMonitorEvent();
    }
    
    public enum PluginType {
        AppMonitor = 0,
    }
    
    public interface IPlugin {
        PluginType MyPluginType { get; }
        string PluginName { get; }
        string Copyright { get; }
    }

    public enum PlayerControl {
        /// <summary>
        /// Explicit values keep each command's integer fixed even if members are reordered.
        /// </summary>
        Play  = 0,
        Stop = 1,
        Next = 2,
        Prev = 3,
        SwitchPlay = 4,
        Pause = 5,
    }
}

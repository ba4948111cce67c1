// Stand-in for iTunes's scripting (COM) server, compiled into iTunesMonitorPlugin.dll in place of
// the real interop: iTunesApp with what the plug-in calls, IITObject, and a track, an artwork
// collection and an artwork that implement the plug-in's own IITTrack, IITArtworkCollection and
// IITArtwork. It works from the state folder of the stand-in player `stubs/player` (format at the
// top of that script): what it reports is what the folder holds, and what it is told to do is
// written back there. A watcher raises the player's events from the folder's changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace iTunesLib
{
    /// <summary>Base of iTunes's objects.</summary>
    public interface IITObject
    {
    }

    /// <summary>iTunes's application object, connected to the stand-in player's state folder.</summary>
    public class iTunesApp
    {
        public event _IiTunesEvents_OnPlayerPlayEventEventHandler OnPlayerPlayEvent;
        public event _IiTunesEvents_OnPlayerStopEventEventHandler OnPlayerStopEvent;
        public event _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler OnAboutToPromptUserToQuitEvent;
        public event _IiTunesEvents_OnQuittingEventEventHandler OnQuittingEvent;

        readonly string _dir;
        readonly Timer _watcher;
        int _lastIndex;
        string _lastStatus;

        /// <summary>Connects; throws like a failed COM activation when the player was never started.</summary>
        public iTunesApp()
        {
            _dir = Path.Combine(Environment.GetEnvironmentVariable("STUB_PLAYER_DIR") ?? "/tmp/stub-player", "iTunes");
            if (!IsRunning())
            {
                throw new COMException("iTunes is not running");
            }
            PlayerStateData state = ReadState();
            _lastIndex = state.Index;
            _lastStatus = state.Status;
            // The watcher holds this object weakly, so it ends once the caller drops the object.
            _watcher = new Timer(Watch, new WeakReference(this), 200, 200);
        }

        public ITPlayerState PlayerState
        {
            get { return ReadState().Status == "playing" ? ITPlayerState.ITPlayerStatePlaying : ITPlayerState.ITPlayerStateStopped; }
        }

        /// <summary>Seconds into the current track.</summary>
        public int PlayerPosition
        {
            get { return (int)(ReadState().Position / 1000); }
            set { Update(s => s.Position = (long)value * 1000); }
        }

        /// <summary>0..100.</summary>
        public int SoundVolume
        {
            get { return ReadState().Volume; }
            set { Update(s => s.Volume = Math.Max(0, Math.Min(100, value))); }
        }

        public IITTrack CurrentTrack
        {
            get { return ReadState().CurrentTrack(); }
        }

        public void Play()
        {
            Update(s => s.Status = "playing");
        }

        public void PlayPause()
        {
            Update(s => s.Status = (s.Status == "playing" ? "paused" : "playing"));
        }

        public void NextTrack()
        {
            Update(s => { s.Index = (s.Index + 1) % s.Tracks.Length; s.Position = 0; });
        }

        public void PreviousTrack()
        {
            Update(s => { s.Index = (s.Index + s.Tracks.Length - 1) % s.Tracks.Length; s.Position = 0; });
        }

        static void Watch(object weak)
        {
            iTunesApp app = (iTunesApp)((WeakReference)weak).Target;
            if (app != null)
            {
                app.Watch();
            }
        }

        void Watch()
        {
            lock (_watcher)
            {
                if (!IsRunning())
                {
                    _watcher.Dispose();
                    Raise(() => { if (OnAboutToPromptUserToQuitEvent != null) OnAboutToPromptUserToQuitEvent(); });
                    Raise(() => { if (OnQuittingEvent != null) OnQuittingEvent(); });
                    return;
                }
                PlayerStateData state;
                try
                {
                    state = ReadState();
                }
                catch (IOException)
                {
                    return;
                }
                bool playing = state.Status == "playing";
                bool wasPlaying = _lastStatus == "playing";
                if (playing && (!wasPlaying || state.Index != _lastIndex))
                {
                    Raise(() => { if (OnPlayerPlayEvent != null) OnPlayerPlayEvent(state.CurrentTrack()); });
                }
                else if (!playing && wasPlaying)
                {
                    Raise(() => { if (OnPlayerStopEvent != null) OnPlayerStopEvent(state.CurrentTrack()); });
                }
                _lastIndex = state.Index;
                _lastStatus = state.Status;
            }
        }

        /// <summary>Like a COM server, the caller's handler's failure does not reach the player.</summary>
        static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception)
            {
            }
        }

        bool IsRunning()
        {
            string pidFile = Path.Combine(_dir, "pid");
            return File.Exists(pidFile) && Directory.Exists("/proc/" + File.ReadAllText(pidFile).Trim());
        }

        PlayerStateData ReadState()
        {
            return PlayerStateData.Read(_dir);
        }

        void Update(Action<PlayerStateData> change)
        {
            PlayerStateData state = ReadState();
            change(state);
            state.Write(_dir);
        }
    }

    /// <summary>The state file of a stand-in player (see stubs/player).</summary>
    class PlayerStateData
    {
        public int Index;
        public string Status;
        public int Volume;
        /// <summary>Milliseconds into the track, now.</summary>
        public long Position;
        /// <summary>The playlist's lines.</summary>
        public string[] Tracks;

        static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        public static PlayerStateData Read(string dir)
        {
            string[] f = File.ReadAllText(Path.Combine(dir, "state")).Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            PlayerStateData s = new PlayerStateData();
            s.Tracks = File.ReadAllLines(Path.Combine(dir, "playlist"));
            s.Index = int.Parse(f[0]);
            s.Status = f[1];
            s.Volume = int.Parse(f[2]);
            s.Position = long.Parse(f[3]);
            if (s.Status == "playing")
            {
                long length = s.CurrentTrack().Duration * 1000L;
                s.Position = Math.Min(length, s.Position + Now() - long.Parse(f[4]));
            }
            return s;
        }

        public iTunesTrack CurrentTrack()
        {
            return new iTunesTrack(Tracks[Index].Split('\t'));
        }

        public void Write(string dir)
        {
            string tmp = Path.Combine(dir, "state.tmp." + Guid.NewGuid().ToString("N"));
            File.WriteAllText(tmp, string.Format("{0} {1} {2} {3} {4}\n", Index, Status, Volume, Position, Now()));
            File.Replace(tmp, Path.Combine(dir, "state"), null);
        }
    }

    /// <summary>A track: one line of the playlist.</summary>
    class iTunesTrack : IITTrack
    {
        readonly string[] _fields;

        public iTunesTrack(string[] fields)
        {
            _fields = fields;
        }

        public string Name { get { return _fields[1]; } set { _fields[1] = value; } }
        public string Artist { get { return _fields[2]; } set { _fields[2] = value; } }
        public string Album { get { return _fields[3]; } set { _fields[3] = value; } }
        public int TrackNumber { get { return int.Parse(_fields[4]); } set { _fields[4] = value.ToString(); } }
        public int Duration { get { return int.Parse(_fields[5]); } }

        public IITArtworkCollection Artwork
        {
            get { return new iTunesArtworkCollection(_fields.Length > 6 && _fields[6].Length > 0 ? new[] { _fields[6] } : new string[0]); }
        }
    }

    /// <summary>A track's artworks, 1-based.</summary>
    class iTunesArtworkCollection : IITArtworkCollection
    {
        readonly List<IITArtwork> _items = new List<IITArtwork>();

        public iTunesArtworkCollection(string[] paths)
        {
            foreach (string path in paths)
            {
                _items.Add(new iTunesArtwork(path));
            }
        }

        public IITArtwork this[int Index] { get { return _items[Index - 1]; } }
        public int Count { get { return _items.Count; } }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>An artwork: the image file named in the playlist.</summary>
    class iTunesArtwork : IITArtwork
    {
        readonly string _path;

        public iTunesArtwork(string path)
        {
            _path = path;
        }

        public void SaveArtworkToFile(string filePath)
        {
            File.Copy(_path, filePath, true);
        }

        public ITArtworkFormat Format
        {
            get
            {
                switch (Path.GetExtension(_path).ToLowerInvariant())
                {
                    case ".jpg":
                    case ".jpeg": return ITArtworkFormat.ITArtworkFormatJPEG;
                    case ".png": return ITArtworkFormat.ITArtworkFormatPNG;
                    case ".bmp": return ITArtworkFormat.ITArtworkFormatBMP;
                }
                return ITArtworkFormat.ITArtworkFormatUnknown;
            }
        }
    }
}

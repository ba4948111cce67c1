using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PluginBase
{
  /// <summary>  
  /// アプリケーション プレイヤー監視 (Winamp) プラグイン : Winamp API
  /// </summary>
  /// <remarks>
  /// Winamp のウィンドウ (クラス "Winamp v1.x") へのメッセージ (WM_USER の IPC, WM_COMMAND) で
  /// 操作します。文字列は Winamp のプロセスメモリ経由で受け渡します。
  /// 単位はこの境界で変換します: 再生位置は秒 ⇔ ms、音量は 0～100 ⇔ 0～255。
  /// </remarks>
  public partial class WinampMonitorPlugin
  {
    #region Winamp API 定義

    /// <summary>Winamp 操作コマンド (WM_COMMAND の ID)</summary>
    private enum CTRLWINAMP_COMMAND : int
    {
      Previous = 40044, /* 前の曲 */
      Play     = 40045, /* 再生 */
      Pause    = 40046, /* 一時停止 (トグル) */
      Stop     = 40047, /* 停止 */
      Next     = 40048, /* 次の曲 */
      FadeOut  = 40147, /* フェードアウトして停止 */
    }

    private const int WM_COMMAND = 0x0111;
    private const int WM_USER    = 0x0400;
    private const int IPC_ISPLAYING     = 104;
    private const int IPC_GETOUTPUTTIME = 105;
    private const int IPC_JUMPTOTIME    = 106;
    private const int IPC_SETVOLUME     = 122;
    private const int IPC_GETLISTPOS    = 125;
    private const int IPC_GETPLAYLISTFILE = 211;
    private const int IPC_GET_EXTENDED_FILE_INFO = 290;

    private const uint PROCESS_VM_ACCESS = 0x0008 | 0x0010 | 0x0020; /* OPERATION | READ | WRITE */
    private const uint MEM_COMMIT  = 0x1000;
    private const uint MEM_RELEASE = 0x8000;
    private const uint PAGE_READWRITE = 0x04;
    private const int MAX_PATH = 260;
    private const int META_BUFSIZE = 1024;

    /// <summary>Winamp のメタデータ名 (MetaField の値の順)</summary>
    private static readonly string[] META_FIELD_NAMES =
      { "title", "album", "artist", "year", "genre", "track", "length", "comment" };

    private static class NativeMethods
    {
      [DllImport("user32.dll", CharSet = CharSet.Ansi)]
      public static extern IntPtr FindWindowA(string lpClassName, string lpWindowName);

      [DllImport("user32.dll")]
      public static extern IntPtr SendMessageA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

      [DllImport("user32.dll")]
      public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

      [DllImport("kernel32.dll")]
      public static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

      [DllImport("kernel32.dll")]
      public static extern bool CloseHandle(IntPtr hObject);

      [DllImport("kernel32.dll")]
      public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesRead);

      [DllImport("kernel32.dll")]
      public static extern bool WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesWritten);

      [DllImport("kernel32.dll")]
      public static extern IntPtr VirtualAllocEx(IntPtr hProcess, IntPtr lpAddress, UIntPtr dwSize, uint flAllocationType, uint flProtect);

      [DllImport("kernel32.dll")]
      public static extern bool VirtualFreeEx(IntPtr hProcess, IntPtr lpAddress, UIntPtr dwSize, uint dwFreeType);
    }

    #endregion

    #region Winamp API

    /// <summary>Winamp のウィンドウ (IntPtr.Zero … 起動していない)</summary>
    private static IntPtr _API_GetCurrentInstance()
    {
      return NativeMethods.FindWindowA("Winamp v1.x", null);
    }

    private static int _API_SendIPC(int data, int ipc)
    {
      return (int)NativeMethods.SendMessageA(_API_GetCurrentInstance(), WM_USER, new IntPtr(data), new IntPtr(ipc)).ToInt64();
    }

    /// <summary>再生中か (一時停止中は false)</summary>
    private static bool _API_IsPlaying()
    {
      return (_API_SendIPC(0, IPC_ISPLAYING) == 1);
    }

    /// <summary>一時停止中か</summary>
    private static bool _API_GetPaused()
    {
      return (_API_SendIPC(0, IPC_ISPLAYING) == 3);
    }

    /// <summary>再生位置 (秒)</summary>
    private static int _API_GetPosition()
    {
      int ms = _API_SendIPC(0, IPC_GETOUTPUTTIME);
      return (ms < 0 ? ms : ms / 1000);
    }

    /// <summary>再生位置の移動 (秒)</summary>
    private static void _API_SetPosition(int sec)
    {
      _API_SendIPC(sec * 1000, IPC_JUMPTOTIME);
    }

    /// <summary>音量 (0～100)</summary>
    private static int _API_GetVolume()
    {
      int vol = _API_SendIPC(-666, IPC_SETVOLUME);
      return (int)Math.Round(vol * 100 / 255.0);
    }

    /// <summary>音量の設定 (0～100)</summary>
    private static void _API_SetVolume(int vol)
    {
      _API_SendIPC((int)Math.Round(Math.Max(0, Math.Min(100, vol)) * 255 / 100.0), IPC_SETVOLUME);
    }

    /// <summary>プレイリストの再生位置 (0～)</summary>
    private static int _API_GetListPos()
    {
      return _API_SendIPC(0, IPC_GETLISTPOS);
    }

    /// <summary>曲の長さ (秒)</summary>
    private static int _API_GetDuration()
    {
      return _API_SendIPC(1, IPC_GETOUTPUTTIME);
    }

    /// <summary>Winamp の操作</summary>
    private static void _API_Control(CTRLWINAMP_COMMAND command)
    {
      NativeMethods.SendMessageA(_API_GetCurrentInstance(), WM_COMMAND, new IntPtr((int)command), IntPtr.Zero);
    }

    /// <summary>プレイリストのファイル名</summary>
    /// <param name="pos">プレイリストの位置</param>
    /// <param name="name">ファイルパス</param>
    private static bool GetPlayListFilename(int pos, out string name)
    {
      name = string.Empty;
      IntPtr address = NativeMethods.SendMessageA(_API_GetCurrentInstance(), WM_USER, new IntPtr(pos), new IntPtr(IPC_GETPLAYLISTFILE));
      if (address == IntPtr.Zero) { return false; }

      IntPtr process = OpenWinampProcess();
      if (process == IntPtr.Zero) { return false; }
      try
      {
        byte[] buffer = new byte[MAX_PATH];
        UIntPtr read;
        if (!NativeMethods.ReadProcessMemory(process, address, buffer, new UIntPtr((uint)buffer.Length), out read)) { return false; }
        name = CString(buffer);
        return (name.Length > 0);
      }
      finally
      {
        NativeMethods.CloseHandle(process);
      }
    }

    /// <summary>ファイルのメタデータ (Winamp の拡張ファイル情報)</summary>
    /// <param name="path">ファイルパス</param>
    /// <param name="field">要素</param>
    /// <param name="info">値 (取得できなければ空)</param>
    private static bool GetMetaDataInfo(string path, MetaField field, out string info)
    {
      info = string.Empty;
      IntPtr process = OpenWinampProcess();
      if (process == IntPtr.Zero) { return false; }

      byte[] filename = Encoding.Default.GetBytes(path + "\0");
      byte[] metadata = Encoding.Default.GetBytes(META_FIELD_NAMES[(int)field] + "\0");
      int ptr = IntPtr.Size;
      /* extendedFileInfoStruct { char* filename; char* metadata; char* ret; size_t retlen; } + 文字列 */
      int size = ptr * 4 + filename.Length + metadata.Length + META_BUFSIZE;
      IntPtr remote = NativeMethods.VirtualAllocEx(process, IntPtr.Zero, new UIntPtr((uint)size), MEM_COMMIT, PAGE_READWRITE);
      if (remote == IntPtr.Zero) { NativeMethods.CloseHandle(process); return false; }
      try
      {
        long baseAddress = remote.ToInt64();
        long filenameAddress = baseAddress + ptr * 4;
        long metadataAddress = filenameAddress + filename.Length;
        long retAddress = metadataAddress + metadata.Length;

        byte[] block = new byte[size];
        PutPointer(block, 0, filenameAddress);
        PutPointer(block, ptr, metadataAddress);
        PutPointer(block, ptr * 2, retAddress);
        PutPointer(block, ptr * 3, META_BUFSIZE);
        Buffer.BlockCopy(filename, 0, block, ptr * 4, filename.Length);
        Buffer.BlockCopy(metadata, 0, block, ptr * 4 + filename.Length, metadata.Length);

        UIntPtr done;
        if (!NativeMethods.WriteProcessMemory(process, remote, block, new UIntPtr((uint)size), out done)) { return false; }
        if (NativeMethods.SendMessageA(_API_GetCurrentInstance(), WM_USER, remote, new IntPtr(IPC_GET_EXTENDED_FILE_INFO)) == IntPtr.Zero) { return false; }

        byte[] ret = new byte[META_BUFSIZE];
        if (!NativeMethods.ReadProcessMemory(process, new IntPtr(retAddress), ret, new UIntPtr((uint)ret.Length), out done)) { return false; }
        info = CString(ret);
        return true;
      }
      finally
      {
        NativeMethods.VirtualFreeEx(process, remote, UIntPtr.Zero, MEM_RELEASE);
        NativeMethods.CloseHandle(process);
      }
    }

    /// <summary>Winamp のプロセスを開く (IntPtr.Zero … 失敗)</summary>
    private static IntPtr OpenWinampProcess()
    {
      uint processId;
      NativeMethods.GetWindowThreadProcessId(_API_GetCurrentInstance(), out processId);
      return NativeMethods.OpenProcess(PROCESS_VM_ACCESS, false, processId);
    }

    private static void PutPointer(byte[] block, int offset, long value)
    {
      byte[] bytes = (IntPtr.Size == 8 ? BitConverter.GetBytes(value) : BitConverter.GetBytes((int)value));
      Buffer.BlockCopy(bytes, 0, block, offset, bytes.Length);
    }

    private static string CString(byte[] buffer)
    {
      int len = Array.IndexOf(buffer, (byte)0);
      return Encoding.Default.GetString(buffer, 0, (len < 0 ? buffer.Length : len));
    }

    #endregion
  }
}

/*
 * Collects skin settings found anywhere under a folder tree. SeachSkinFiles clears the list,
 * recursively finds each skin_setting.xml, and deserializes it with SkinSetting.Deserialize. It
 * stores a SkinInfo that pairs the path with the setting, and skips files that fail to load.
 * Count, the indexer and GetEnumerator expose the list in search order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.IO;

namespace NauPlaying.Skin
{
  /// <summary>スキン情報</summary>
  public class SkinInfo
  {
    #region = プロパティ =
    /// <summary>ファイル名を含む、スキン設定へのフルパス</summary>
    public string Fullpath { get; set; }

    /// <summary>スキン設定</summary>
    public SkinSetting SkinSetting { get; set; }
    #endregion

    #region * コンストラクタ & デストラクタ *
    /// <summary>コンストラクタ</summary>
    public SkinInfo(string fullpath, SkinSetting skinSetting)
    {
      this.Fullpath = fullpath;
      this.SkinSetting = skinSetting;
    }
    #endregion
  }

  /// <summary>
  /// SkinInfo 型の配列
  /// </summary>
  public class SkinManager
  {
    #region = フィールド変数 =
    private List<SkinInfo> _skins;
    #endregion

    #region = プロパティ =
    public int Count { get { return _skins.Count; } }

    /// <summary>要素に[]で直接アクセス出来る</summary>
    public SkinInfo this[int i] { get { return _skins[i]; } }
    #endregion

    #region * コンストラクタ & デストラクタ *
    public SkinManager()
    {
      _skins = new List<SkinInfo>();
    }
    #endregion

    #region = 公開処理 =
    /// <summary>GetEnumerator()があるからforeachが使える</summary>
    public IEnumerator<SkinInfo> GetEnumerator()
    {
      // A public GetEnumerator is enough for foreach, even though the class does not implement
      // IEnumerable.
      return _skins.GetEnumerator();
    }
    #endregion

    #region = 内部処理 =
    /// <summary>ファイルの検索</summary>
    /// <param name="rootPath">ルートフォルダ名</param>
    /// <param name="pattern">検索パターン</param>
    private static string[] SearchFiles(string rootPath, string pattern)
    {
      // Files directly in rootPath come first, then each subfolder's results in the order
      // GetDirectories returns them, giving a depth-first list.
      StringCollection strCol = new StringCollection();

      // 指定フォルダに条件に合致するファイルがあったら配列に追加
      string[] files = Directory.GetFiles(rootPath, pattern);
      foreach (string file in files)
      {
        strCol.Add(file);
      }

      // 指定フォルダにフォルダがあったらフォルダの分だけ繰り返し
      string[] dirs = Directory.GetDirectories(rootPath);
      foreach (string dir in dirs)
      {
        // フォルダの中まで再帰的に見ていく (読めないフォルダは飛ばす)
        string[] arrayAdd = null;
        // Only a subfolder that throws UnauthorizedAccessException is skipped. Other exceptions,
        // and any failure on rootPath itself, propagate to the caller.
        try { arrayAdd = SearchFiles(dir, pattern); }
        catch (UnauthorizedAccessException) { }
        if (arrayAdd != null)
        {
          strCol.AddRange(arrayAdd);
        }
      }

      string[] strArray = new string[strCol.Count];
      strCol.CopyTo(strArray, 0);
      return strArray;
    }
    #endregion

    #region = 公開処理 =
    public void SeachSkinFiles(string skinFolder)
    {
      // Cleared first, so a failed scan leaves the manager empty rather than holding the previous
      // list.
      _skins.Clear();

      string[] paths = null;
      // Any exception during the search, such as a missing skinFolder, ends the scan with an empty
      // list.
      try
      {
        paths = SearchFiles(skinFolder, "skin_setting.xml");
        if (paths == null) return;
      }
      catch (Exception)
      {
        return;
      }

      SkinSetting setting;
      foreach (string path in paths)
      {
        // A file that fails to deserialize is skipped. Count can therefore be lower than the
        // number of files found, and indexes count only loaded skins.
        try
        {
          setting = SkinSetting.Deserialize(path);
          _skins.Add(new SkinInfo(path, setting));
        }
        catch (Exception)
        {
          continue;
        }
      }
    }
    #endregion
  }
}

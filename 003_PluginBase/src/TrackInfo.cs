/*
 * Holds the metadata for one track, with every string property empty and Duration zero at the
 * start. Format fills a template with these values, Clear resets them, and DeepCopy returns a
 * memberwise copy.
 */
using System;

using System.Xml.Serialization;

namespace PluginBase
{
    [Serializable]
    public class TrackInfo : IDisposable
    {
        #region プロパティ
        public string FilePath { get; set; }
        public string Name { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string ArtworkFilepath { get; set; }
        public string TrackNo { get; set; }
        public int Duration { get; set; }
        #endregion
    
        #region 構築/消滅
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public TrackInfo()
        {
            FilePath = "";
            Name     = "";
            Artist   = "";
            Album    = "";
            TrackNo  = "";
            ArtworkFilepath  = "";
            Duration = 0;
        }

        /// <summary>
        ///     デストラクタ
        /// </summary>
        ~TrackInfo()
        {
            // The finalizer passes false, which tells Dispose(bool) not to touch managed members.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 本人専用のDispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        
        #region メソッド

        /// <summary>
        /// 情報をクリア
        /// </summary>
        public void Clear()
        {
            FilePath = "";
            Name     = "";
            Artist   = "";
            Album    = "";
            TrackNo  = "";
            ArtworkFilepath  = "";
            Duration = 0;
            // Dispose here only suppresses finalization, because Dispose(bool) is empty, so the
            // cleared instance stays usable.
            Dispose() ;
        }

        /// <summary>
        /// 指定のフォーマット文字列を元にTrack情報をフォマット文字列に置換して返す
        /// </summary>
        public string Format(string format)
        {
            string str = format;
            // Each code matches in either case. For example, with Name "Song" and Artist "X", the
            // template "%T - %a" gives "Song - X", and %N or %n becomes a newline.
            str = str.Replace("%A", Artist);
            str = str.Replace("%a", Artist);
            str = str.Replace("%L", Album);
            str = str.Replace("%l", Album);
            str = str.Replace("%I", TrackNo);
            str = str.Replace("%i", TrackNo);
            str = str.Replace("%T", Name);
            str = str.Replace("%t", Name);
            str = str.Replace("%N", "\n");
            str = str.Replace("%n", "\n");
            return (str);
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        public TrackInfo DeepCopy()
        {
            // All fields are strings or an int, so the memberwise copy shares no mutable state
            // with the original.
            TrackInfo shallowClone = (TrackInfo)MemberwiseClone();   // TrackInfoクラスのMemberwiseClone()を呼び出す
            return shallowClone;
        }
        #endregion

        #endregion
    }
}

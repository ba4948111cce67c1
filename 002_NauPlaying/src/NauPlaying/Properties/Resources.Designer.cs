namespace NauPlaying.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NauPlaying.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース型を使用して、すべての検索リソースに対する現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   System.Drawing.Icon に類似した型 (System.Drawing.Icon にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon AppIcon {
            get {
                object obj = ResourceManager.GetObject("AppIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に類似した型 (System.Drawing.Bitmap にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap MenuNext {
            get {
                object obj = ResourceManager.GetObject("MenuNext", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に類似した型 (System.Drawing.Bitmap にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap MenuPause {
            get {
                object obj = ResourceManager.GetObject("MenuPause", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に類似した型 (System.Drawing.Bitmap にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap MenuPlay {
            get {
                object obj = ResourceManager.GetObject("MenuPlay", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に類似した型 (System.Drawing.Bitmap にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap MenuPrev {
            get {
                object obj = ResourceManager.GetObject("MenuPrev", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に類似した型 (System.Drawing.Bitmap にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap MenuVolDown {
            get {
                object obj = ResourceManager.GetObject("MenuVolDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に類似した型 (System.Drawing.Bitmap にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap MenuVolUp {
            get {
                object obj = ResourceManager.GetObject("MenuVolUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Icon に類似した型 (System.Drawing.Icon にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon NotifiIcon {
            get {
                object obj = ResourceManager.GetObject("NotifiIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Icon に類似した型 (System.Drawing.Icon にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon NotifiIcon_Disable {
            get {
                object obj = ResourceManager.GetObject("NotifiIcon_Disable", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Icon に類似した型 (System.Drawing.Icon にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon NotifiIcon_Disable_Disconnect {
            get {
                object obj = ResourceManager.GetObject("NotifiIcon_Disable_Disconnect", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Icon に類似した型 (System.Drawing.Icon にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon NotifiIcon_Disable_Intro {
            get {
                object obj = ResourceManager.GetObject("NotifiIcon_Disable_Intro", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Icon に類似した型 (System.Drawing.Icon にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon NotifiIcon_Disconnect {
            get {
                object obj = ResourceManager.GetObject("NotifiIcon_Disconnect", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Icon に類似した型 (System.Drawing.Icon にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon NotifiIcon_Intro {
            get {
                object obj = ResourceManager.GetObject("NotifiIcon_Intro", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap に類似した型 (System.Drawing.Bitmap にキャストされる) のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap PositionCursor {
            get {
                object obj = ResourceManager.GetObject("PositionCursor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

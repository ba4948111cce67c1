/*
 * Holds the application's user-editable settings, describes how each one appears in a Windows
 * Forms property grid through display-name, category, description and editor attributes, and saves
 * or loads the whole object as XML. Font, Color and Keys properties are excluded from XML and
 * paired with hidden string properties whose accessors call Generic.ConvertToString and
 * Generic.ConvertFromString, so the file holds text while other code uses the typed value. The
 * constructor fills in defaults, which deserialization then overwrites with whatever elements the
 * file contains. DeepCopy returns a copy with its own Font. ColorF keeps channels as floats and
 * clamps them back into a Color, and EditorBoardLocate lets the grid edit a Point through a modal
 * form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace NauPlaying
{
	/// <summary>
	/// アプリケーション設定クラス
	/// </summary>
	[TypeConverter(typeof(PropertyDisplayConverter))]
	public class AppSetting
	{
		#region [[[ 宣言 ]]]

		/// <summary>
		/// EditorBoardLocate, declared at the end of this file, supplies the grid's edit dialog for
		/// this Point and for the two per-player locations.
		/// </summary>
		[PropertyDisplayName("01 : 表示位置")]
        [Category("01 : 表示設定")]
		[Description("ボード表示位置")]
		[Editor(typeof(EditorBoardLocate), typeof(UITypeEditor))]
		public Point BoardLocation { get; set; }

		[PropertyDisplayName("02 : 表示フォーマット")]
		[Category("01 : 表示設定")]
		[Description("曲情報として表示されるテキストのフォーマット\n以下の制御文字が使用できます。（半角英数）\n%A : アーティスト名\n%L : アルバム名\n%T : トラック名\n%I : トラック番号\n%N : 改行")]
		public string TextFormat { get; set; }

		[PropertyDisplayName("03 : 表示倍率")]
		[Category("01 : 表示設定")]
		[Description("表示される際の倍率を指定します。")]
		public float ZoomMaginification { get; set; }

		[PropertyDisplayName("04 : ボード不透明度")]
		[Category("01 : 表示設定")]
		[Description("表示される際の不透明度を 1:不透明～0:透明の間で設定します。")]
		public float BoardAlpah { get; set; }

		[PropertyDisplayName("05 : 標準アートワーク")]
        [Category("01 : 表示設定")]
		[Description("アートワークが存在しない場合の表示イメージファイル名を設定します。\n（使用しない場合は空にしてください。アプリケーションが用意する標準のイメージを使用します。）")]
		[Editor(typeof(EditorFileOpen), typeof(UITypeEditor))]
		public string NoneArtworkImageFilename { get; set; }

		[PropertyDisplayName("06 : 標準アートワークの使用/不使用")]
        [Category("01 : 表示設定")]
		[Description("true : アートワークが存在しない場合 NoneArtworkImageFilename へ設定したイメージを表示します。\nfalse : 表示しない。（透過されます）")]
		public bool DispNoneArtworkImage { get; set; }

		/// <summary>
		/// Only used in place of BoardLocation when EnablePlayerBoardLocation is true, per the grid
		/// text. It is still saved and loaded whatever that flag holds.
		/// </summary>
		[PropertyDisplayName("07 : iTunes 表示位置")]
		[Category("01 : 表示設定")]
		[Description("iTunes ボード表示位置\n「09 : プレーヤでの表示位置の切り替え」=true で有効です。 false の場合は、「01 : 表示位置」が使用されます。")]
		[Editor(typeof(EditorBoardLocate), typeof(UITypeEditor))]
		public Point iTunesBoardLocation { get; set; }

		[PropertyDisplayName("08 : Winamp 表示位置")]
		[Category("01 : 表示設定")]
		[Description("Winamp ボード表示位置\n「09 : プレーヤでの表示位置の切り替え」=true で有効です。 false の場合は、「01 : 表示位置」が使用されます。")]
		[Editor(typeof(EditorBoardLocate), typeof(UITypeEditor))]
		public Point WinampBoardLocation { get; set; }

		[PropertyDisplayName("09 : プレーヤでの表示位置の切り替え")]
		[Category("01 : 表示設定")]
		[Description("プレーヤー専用のボード表示位置使用するかの設定。\ntrue : 行う、false : 行わない。")]
		public bool EnablePlayerBoardLocation { get; set; }


		/// <summary>
		/// XmlIgnore keeps XmlSerializer away from Font, which has no parameterless constructor.
		/// The value reaches the file only through TextFontAsString below.
		/// </summary>
		[PropertyDisplayName("01 : テキストフォント")]
        [Category("02 : テキスト設定")]
		[Description("テキストフォント")]
        [XmlIgnore]
		public Font TextFont { get; set; }
		/// <summary>
		/// This is the form XmlSerializer writes and reads for TextFont, because it is public and
		/// read/write. Browsable(false) hides it from the grid, so users edit only the typed
		/// property. On load, the setter replaces TextFont with whatever ConvertFromString returns.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string TextFontAsString
		{
			get { return Generic.ConvertToString<Font>(TextFont); }
			set { TextFont = Generic.ConvertFromString<Font>(value); }
		}

		/// <summary>
		/// Color is excluded from XML because its public properties are read-only, so XmlSerializer
		/// could not round-trip it. TextColor1AsString carries it instead.
		/// </summary>
		[PropertyDisplayName("02 : テキスト色1")]
        [Category("02 : テキスト設定")]
		[Description("テキスト色1")]
        [XmlIgnore]
		public Color TextColor1 { get; set; }
		/// <summary>
		/// Same pattern as TextFontAsString: the hidden string is the persisted value and writing
		/// it overwrites TextColor1.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string TextColor1AsString
		{
			get { return Generic.ConvertToString<Color>(TextColor1); }
			set { TextColor1 = Generic.ConvertFromString<Color>(value); }
		}

		[PropertyDisplayName("03 : テキスト色2")]
        [Category("02 : テキスト設定")]
		[Description("テキスト色2")]
        [XmlIgnore]
		public Color TextColor2 { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string TextColor2AsString
		{
			get { return Generic.ConvertToString<Color>(TextColor2); }
			set { TextColor2 = Generic.ConvertFromString<Color>(value); }
		}

		[PropertyDisplayName("04 : テキスト描画モード")]
        [Category("02 : テキスト設定")]
		[Description("テキストの描画モード\nNormal : テキスト色1で普通に描画。\nOutline : アウトライン（縁）のみをテキスト色2で描画。\nBorder : フチ文字描画。文字部分をテキスト色1、縁をテキスト色2で描画。\nShadow : 影つき文字描画。文字部分をテキスト色1、影をテキスト色2で描画。")]
		public TextDrawingMode TextDrawingMode { get; set; }

		[PropertyDisplayName("05 : アウトライン表示幅")]
        [Category("02 : テキスト設定")]
		[Description("テキストのアウトライン線幅 1 ～ 10で設定\nTextDrawingMode でどのモードを選択しているかで意味が異なります。\nNormal : 使用されません。\nOutline : アウトライン（縁）の描画幅となります。\nBorder : アウトライン（縁）の描画幅となります。\nShadow : 影のずれとして使用されます。\nBorderAndShadow : アウトライン幅と 影のずれとして使用されます。")]
		public int OutlineWidth { get; set; }

		[PropertyDisplayName("06 : スキン側のテキスト描画設定を使用する")]
        [Category("02 : テキスト設定")]
		[Description("スキン側のテキスト描画設定を使用するかの設定。\ntrue : スキン設定のテキスト描画設定を使用する。\nfalse : アプリケーション設定のテキスト描画設定を使用する。")]
		public bool UseSkinTextDrawingSetting { get; set; }

		[PropertyDisplayName("07 : スキン側のフォント設定を使用する")]
        [Category("02 : テキスト設定")]
		[Description("スキン側のフォント設定を使用するかの設定。\ntrue : スキン設定のフォント設定を使用する。\nfalse : アプリケーション設定のフォント設定を使用する。")]
		public bool UseSkinTextFont { get; set; }


		/// <summary>
		/// The range given in the grid text is guidance only. This auto-property stores whatever
		/// value is assigned, and the same holds for the other numeric settings here.
		/// </summary>
		[PropertyDisplayName("01 : フェードイン時間[ms]")]
        [Category("03 : アニメーション設定")]
		[Description("フェードイン時間[ms]\n0～10000[ms]で設定。フェードインを無効にしたい場合は 0 を設定。")]
		public int FadeinTime { get; set; }

		[PropertyDisplayName("02 : フェードアウト時間[ms]")]
        [Category("03 : アニメーション設定")]
		[Description("フェードアウト時間[ms]\n0～10000[ms]で設定。フェードアウトを無効にしたい場合は 0 を設定。")]
		public int FadeoutTime { get; set; }

		[PropertyDisplayName("03 : スクロールモード")]
        [Category("03 : アニメーション設定")]
		[Description("スクロールモード\nNone : スクロールしない。\nMode1 : 前進スクロール。\nMode2 : 前進→後進で往復スクロール。")]
		public ScrollMode ScrollMode { get; set; }

		[PropertyDisplayName("04 : 1ステップの移動量[px]")]
        [Category("03 : アニメーション設定")]
		[Description("スクロール時の1ステップの移動量[px]\n1～100で設定。小さくすると遅く細かく、大きくすると早く荒く動く。")]
		public int ScrollStep { get; set; }

		[PropertyDisplayName("05 : 動作後の停止時間[ms]")]
        [Category("03 : アニメーション設定")]
		[Description("スクロール動作後の停止時間[ms]\n0～10000[ms]で設定。スクロール動作後のため時間。")]
		public int ScrollStopTime { get; set; }

		[PropertyDisplayName("06 : スクロールしない場合の停止時間[ms]")]
        [Category("03 : アニメーション設定")]
		[Description("スクロールしない場合の停止時間[ms]\n0～10000[ms]で設定。スクロールしない場合や、テキストが短くてスクロールする必要がない場合に使用される。")]
		public int NoneScrollStopTime { get; set; }

		[PropertyDisplayName("07 : ステップタイム[ms]")]
        [Category("03 : アニメーション設定")]
		[Description("アニメーションステップタイム[ms]\n10～1000[ms]で設定。スクロールの早さも変わるので注意。\n＊ アニメーション実行間隔を短くすると負荷が重くなるので注意。")]
		public int StepTime { get; set; }

		[PropertyDisplayName("08 : スクロール加速度")]
        [Category("03 : アニメーション設定")]
		[Description("スクロール速さの加速度を0～2で設定。\n加速したくない場合は 0 を設定してください。具体的な加速処理は1ステップごとに ScrollStep へ、カウント * ScrollAcceleration を加算していきます。ただし、最大 ScrollStep * 10 で打ち止めです。")]
		public float ScrollAcceleration { get; set; }


		[PropertyDisplayName("01 : ショートカットキー有効/無効")]
		[Category("04 : ショートカットキー設定")]
		[Description("ショートカットキーを有効にする。\ntrue : 有効。\nfalse : 無効")]
		public bool EnableShortcutKey { get; set; }

		/// <summary>
		/// Each shortcut key follows the TextFont pattern: the typed Keys value is ignored by XML
		/// and paired with a hidden string property that is saved instead.
		/// </summary>
		[PropertyDisplayName("02 : 再生/停止")]
		[Category("04 : ショートカットキー設定")]
		[Description("再生/停止\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys PlaySCKey { get; set; }
		/// <summary>
		/// Removing or renaming one of these string properties changes the XML element name, so
		/// existing settings files would no longer fill the matching key and it would keep its
		/// constructor default.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string PlaySCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(PlaySCKey); }
			set { PlaySCKey = Generic.ConvertFromString<Keys>(value); }
		}

		[PropertyDisplayName("03 : 前の曲")]
		[Category("04 : ショートカットキー設定")]
		[Description("前の曲\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys PrevSCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string PrevSCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(PrevSCKey); }
			set { PrevSCKey = Generic.ConvertFromString<Keys>(value); }
		}

		[PropertyDisplayName("04 : 次の曲")]
		[Category("04 : ショートカットキー設定")]
		[Description("次の曲\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys NextSCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string NextSCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(NextSCKey); }
			set { NextSCKey = Generic.ConvertFromString<Keys>(value); }
		}

		[PropertyDisplayName("05 : 音量を上げる")]
		[Category("04 : ショートカットキー設定")]
		[Description("音量を上げる\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys VolumeUpSCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string VolumeUpSCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(VolumeUpSCKey); }
			set { VolumeUpSCKey = Generic.ConvertFromString<Keys>(value); }
		}

		[PropertyDisplayName("06 : 音量を下げる")]
		[Category("04 : ショートカットキー設定")]
		[Description("音量を下げる\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys VolumeDownSCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string VolumeDownSCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(VolumeDownSCKey); }
			set { VolumeDownSCKey = Generic.ConvertFromString<Keys>(value); }
		}

		[PropertyDisplayName("07 : 通知")]
		[Category("04 : ショートカットキー設定")]
		[Description("通知の有効/無効切り替え\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys SwitchNotifySCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string SwitchNotifySCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(SwitchNotifySCKey); }
			set { SwitchNotifySCKey = Generic.ConvertFromString<Keys>(value); }
		}

		[PropertyDisplayName("08 : イントロモード")]
		[Category("04 : ショートカットキー設定")]
		[Description("イントロモードの有効/無効切り替え\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys SwitchIntroModeSCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string SwitchIntroModeSCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(SwitchIntroModeSCKey); }
			set { SwitchIntroModeSCKey = Generic.ConvertFromString<Keys>(value); }
		}


		[PropertyDisplayName("09 : プレーヤー切り替え")]
		[Category("04 : ショートカットキー設定")]
		[Description("プレーヤー切り替え。\n現在使用しているプレーヤーを切り替えます（メニューで他のプレーヤーを選択するのと同じです）。\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys SwitchUsePlayerSCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string SwitchUsePlayerSCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(SwitchUsePlayerSCKey); }
			set { SwitchUsePlayerSCKey = Generic.ConvertFromString<Keys>(value); }
		}

		[PropertyDisplayName("10 : 再通知")]
		[Category("04 : ショートカットキー設定")]
		[Description("再生曲の再通知。\n現在再生されている曲の曲情報を再通知します。\n（無効にしたい場合は「None」と設定（入力）してください。）")]
        [XmlIgnore]
		public Keys NotiftPlayingTrackInfoSCKey { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string NotiftPlayingTrackInfoSCKeyAsString
		{
			get { return Generic.ConvertToString<Keys>(NotiftPlayingTrackInfoSCKey); }
			set { NotiftPlayingTrackInfoSCKey = Generic.ConvertFromString<Keys>(value); }
		}


		[PropertyDisplayName("01 : イントロ再生開始時間[s]")]
        [Category("05 : イントロ設定")]
		[Description("イントロ再生開始時間[s]を 0 ～ 1000[s] で設定。")]
		public Int32 IntroStartTime { get; set; }

		[PropertyDisplayName("02 : イントロ再生時間[s]")]
        [Category("05 : イントロ設定")]
		[Description("イントロ再生時間[s]を 1 ～ 1000[s] で設定。")]
		public Int32 IntroPlayTime { get; set; }

		[PropertyDisplayName("03 : フェードアウト")]
        [Category("05 : イントロ設定")]
		[Description("イントロ再生時、曲の終わりをフェードアウトする")]
		public bool EnableIntroFadeout { get; set; }

		[PropertyDisplayName("04 : フェードイン")]
        [Category("05 : イントロ設定")]
		[Description("イントロ再生時、曲の開始をフェードインする")]
		public bool EnableIntroFadein { get; set; }

		[PropertyDisplayName("05 : フェード時間[ms]")]
        [Category("05 : イントロ設定")]
		[Description("イントロ再生時のフェード時間を 100～10000[ms] で 100[ms] 間隔で設定。")]
		public Int32 IntroFadeTime { get; set; }

		/// <summary>
		/// Chooses how IntroStartTime and IntroPlayTime are read: as seconds, or as a percentage of
		/// the track length according to the grid text.
		/// </summary>
		[PropertyDisplayName("06 : イントロ再生開始時間、再生時間の単位")]
        [Category("05 : イントロ設定")]
		[Description("イントロ再生開始時間、再生時間の単位を設定。[%]の場合、総演奏時間に対するパーセンテージをなります。設定値が100%以上こえた場合は通常再生となります。")]
		public IntroTimeUnit IntroTimeUnit { get; set; }

		
		[PropertyDisplayName("01 : 起動時通知を無効にする")]
		[Category("06 : その他設定")]
		[Description("起動時通知を無効にする。\ntrue : 起動時に通知無効。\nfalse : 起動時に通知有効")]
		public bool InitDisableNotify { get; set; }

		[PropertyDisplayName("02 : 使用プレーヤ")]
		[Category("06 : その他設定")]
		[Description("監視対象のプレーヤを選択。")]
		public PlayerType PlayerType { get; set; }

		[PropertyDisplayName("03 : バルーンチップの表示設定")]
		[Category("06 : その他設定")]
		[Description("バルーンチップの表示を行うかの設定\ntrue : 行う、false : 行わない。\n（注意！ バルーン表示を行うと、キャプチャソフトが起動している場合表示がもたつきます。）")]
		public bool EnableBalloonTip { get; set; }

		[PropertyDisplayName("04 : バルーンチップ表示時間[ms]")]
		[Category("06 : その他設定")]
		[Description("バルーンチップの表示時間[ms]\n（必ずしもこの時間で表示/消去されるわけではないことに注意してください。ユーザーのキーボード、マウス操作がない場合は消えません。これはWinamowsの仕様です。）")]
		public int BalloonTipTimeout { get; set; }

		[PropertyDisplayName("05 : プレーヤーサーチの優先プレイヤー")]
		[Category("06 : その他設定")]
		[Description("プレーヤーサーチの優先プレイヤー\nプレーヤーサーチが有効な場合の優先順位。")]
		public PlayerSearchPriority PlayerSearchPriority { get; set; }

		[PropertyDisplayName("06 : プレーヤーサーチ")]
		[Category("06 : その他設定")]
		[Description("プレーヤーサーチを行うかの設定\ntrue : 行う、false : 行わない。")]
		public bool EnablePlayerSearch { get; set; }

		[PropertyDisplayName("07 : 強制プレイヤー変更")]
		[Category("06 : その他設定")]
		[Description("優先プレーヤーが起動した場合にモニタープレーヤを強制で切り替えるかの設定。\ntrue : 行う、false : 行わない。")]
		public bool EnableForcedChangePlayer { get; set; }


		/// <summary>
		/// Hidden from the grid but still public and read/write, so it is written to the settings
		/// file. A value loaded from a file replaces the constructor default.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string HelpURL { get; set; }

		/// <summary>
		/// Hidden from the grid like HelpURL. The only value set in this class is the constructor
		/// default of 100.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int PluginEventInterval { get; set; }

		#endregion - 宣言 -


		/// <summary>
		/// コンストラクタ AppSetting
		/// </summary>
		public AppSetting()
		{
			// XmlSerializer runs this parameterless constructor before applying file contents, so
			// any element missing from an older settings file keeps the default assigned here.
			BoardLocation = new Point(100, 0);
			NoneArtworkImageFilename = "Noimage.png";
			DispNoneArtworkImage = true;

			iTunesBoardLocation = new Point(100, 0);
			WinampBoardLocation = new Point(100, 0);
			EnablePlayerBoardLocation = false;

			// With the codes from the TextFormat description, this gives artist, a space, album, a
			// line break, then track number, " - " and track name, for example "Artist Album" over
			// "3 - Title".
			TextFormat = "%A %L%N%I - %T";
            // If the named family is not installed, the Font constructor falls back to a default
            // family rather than throwing.
            TextFont = new Font("ＭＳ ゴシック", 36, FontStyle.Bold);
			TextColor1 = Color.FromArgb(255, 255, 64);
			TextColor2 = Color.FromArgb(64, 64, 0);
			TextDrawingMode = TextDrawingMode.Border;
			OutlineWidth = 2;
			UseSkinTextDrawingSetting = false;
			UseSkinTextFont = false;
			ZoomMaginification = 1.0f;
			// 0.85 on the 1-opaque to 0-transparent scale described for BoardAlpah, so the board
			// is mostly opaque.
			BoardAlpah = 0.85f;

			FadeinTime = 250;
			FadeoutTime = 250;
			ScrollMode = ScrollMode.Mode2;
			ScrollStep = 5;
			ScrollStopTime = 300;
			NoneScrollStopTime = 1750;
			StepTime = 50;
			ScrollAcceleration = 1.0f;

			EnableBalloonTip = true;
			BalloonTipTimeout = 100;

			InitDisableNotify = false;
			PlayerType = PlayerType.iTunes;
			EnableShortcutKey = false;
			// Keys is a flags enum, so a shortcut is one key code ORed with modifier bits. Here
			// Space carries Control and Alt, giving Ctrl+Alt+Space.
			PlaySCKey = Keys.Space | Keys.Control | Keys.Alt;
			// LButton(1) | MButton(4) | Space(32) adds up to 37, the key code of Keys.Left, so the
			// default is Ctrl+Alt+Left.
			PrevSCKey = Keys.LButton | Keys.MButton | Keys.Space | Keys.Control | Keys.Alt;
			// 1 + 2 + 4 + 32 = 39, which is Keys.Right, giving Ctrl+Alt+Right.
			NextSCKey = Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control | Keys.Alt;
			// RButton(2) | MButton(4) | Space(32) = 38, which is Keys.Up, giving Ctrl+Alt+Up.
			VolumeUpSCKey = Keys.RButton | Keys.MButton | Keys.Space | Keys.Control | Keys.Alt;
			// Back(8) | Space(32) = 40, which is Keys.Down, giving Ctrl+Alt+Down.
			VolumeDownSCKey = Keys.Back | Keys.Space | Keys.Control | Keys.Alt;
			SwitchNotifySCKey = Keys.N | Keys.Control | Keys.Alt;
			SwitchIntroModeSCKey = Keys.I | Keys.Control | Keys.Alt;
			SwitchUsePlayerSCKey = Keys.S | Keys.Control | Keys.Alt;
			NotiftPlayingTrackInfoSCKey = Keys.T | Keys.Control | Keys.Alt;

			// With IntroTimeUnit.Sec below, these defaults mean playback starts at 0 s and runs
			// for 90 s.
			IntroStartTime = 0;
			IntroPlayTime = 90;
			EnableIntroFadein = true;
			EnableIntroFadeout = true;
			IntroFadeTime = 500;
			IntroTimeUnit = IntroTimeUnit.Sec;
			PlayerSearchPriority = PlayerSearchPriority.iTunes;
			EnablePlayerSearch = false;
			EnableForcedChangePlayer = false;


			HelpURL = "http://www.help-site.example/nau_help/index.html";
			PluginEventInterval = 100;
		}


		#region シリアライズ＆デシリアライズ & DeepCopy
		/// <summary>
		/// XMLファイルへシリアライズ
		/// </summary>
		/// <param name="filename">
		/// ファイル名
		/// </param>
		public void Serialize(string filename)
		{
			// FileMode.Create overwrites an existing file or creates a new one, so the previous
			// settings are replaced in full. The using block closes the file even if serialization
			// throws.
			XmlSerializer serializer = new XmlSerializer(typeof(AppSetting));
			using (FileStream fs = new FileStream(filename, FileMode.Create))
			{
				serializer.Serialize(fs, this);
			}
		}


		/// <summary>
		/// XMLファイルを読み込み、デシリアライズ
		/// </summary>
		/// <param name="filename">
		/// ファイル名
		/// </param>
		/// <returns>
		/// 設定クラス
		/// </returns>
		public static AppSetting Deserialize(string filename)
		{
			// FileMode.Open throws if the file does not exist, and malformed XML makes Deserialize
			// throw. Neither is caught here, so callers see those exceptions.
			XmlSerializer serializer = new XmlSerializer(typeof(AppSetting));
			using (FileStream fs = new FileStream(filename, FileMode.Open))
			{
				// The result is a fresh instance built by the constructor and then overwritten
				// from the file, not this class's static state.
				return (AppSetting)serializer.Deserialize(fs);
			}
		}


		/// <summary>
		/// ディープコピーします。
		/// （オブジェクトメンバーのFontも新しくインスタンスされるコピー）
		/// </summary>
		/// <returns>
		/// コピー済みのインスタンス
		/// </returns>
		public AppSetting DeepCopy()
		{
			// MemberwiseClone copies every field shallowly. Points, Colors, enums and numbers are
			// values and strings are immutable, so only the Font reference would otherwise be
			// shared.
			AppSetting appSetting = (AppSetting)this.MemberwiseClone();
			// Cloning gives the copy its own Font, so disposing or replacing one instance's font
			// leaves the other untouched. TextFont must not be null here, or this line throws.
			appSetting.TextFont = (Font)this.TextFont.Clone();

			return appSetting;
		}
		#endregion
	}


	/// <summary>
	/// カラーのチャンネル別処理Structure
	/// </summary>
	public struct ColorF
	{
		/// <summary>
		/// Channels are floats so arithmetic on them can run below 0 or above 255 without wrapping.
		/// ConvColor clamps them only when a Color is built.
		/// </summary>
		public float A;
		public float R;
		public float G;
		public float B;

		/// <summary>
		/// Computed on every read from the current channel values; nothing is cached.
		/// </summary>
		public Color Color
		{
			get { return ConvColor(this); }
		}

		public ColorF(float a, float r, float g, float b)
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		/// <summary>
		/// Alpha is set to 0, so the resulting Color is fully transparent unless A is assigned
		/// later.
		/// </summary>
		public ColorF(float r, float g, float b)
		{
			A = 0f;
			R = r;
			G = g;
			B = b;
		}

		/// <summary>
		/// Copies the 0–255 byte channels unchanged into floats, so converting straight back
		/// returns the same ARGB values.
		/// </summary>
		public ColorF(Color col)
		{
			A = col.A;
			R = col.R;
			G = col.G;
			B = col.B;
		}

		/// <summary>
		/// Color へ変換
		/// </summary>
		public static Color ConvColor(ColorF col)
		{
			return ConvColor(col.A, col.R, col.G, col.B);
		}

		/// <summary>
		/// Color へ変換
		/// </summary>
		public static Color ConvColor(float a, float r, float g, float b)
		{
			// Each cast truncates toward zero before the clamps below. For example, (300.7, -5,
			// 12.9, 128) becomes (300, -5, 12, 128) and then (255, 0, 12, 128).
			int _a = (int)a;
			int _r = (int)r;
			int _g = (int)g;
			int _b = (int)b;
			if (_a > 255) _a = 255;
			if (_a < 0) _a = 0;
			if (_r > 255) _r = 255;
			if (_r < 0) _r = 0;
			if (_g > 255) _g = 255;
			if (_g < 0) _g = 0;
			if (_b > 255) _b = 255;
			if (_b < 0) _b = 0;

			// The clamps keep every argument within 0–255, the range Color.FromArgb accepts
			// without throwing.
			return Color.FromArgb(_a, _r, _g, _b);
		}
	}


	/// <summary>
	/// AppSetting 独自エディタ表示ボード座標
	/// </summary>
	class EditorBoardLocate : UITypeEditor
	{
		/// <summary>
		/// Created on first edit and reused afterwards, so one form instance serves every edit made
		/// through this editor object.
		/// </summary>
		private FormPositioner _form;

		public EditorBoardLocate()
		{ }

		/// <summary>
		/// Modal makes the property grid show a "..." button that calls EditValue, instead of a
		/// drop-down.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (_form == null)
				_form = new FormPositioner();
			// The value is unboxed to Point, so this editor suits only Point properties, such as
			// the three location settings above.
			_form.Location = (Point)value;

			// On OK the form's position becomes the new value. Any other result returns the
			// original value, which leaves the property unchanged.
			if (_form.ShowDialog() == DialogResult.OK)
				return _form.Location;

			return value;
		}
	}
}

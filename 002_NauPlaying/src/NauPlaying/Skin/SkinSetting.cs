/*
 * Holds one skin's appearance: descriptive text, text drawing, background and board layout. The
 * attributes drive how a property grid groups and labels each property. XmlSerializer saves and
 * loads the object. Font and Color are marked XmlIgnore, and each is paired with a hidden string
 * property that converts through Generic's TypeConverter helpers, so the XML holds those strings.
 * The constructor fills in defaults first, and loading then overwrites only the elements found in
 * the file.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

using System.IO;

namespace NauPlaying.Skin
{
	/// <summary>
	/// スキン設定クラス
	/// </summary>
	[TypeConverter(typeof(PropertyDisplayConverter))]
	public class SkinSetting
	{
		#region 01 : このスキンに関して
		[DescriptionAttribute("著作権")]
		[PropertyDisplayName("01 : 著作権")]
		[Category("01 : このスキンに関して")]
		public string Copyright
		{
			get;
			set;
		}

		[PropertyDisplayName("02 : コメント")]
		[Category("01 : このスキンに関して")]
		[Description("コメント")]
		public string Comment
		{
			get;
			set;
		}
		
		[PropertyDisplayName("03 : タイトル")]
		[Category("01 : このスキンに関して")]
		[Description("タイトル")]
		public string SkinTitle
		{
			get;
			set;
		}
		
		[PropertyDisplayName("04 : バージョン")]
		[Category("01 : このスキンに関して")]
		[Description("バージョン")]
		public string Version
		{
			get;
			set;
		}

		#endregion
		
		#region 02 : テキスト設定
		[XmlIgnore]
		[PropertyDisplayName("01 : テキストフォント")]
		[Category("02 : テキスト設定")]
		[Description("テキストフォント")]
		public Font TextFont
		{
			get;
			set;
		}
		/// <summary>
		/// XmlSerializer reads and writes this string in place of TextFont. On load, the setter
		/// parses it back into a Font, and text the converter cannot parse can throw, which makes
		/// Deserialize fail.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string TextFontAsString
		{
			get
			{
				return Generic.ConvertToString(this.TextFont);
			}
			set
			{
				this.TextFont = Generic.ConvertFromString<Font>(value);
			}
		}

		[PropertyDisplayName("02 : テキスト色1")]
		[Category("02 : テキスト設定")]
		[Description("テキスト色")]
		[XmlIgnore]
		public Color TextColor1
		{
			get;
			set;
		}
		/// <summary>
		/// The same string-twin pattern as TextFontAsString applies here, and to every other
		/// AsString property below.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string TextColor1AsString
		{
			get
			{
				return Generic.ConvertToString(this.TextColor1);
			}
			set
			{
				this.TextColor1 = Generic.ConvertFromString<Color>(value);
			}
		}
		
		[PropertyDisplayName("03 : テキスト色2")]
		[Category("02 : テキスト設定")]
		[Description("テキスト色2")]
		[XmlIgnore]
		public Color TextColor2
		{
			get;
			set;
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string TextColor2AsString
		{
			get
			{
				return Generic.ConvertToString(this.TextColor2);
			}
			set
			{
				this.TextColor2 = Generic.ConvertFromString<Color>(value);
			}
		}

		[PropertyDisplayName("04 : テキスト描画モード")]
		[Category("02 : テキスト設定")]
		[Description("テキストの描画モード\n"
		             + "Normal : テキスト色1で普通に描画。\n"
		             + "Outline : アウトライン（縁）のみをテキスト色2で描画。\n"
		             + "Border : フチ文字描画。文字部分をテキスト色1、縁をテキスト色2で描画。\n"
		             + "Shadow : 影つき文字描画。文字部分をテキスト色1、影をテキスト色2で描画。")]
		public TextDrawingMode TextDrawingMode
		{
			get;
			set;
		}
		
		[PropertyDisplayName("05 : アウトライン表示幅")]
		[Category("02 : テキスト設定")]
		[Description("テキストのアウトライン線幅 1 ～ 10で設定\n"
		             + "TextDrawingMode でどのモードを選択しているかで意味が異なります。\n"
		             + "Normal : 使用されません。\n"
		             + "Outline : アウトライン（縁）の描画幅となります。\n"
		             + "Border : アウトライン（縁）の描画幅となります。\n"
		             + "Shadow : 影のずれとして使用されます。")]
		public int OutlineWidth
		{
			get;
			set;
		}
		#endregion
		
		#region 03 : 背景設定
		[PropertyDisplayName("01 : 背景イメージモード")]
		[Category("03 : 背景設定")]
		[Description("背景モード\n"
		             + "Solid : 背景色1で塗りつぶし。\n"
		             + "VerticalGraduation1 : 上から下へ背景色1→背景色2でグラデーション。\n"
		             + "VerticalGraduation2 : 上から下へ背景色1でアルファのみを不透明→透明でグラデーション。\n"
		             + "VerticalGraduation3 : 上から下へ背景色1でアルファのみを透明→不透明でグラデーション。\n"
		             + "VerticalGraduation1～3 : 左から右へのグラデーション。1～3の効果はVerticalGraduationと同じです。\n"
		             + "Transparence : 透明。")]
		public BackImageMode BackImageMode
		{
			get;
			set;
		}
		
		[PropertyDisplayName("02 : 背景色1")]
		[Category("03 : 背景設定")]
		[Description("背景色1\n"
		             + "通常の背景色。")]
		[XmlIgnore]
		public Color BackColor1
		{
			get;
			set;
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string BackColor1AsString
		{
			get
			{
				return Generic.ConvertToString(this.BackColor1);
			}
			set
			{
				this.BackColor1 = Generic.ConvertFromString<Color>(value);
			}
		}
		
		[PropertyDisplayName("03 : 背景色2")]
		[Category("03 : 背景設定")]
		[Description("背景色2\n"
		             + "VerticalGraduation1 または HorizontalGraduation1 の時に使用されるがそれ以外は使用されない。")]
		[XmlIgnore]
		public Color BackColor2
		{
			get;
			set;
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string BackColor2AsString
		{
			get
			{
				return Generic.ConvertToString(this.BackColor2);
			}
			set
			{
				this.BackColor2 = Generic.ConvertFromString<Color>(value);
			}
		}
		
		[PropertyDisplayName("04 : グラデーション増加係数")]
		[Category("03 : 背景設定")]
		[Description("グラデーション効果の係り具合\n"
		             + "0 ～ 10で設定。1 以下で変化が小さく、1 以上で変化が大きくなる。")]
		public float GraduationFactor
		{
			get;
			set;
		}
		
		[PropertyDisplayName("05 : バックグランドイメージの表示")]
		[Category("03 : 背景設定")]
		[Description("バックグランドイメージを表示するか\n"
		             + "true に設定した場合は BgImage.png を必ず作ること。")]
		public bool EnableBgImage
		{
			get;
			set;
		}
		
		[XmlIgnore]
		[PropertyDisplayName("06 : バックグランド透過色")]
		[Category("03 : 背景設定")]
		[Description("バックグランドイメージの透過色\n"
		             + "BgTransparentMode で ConstColor を設定した場合に有効。")]
		public Color BgTransparentColor
		{
			get;
			set;
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string BgTransparentColorAsString
		{
			get
			{
				return Generic.ConvertToString(this.BgTransparentColor);
			}
			set
			{
				this.BgTransparentColor = Generic.ConvertFromString<Color>(value);
			}
		}
		
		[PropertyDisplayName("07 : バッググランド透過設定")]
		[Category("03 : 背景設定")]
		[Description("バックグランドイメージの透過設定\n"
		             + "ConstColor : BgTransparentColor を透過色とする。\n"
		             + "OriginColor : イメージの原点のピクセル色を透過色とする。\n"
		             + "Original : イメージをそのまま描画。透過イメージはそのまま透過されます。")]
		public BgTransparentMode BgTransparentMode
		{
			get;
			set;
		}
		
		/// <summary>
		/// This property is both XmlIgnore and Browsable(false), and it has no string twin, so it
		/// is never saved or shown. After Deserialize it keeps the constructor's value of true.
		/// </summary>
		[PropertyDisplayName("08 : バックグランドイメージを背景とするか前景とするか")]
		[Browsable(false)]
		[Category("03 : 背景設定")]
		[Description("バックグランドイメージを背景とするか前景とするか\n"
		             + "true : 背景\n"
		             + "false : 前景")]
		[XmlIgnore]
		public bool BgDrawingBack
		{
			get;
			set;
		}
		#endregion
		
		#region 04 : ボード設定
		[PropertyDisplayName("01 : ボードサイズ")]
		[Category("04 : ボード設定")]
		[Description("ボードサイズ")]
		public Size BoardSize
		{
			get;
			set;
		}
		
		[PropertyDisplayName("02 : テキスト表示領域")]
		[Category("04 : ボード設定")]
		[Description("テキスト表示領域")]
		public Rectangle TextDispRect
		{
			get;
			set;
		}
		
		[PropertyDisplayName("03 : アートワーク表示領域")]
		[Category("04 : ボード設定")]
		[Description("アートワーク表示領域\n"
		             + "正方で指定してください。")]
		public Rectangle ArtworkDispRect
		{
			get;
			set;
		}
		
		[PropertyDisplayName("04 : バッググランド表示領域")]
		[Category("04 : ボード設定")]
		[Description("バックグランドイメージの表示領域")]
		public Rectangle BgImageDispRect
		{
			get;
			set;
		}
		
		[PropertyDisplayName("05 : アートワークの表示設定")]
		[Category("04 : ボード設定")]
		[Description("アートワークを表示するか\n"
		             + "true でアートワークがあった場合に表示する。")]
		public bool EnableArtwork
		{
			get;
			set;
		}
		#endregion
		
		
		/// <summary>
		/// Because XmlSerializer runs this constructor before applying the file's elements, every
		/// default here also stands in for any element missing from a saved skin.
		/// </summary>
		public SkinSetting()
		{
			this.Copyright = "none";
			this.Comment = "スキンの雛形です";
			this.SkinTitle = "template skin";
			this.Version = "0";
			
			// The board size must be set before the rectangles below, because they are computed
			// from it. They are computed only once, so changing BoardSize later does not move
			// them.
			this.BoardSize = new Size(512, 96);
			this.EnableArtwork = true;
			
			this.BackImageMode = BackImageMode.VerticalGraduation4;
			this.BackColor1 = Color.FromArgb(0,32,192);
			this.BackColor2 = Color.FromArgb(0,0,0);
			this.GraduationFactor = 1.5F;
			this.EnableBgImage = false;
			this.BgTransparentColor = Color.Black;
			this.BgTransparentMode = BgTransparentMode.Original;
			// With a 512×96 board, this gives a 96×96 square at X = 512 − 96 = 416, flush with the
			// right edge.
			this.BgImageDispRect = new Rectangle(this.BoardSize.Width - this.BoardSize.Height,
			                                     0, this.BoardSize.Height, this.BoardSize.Height);
			this.BgDrawingBack = true;
			
			int pad = 3;
			// With pad = 3, the artwork square is (3, 3, 90, 90), since 96 − 3 × 2 = 90.
			this.ArtworkDispRect = new Rectangle(pad, pad,
			                                     this.BoardSize.Height - pad * 2, this.BoardSize.Height - pad * 2);
			// The artwork's Right edge is 3 + 90 = 93, so the text starts at 93 + 3 = 96.
			int l = this.ArtworkDispRect.Right + pad;
			// The text area is (96, 3, 413, 90): 512 − 96 − 3 = 413, which leaves a 3-pixel margin
			// on the right.
			this.TextDispRect = new Rectangle(l, pad,
			                                  this.BoardSize.Width - l - pad, this.BoardSize.Height - pad * 2);
			
			// Font(string, float) measures the size in points, so this default is 25 pt.
			this.TextFont = new Font("ＭＳ ゴシック", 25);
			this.TextColor1 = Color.FromArgb(255,255,64);
			this.TextColor2 = Color.FromArgb(64,64,0);
			this.TextDrawingMode = TextDrawingMode.Border;
			this.OutlineWidth = 2;
		}

		/// <summary>
		/// ファイルにシリアライズする
		/// </summary>
		/// <param name="filename">ファイルパス</param>
		public void Serialize(string filename)
		{
			// The XML holds the public read/write properties not marked XmlIgnore, which means the
			// AsString forms for fonts and colours.
			XmlSerializer xs = new XmlSerializer(typeof(SkinSetting));
			// FileMode.Create overwrites an existing file from the start.
			using (FileStream fs = new FileStream(filename, FileMode.Create))
			{
				xs.Serialize(fs, this);
			}
		}

		/// <summary>
		/// ファイルからデシリアライズを行う
		/// </summary>
		/// <param name="filename">ファイルパス</param>
		public static SkinSetting Deserialize(string filename)
		{
			XmlSerializer xs = new XmlSerializer(typeof(SkinSetting));
			// FileMode.Open throws if the file does not exist, so callers must handle a missing
			// skin file.
			using (FileStream fs = new FileStream(filename, FileMode.Open))
			{
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// DTDs are prohibited and no resolver is set, so a file containing a DOCTYPE makes
				// reading throw, and no external resources are fetched.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				readerSettings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(fs, readerSettings))
				{
					SkinSetting setting = (SkinSetting)xs.Deserialize(reader);
					return setting;
				}
			}
		}
		
		/// <summary>
		/// メンバーごとのコピー
		/// </summary>
		/// <returns></returns>
		public SkinSetting DeepCopy()
		{
			// MemberwiseClone copies each field. The Color, Size and Rectangle values become
			// independent copies, while the Font and string references are shared with the
			// original.
			SkinSetting setting = (SkinSetting)this.MemberwiseClone();
			return setting;
		}
	}
}

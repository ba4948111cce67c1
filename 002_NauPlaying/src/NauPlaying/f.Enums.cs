/*
 * Declares the option enums for transparency, background fill, player choice, intro timing, text
 * drawing and scrolling. Every enum here except the flags enum uses EnumDisplayNameConverter as
 * its TypeConverter and gives each member an EnumDisplayName label string. Members without
 * explicit values count up from 0, so the first member of each enum is its default value.
 */
using NTag;
using System;
using System.ComponentModel;

namespace NauPlaying
{
	/// <summary>
	/// 0: 背景を透過するのに使う色を描画色から指定する。(ConstColor)
	/// 1: 背景を透過するのに使うカラーキーを、画像中の原点(0,0)の色とする。
	///    (OriginColor)
	/// 2: ビットマップ側の透過設定に従う。(Original)
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum BgTransparentMode
	{
		/// <summary>
		/// Explicit values 0 to 2 match the numbering in the summary, so a stored integer maps
		/// straight to a member.
		/// </summary>
		[EnumDisplayName("BgTransparentColor を使用する (ConstColor)")]
		ConstColor = 0,
		[EnumDisplayName("原点(0, 0)をカラーキーとする (OriginColor)")]
		OriginColor = 1,
		[EnumDisplayName("ビットマップの透過設定に従う (Original)")]
		Original = 2,
	}

	/// <summary>
	/// 背景に描画するビットマップの描画モードを指定する。
	/// 
	/// 0: 背景色1で塗りつぶす。
	/// 1: 上から下へ背景色1から背景色2でグラデーション。
	/// 2: 上から下へ背景色1から背景色2、アルファは不透明から透明、
	///    再度不透明に戻る変化でグラデーション。
	/// 3: 上から下へ背景色1から背景色2、アルファは透明から不透明、
	///    再度透明に戻る変化でグラデーション。
	/// 4: 上から下へ背景色1、アルファは不透明から透明に変化。
	/// 5: 上から下へ背景色1、アルファは透明から不透明に変化。
	/// 6: 左から右へ背景色1から背景色2でグラデーション。
	/// 7: 左から右へ背景色1から背景色2、アルファは不透明から透明、
	///    再度不透明に戻る変化でグラデーション。
	/// 8: 左から右へ背景色1から背景色2、アルファは透明から不透明、
	///    再度透明に戻る変化でグラデーション。
	/// 9: 左から右へ背景色1、アルファは不透明から透明に変化。
	/// 10:左から右へ背景色1、アルファは透明から不透明に変化。
	/// 11: 背景を塗りつぶさない。
	/// </summary>
	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum BackImageMode
	{
		/// <summary>
		/// Values 1 to 5 run top to bottom and 6 to 10 repeat the same five variants left to right,
		/// each horizontal value being its vertical counterpart plus 5: VerticalGraduation3 = 3
		/// pairs with HorizontalGraduation3 = 8.
		/// </summary>
		[EnumDisplayName("背景色1で塗りつぶし (Solid)")]
		Solid = 0,
		[EnumDisplayName("上から下へ背景色1→背景色2で塗りつぶし (VerticalGraduation1)")]
		VerticalGraduation1 = 1,
		[EnumDisplayName("上から下へ背景色1→背景色2、アルファを不透明→透明→不透明で変化させて塗りつぶし (VerticalGraduation2)")]
		VerticalGraduation2 = 2,
		[EnumDisplayName("上から下へ背景色1→背景色2、アルファを透明→不透明→透明で変化させて塗りつぶし (VerticalGraduation3)")]
		VerticalGraduation3 = 3,
		[EnumDisplayName("上から下へ背景色1で、アルファを不透明→透明で変化させて塗りつぶし (VerticalGraduation4)")]
		VerticalGraduation4 = 4,
		[EnumDisplayName("上から下へ背景色で1、アルファを透明→不透明で変化させて塗りつぶし (VerticalGraduation5)")]
		VerticalGraduation5 = 5,

		[EnumDisplayName("左から右へ背景色1→背景色2で塗りつぶし (HorizontalGraduation1)")]
		HorizontalGraduation1 = 6,
		[EnumDisplayName("左から右へ背景色1→背景色2 、アルファを不透明→透明→不透明で変化させて塗りつぶし (HorizontalGraduation2)")]
		HorizontalGraduation2 = 7,
		[EnumDisplayName("左から右へ背景色1→背景色2 、アルファを透明→不透明→透明で変化させて塗りつぶし (HorizontalGraduation3)")]
		HorizontalGraduation3 = 8,
		[EnumDisplayName("左から右へ背景色1で、アルファを不透明→透明で変化させて塗りつぶし (HorizontalGraduation4)")]
		HorizontalGraduation4 = 9,
		[EnumDisplayName("左から右へ背景色1で、アルファを透明→不透明で変化させて塗りつぶし (HorizontalGraduation5)")]
		HorizontalGraduation5 = 10,
		/// <summary>
		/// Transparence = 11 follows both gradient ranges.
		/// </summary>
		[EnumDisplayName("透明 (Transparence)")]
		Transparence = 11,
	}

	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum PlayerType
	{
		/// <summary>
		/// As the first member with no explicit value, Unknwon is 0 and thus the default
		/// PlayerType; its label asks that it not be chosen.
		/// </summary>
		[EnumDisplayName("使用しないでください。(Unknwon)")]
		Unknwon,

		[EnumDisplayName("iTunes")]
		iTunes,

		[EnumDisplayName("Winamp")]
		Winamp,
	}

	/// <summary>
	/// Members are single bits combined with |, so All = 0x0001 | 0x0002 = 0x0003; test a single
	/// player with &amp; or HasFlag, since All contains both bits.
	/// </summary>
	[Flags]
	public enum SerachedPlayerTypeFlags
	{
		None = 0x0000,
		iTunes = 0x0001,
		Winamp = 0x0002,
		All = iTunes | Winamp,
	}

	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum IntroTimeUnit
	{
		/// <summary>
		/// Sec is 0 and Percentage is 1; the label defines Percentage relative to total play time.
		/// </summary>
		[EnumDisplayName("単位を[秒]で指定")]
		Sec,
		[EnumDisplayName("単位を[%]で指定(総演奏時間に対するパーセンテージ)")]
		Percentage,
	}

	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum PlayerSearchPriority
	{
		/// <summary>
		/// iTunes is 0, so it is the default priority.
		/// </summary>
		[EnumDisplayName("iTunesを優先")]
		iTunes,

		[EnumDisplayName("Winampを優先")]
		Winamp,
	}

	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum TextDrawingMode
	{
		/// <summary>
		/// Values run 0 to 4 in declaration order; BorderAndShadow is 4, a separate value rather
		/// than a combination of Border and Shadow.
		/// </summary>
		[EnumDisplayName("通常描画 (Normal)")]
		Normal,

		[EnumDisplayName("アウトライン (Outline)")]
		Outline,

		[EnumDisplayName("縁文字 (Border)")]
		Border,

		[EnumDisplayName("影つき (Shadow)")]
		Shadow,

		[EnumDisplayName(" 縁文字で影つき (BorderAndShadow)")]
		BorderAndShadow,
	}

	[TypeConverter(typeof(EnumDisplayNameConverter))]
	public enum ScrollMode
	{
		/// <summary>
		/// None is 0 and so the default; the labels call Mode1 forward and Mode2 back-and-forth.
		/// </summary>
		[EnumDisplayName("なし (None)")]
		None,

		[EnumDisplayName("前進 (Mode1)")]
		Mode1,

		[EnumDisplayName("往復 (Mode2)")]
		Mode2,
	}
}

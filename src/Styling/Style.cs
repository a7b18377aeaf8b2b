/*
 * Enumerations for drawing style choices: named colors, font size units, line, fill and hatch
 * patterns, and horizontal and vertical text placement. Values are implicit unless set, so each
 * member's number follows from its position.
 */
namespace QUADATO.Harness.MathLib.Styling
{
	using System.Windows;

	using Color = System.Windows.Media.Color;


	/// <summary>
	/// Describes flexible colors
	/// </summary>
	public enum FlexNamedColor
	{
		/// <summary>
		/// Invalid is zero, so an unset FlexNamedColor defaults to Invalid; Custom is 1 and the
		/// named colors start at 2 with Black.
		/// </summary>
		Invalid = 0,
		Custom,
		Black,
		Brown,
		OliveGreen,
		DarkGreen,
		DarkTeal,
		DarkBlue,
		Indigo,
		Gray80,
		DarkRed,
		Orange,
		DarkYellow,
		Green,
		Teal,
		Blue,
		BlueGray,
		Gray,
		Red,
		LightOrange,
		Lime,
		SeaGreen,
		Aqua,
		LightBlue,
		Violet,
		Gray40,
		Pink,
		Gold,
		Yellow,
		BrightGreen,
		Turquoise,
		SkyBlue,
		Plum,
		Gray25,
		Rose,
		Tan,
		LightYellow,
		LightGreen,
		LightTurquoise,
		PaleBlue,
		Lavender,
		White,
		Gray20
	}

	public enum FontSizeUnit
	{
		/// <summary>
		/// Default is 0, the value of an uninitialized FontSizeUnit.
		/// </summary>
		Default,
		ObjectRelative,
		SubscreenRelative,
		WindowRelative,
		WorldSpace,
		Points,
		Pixels
	}

	/// <summary>
	/// Describes line patterns.
	/// </summary>
	public enum LPattern
	{
		NotSet = 0,
		Solid,
		SimpleDashed,
		LongDashes,
		LongDashesDoubleShortDash,
		DottedLine,
		DashesDots,
		DashesDoubleDot,
		DashesTrippleDot,
		DraftingCenterLine,
		/// <summary>
		/// DraftingCenterLine is implicitly 9, so setting 11 here leaves 10 unnamed; the ISO
		/// members run 11 to 24 and ArrowHead is 25.
		/// </summary>
		ACAD_ISO02W100 = 11,
		ACAD_ISO03W100,
		ACAD_ISO04W100,
		ACAD_ISO05W100,
		ACAD_ISO06W100,
		ACAD_ISO07W100,
		ACAD_ISO08W100,
		ACAD_ISO09W100,
		ACAD_ISO10W100,
		ACAD_ISO11W100,
		ACAD_ISO12W100,
		ACAD_ISO13W100,
		ACAD_ISO14W100,
		ACAD_ISO15W100,
		ArrowHead,
		ArrowTail,
		ArrowBoth,
		ArrowHeadPx,
		ArrowTailPx,
		ArrowBothPx
	}

	/// <summary>
	/// Describes fill patterns.
	/// </summary>
	public enum FPattern
	{
		/// <summary>
		/// Only NotSet carries this attribute.
		/// </summary>
		[Attributes.EnumDisplay(false)]
		NotSet = 0,
		None,
		Solid,
		Crosshatch,
		Horizontal,
		Vertical,
		LSlant,
		RSlant,
		Dotted,
		Diamond,
		Checkerboard
	}

	/// <summary>
	/// Describes hatch patterns.
	/// </summary>
	public enum HPattern
	{
		/// <summary>
		/// Custom is implicitly 0, so it is the default HPattern.
		/// </summary>
		Custom,
		ANSI31,
		ANSI32,
		ANSI34,
		ANSI37,
		ISO02W100,
		ISO03W100,
		ISO04W100,
		ISO05W100,
		ISO06W100,
		ISO07W100,
		ISO08W100,
		ISO09W100,
		ISO10W100,
		ISO11W100,
		ISO12W100,
		ISO13W100,
		ISO14W100,
		ISO15W100,
	}

	/// <summary>
	/// Horizontal text alignment
	/// </summary>
	public enum TxtHLocation
	{
		Left = 0,
		Center,
		Right,
		None
	}

	/// <summary>
	/// Horizontal text alignment
	/// </summary>
	public enum TxtAlignment
	{
		/// <summary>
		/// Numbered like TxtHLocation, Left 0 through None 3.
		/// </summary>
		Left = 0,
		Center,
		Right,
		None
	}

	/// <summary>
	/// Vertical text alignment
	/// </summary>
	public enum TxtVLocation
	{
		/// <summary>
		/// Bottom is 0, so it is the default TxtVLocation.
		/// </summary>
		Bottom = 0,
		Middle,
		Top,
		None
	}
}

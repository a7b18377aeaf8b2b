/*
 * A serializable text style that bundles alignment, font, colour and spacing; alignment is stored
 * as two separate fields rather than as a FlexLocation.
 */
using QUADATO.Harness.Common.Persistence;
using System;

namespace QUADATO.Harness.MathLib.Styling
{
	[Serializable]
	[SerializedClass("textstyle")]
	public class TextStyle
	{
		[Serialized("ha")]
		public TxtHLocation HLocation;

		[Serialized("va")]
		public TxtVLocation VLocation;

		[Serialized("font")]
		public FlexFont TextFont;

		[Serialized("col")]
		public FlexColor Color;

		[Serialized("spac")]
		public FlexSpacing Spacing;

		/// <summary>
		/// Only Spacing gets a default here; the font, colour and alignments start as the default
		/// values of their types.
		/// </summary>
		public TextStyle() => this.Spacing = FlexSpacing.Default;

		public TextStyle(FlexLocation location, FlexFont font, FlexColor color, FlexSpacing spacing)
		{
			this.HLocation = location.HLocation;
			this.VLocation = location.VLocation;
			this.TextFont = font;
			this.Color = color;
			this.Spacing = spacing;
		}

		/// <summary>
		/// Copies every field into a new instance; the font, being a struct, is copied by value.
		/// </summary>
		public TextStyle Clone()
		{
			return new TextStyle()
			{
				HLocation = this.HLocation,
				VLocation = this.VLocation,
				TextFont = this.TextFont,
				Color = this.Color,
				Spacing = this.Spacing
			};
		}
	}
}

/*
 * Tests the styling types and serialization metadata. The colour tests cover construction,
 * conversion, text parsing, wire colour codes, contrast, inversion and persistence. Later tests
 * cover fonts, text placement, cloned styles, and the attributes and removed-field handlers a
 * caller's serializer reads.
 */
using System;
using System.Linq;
using System.Reflection;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Attributes;
using QUADATO.Harness.MathLib.DataHolders;
using QUADATO.Harness.MathLib.Styling;
using Xunit;
using Drawing = System.Drawing;

namespace QUADATO.Harness.MathLib.Tests
{
    public class StyleTests
    {
        [Fact]
        public void ColoursConvertAndNamePalette()
        {
            // Without an alpha argument the byte constructor gives a colour equal to FlexColor.Red
            // and to an opaque System.Drawing red.
            var red = new FlexColor((byte)255, (byte)0, (byte)0);
            Assert.Equal(FlexColor.Red, red);
            Assert.Equal(Drawing.Color.FromArgb(255, 255, 0, 0).ToArgb(), red.Color.ToArgb());
            Assert.Equal(FlexColor.Blue, new FlexColor(Drawing.Color.Blue));
            // The packed integer is read as ARGB. unchecked is needed because 0xFFFF0000 exceeds
            // int.MaxValue.
            Assert.Equal(red, new FlexColor(unchecked((int)0xFFFF0000)));
            // Hex output is eight digits in AARRGGBB order.
            Assert.Equal("FFFF0000", red.ToHex());
            Assert.Equal(new Color3(1, 0, 0), red.ToColor3());
            Assert.Equal(red, (FlexColor)new Color3(1f, 0f, 0f));
            Assert.Equal(41, FlexColor.Colors.Count);
            // ColorsExtended maps palette colours to their FlexNamedColor entries.
            Assert.Equal(FlexNamedColor.Gray20, FlexColor.ColorsExtended[FlexColor.Gray20]);
            // Pure red's luminance of 0.3 fixes the weight of the red channel.
            Assert.Equal(0.3f, red.Luminance, 5);
            Assert.False(FlexColor.Invalid.IsValid());
            // A colour defined only by texture and image counts as valid.
            Assert.True(new FlexColor("tex", "img").IsValid());
        }

        [Fact]
        public void ParsesColourText()
        {
            // Float text is four semicolon-separated channels in brackets. Two bare numbers throw
            // rather than returning an invalid colour.
            Assert.Equal(new FlexColor(1, 0.5f, 0, 1), FlexColor.ParseFloatStr("[1; 0.5; 0; 1]"));
            Assert.Throws<FormatException>(() => FlexColor.ParseFloatStr("1; 2"));
            // Three digits are RGB with each digit doubled, so F becomes FF.
            Assert.Equal(FlexColor.Red, FlexColor.ParseHexStr("#F00"));
            Assert.Equal(FlexColor.Red, FlexColor.ParseHexStr("FF0000"));
            // Four digits are ARGB with doubling, so 8 becomes 0x88 = 136. In the eight-digit
            // form, 80 is 128.
            Assert.Equal(new FlexColor((byte)255, (byte)0, (byte)0, (byte)136), FlexColor.ParseHexStr("8F00"));
            Assert.Equal(new FlexColor((byte)255, (byte)0, (byte)0, (byte)128), FlexColor.ParseHexStr("80FF0000"));
            // A five-digit string yields an invalid colour instead of an exception.
            Assert.False(FlexColor.ParseHexStr("12345").IsValid());
            // Name lookup accepts a space inside the name, and an unknown name gives an invalid
            // colour, not an exception.
            Assert.Equal(FlexColor.LightBlue, FlexColor.ParseNameStr("light blue"));
            Assert.Equal(FlexColor.Gray20, FlexColor.ParseNameStr("Gray20"));
            Assert.False(FlexColor.ParseNameStr("Mauve").IsValid());
            Assert.Equal(FlexColor.Red, FlexColor.ParseColorCode("RD"));
            // An unknown two-letter code returns null.
            Assert.Null(FlexColor.ParseColorCode("XX"));
        }

        [Fact]
        public void WireColourCodes()
        {
            Assert.Equal("RD", FlexColor.GetColorCode(FlexColor.Red));
            // GetColorCode falls back to the nearest code, so (230,20,10) still reads RD.
            // TryGetColorCode in the next line fails for that same colour.
            Assert.Equal("RD", FlexColor.GetColorCode(FlexColor.FromRGB255(230, 20, 10)));
            Assert.False(FlexColor.TryGetColorCode(FlexColor.FromRGB255(230, 20, 10), out _));
            Assert.True(FlexColor.TryGetColorCode(FlexColor.Turquoise, out var code));
            Assert.Equal("TQ", code);
            Assert.Equal(string.Empty, FlexColor.GetColorCode(FlexColor.Invalid));
            // A multi-colour's code joins its parts' codes in order.
            Assert.Equal("RDBK", FlexMultiColor.GetColorCode(new FlexMultiColor(FlexColor.Red, FlexColor.Black)));
            Assert.Equal("GN", FlexMultiColor.GetColorCode(FlexColor.Green));
            // hue 357.6 lies 3 degrees from red the short way round
            Assert.Equal("RD", FlexColor.GetColorCode(FlexColor.FromRGB255(255, 0, 10)));
        }

        [Fact]
        public void ContrastAndInversion()
        {
            // Differences run from 0 for identical colours to 1 for black against white.
            Assert.Equal(1, FlexColor.Black.DifferenceToOtherColor(FlexColor.White), 5);
            Assert.Equal(0, FlexColor.Red.DifferenceToOtherColor(FlexColor.Red), 5);
            Assert.Equal(FlexColor.Turquoise, FlexColor.Red.CreateInverted());
            // White on a 250-grey background is too close, so it switches to black. Mid grey on
            // identical mid grey also becomes black, while red on blue stays red.
            Assert.Equal(FlexColor.Black, FlexColor.White.CreateInvertedIfRequired(FlexColor.FromRGB255(250, 250, 250)));
            Assert.Equal(FlexColor.Black, new FlexColor(0.5f, 0.5f, 0.5f).CreateInvertedIfRequired(new FlexColor(0.5f, 0.5f, 0.5f)));
            Assert.Equal(FlexColor.Red, FlexColor.Red.CreateInvertedIfRequired(FlexColor.Blue));
            // The last argument decides whether alpha takes part in the comparison.
            Assert.True(FlexColor.AreSame(FlexColor.Red, FlexColor.Red.ChangeAlpha(0.5f), false));
            Assert.False(FlexColor.AreSame(FlexColor.Red, FlexColor.Red.ChangeAlpha(0.5f), true));

            var textured = new FlexColor(FlexColor.Red, 1, "wood", "wood.png");
            // Texture and image names survive both alpha changes and inversion.
            Assert.Equal("wood", textured.ChangeAlpha(0.5f).Texture);
            Assert.Equal("wood.png", textured.CreateInverted().Image);
            Assert.True(FlexColor.AreSame(new FlexColor("wood", "wood.png"), new FlexColor("wood", "wood.png"), true));
            Assert.False(new FlexColor("wood", "wood.png").Equals(new FlexColor("stone", "stone.png")));
        }

        [Fact]
        public void ColoursPersist()
        {
            var color = new FlexColor(0.1f, 0.2f, 0.3f, 0.4f);
            var back = FlexColor.Zero;
            // Deserializing overwrites back with the serialized values. A four-byte buffer is
            // rejected with ArgumentException.
            back.BinDeser(color.BinSer());
            Assert.Equal(color, back);
            Assert.Throws<ArgumentException>(() => back.BinDeser(new byte[4]));

            var helper = new Color3Helper();
            var color3 = new Color3(0.25f, 0.5f, 1f);
            // Color3 text is "r=..; g=..; b=..". A missing channel or a two-byte buffer throws
            // ArgumentException.
            Assert.Equal("r=0.25; g=0.5; b=1", helper.GetParsableText(color3));
            Assert.Equal(color3, helper.ParseObject(helper.GetParsableText(color3)));
            Assert.Equal(color3, helper.DecodeObject(helper.GetBinaryData(color3)));
            Assert.Throws<ArgumentException>(() => helper.ParseObject("r=1; g=2"));
            Assert.Throws<ArgumentException>(() => helper.DecodeObject(new byte[2]));
        }

        [Fact]
        public void TextAndLineStyles()
        {
            // The flags are, in order, bold, italic and underline. The System.Drawing font is
            // disposable, hence using.
            using (var font = new FlexFont("DejaVu Sans", 12, true, false, true).GetFont())
            {
                Assert.Equal("DejaVu Sans", font.FontFamily.Name);
                Assert.Equal(12, font.Size);
                Assert.True(font.Bold && font.Underline && !font.Italic);
            }
            Assert.Equal(FlexFont.Default, FlexFont.CorrectIvalidFont(FlexFont.Invalid));
            // A font with a null name is replaced by the default at the font's own size. A valid
            // font keeps its unit.
            Assert.Equal(FlexFont.Default.ChangeSize(8), FlexFont.CorrectIvalidFont(new FlexFont(null, 8)));
            Assert.Equal(FontSizeUnit.Points, FlexFont.CorrectIvalidFont(new FlexFont("DejaVu Sans", 10) { Unit = FontSizeUnit.Points, WidthFactor = 0.8f }).Unit);

            var location = new FlexLocation(TxtHLocation.Right, TxtVLocation.Top);
            // With the flag set, Right/Top lands 1 in from the right of a width of 10 and 2 below
            // the top of a height of 20. Without it, the default location gives the centre (5,10).
            Assert.Equal(new Point3(9, 18, 0), location.GetTextPosition(Point3.Zero, new Point3(10, 20, 0), true));
            Assert.Equal(new Point3(5, 10, 0), FlexLocation.Default.GetTextPosition(Point3.Zero, new Point3(10, 20, 0), false));
            // An invalid location produces an invalid point rather than throwing.
            Assert.False(FlexLocation.Invalid.GetTextPosition(Point3.Zero, Point3.Ones, false).IsValid());
            Assert.Equal(TxtHLocation.Right, new FlexAlignment(TxtAlignment.Right).ToHLocation());
            // A negative spacing is reported invalid.
            Assert.False(new FlexSpacing(-1).IsValid);
            Assert.True(FlexSpacing.Common.IsValid);

            var style = new TextStyle(location, FlexFont.Default, FlexColor.Red, FlexSpacing.Default).Clone();
            Assert.Equal(TxtVLocation.Top, style.VLocation);
            Assert.Equal(FlexColor.Red, new LineStyle(2, LPattern.DottedLine, FlexColor.Red).Clone().Color);
            Assert.Equal(FlexColor.White, FlexFill.Default.BackgroundColor);
        }

        [Fact]
        public void MetadataForTheCallersSerializer()
        {
            // These attributes carry the binary ID, serialized names and UI visibility that a
            // serializer looks up by reflection.
            Assert.Equal(1002, typeof(Point3).GetCustomAttribute<BinSerAttribute>().ID);
            Assert.Equal("point", typeof(Point3).GetCustomAttribute<SerializedClassAttribute>().Name);
            Assert.Equal("v3pD", typeof(Vector3Pair).GetField("Direction").GetCustomAttribute<SerializedAttribute>().Name);
            Assert.False(typeof(FPattern).GetField("NotSet").GetCustomAttribute<EnumDisplayAttribute>().DisplayOnUi);

            var arc = new ElArcVals(new Point3(1, 1, 0), Vector3.UnitX, Vector3.UnitY, 0, 1);
            // The handler is reached through an explicit cast to IWithRemovedFields.
            var handler = ((IWithRemovedFields)arc).RemovedFieldHandler;
            Assert.Equal(typeof(Point3), handler.GetRemovedFieldType("maj"));
            // The legacy "maj" point (4,1,0) is stored relative to the centre (1,1,0), giving an
            // offset of (3,0,0). An unrecognised name such as "rad" returns false.
            Assert.True(handler.SetRemovedField("maj", new Point3(4, 1, 0)));
            Assert.Equal(new Vector3(3, 0, 0), arc.MajorOffset);
            Assert.False(handler.SetRemovedField("rad", 2f));

            var point = new Interpolation.PolycylinderPoint(Point3.Zero);
            // A legacy "len" value is copied into Length.
            Assert.True(point.RemovedFieldHandler.SetRemovedField("len", 2.5f));
            Assert.Equal(2.5, point.Length);
        }
    }
}

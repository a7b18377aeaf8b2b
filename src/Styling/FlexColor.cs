/*
 * Holds an RGBA color as four floats, normally in 0..1, where NaN components mark a color with no
 * RGB data, and optional texture and image identifiers ride along. A palette dictionary is built
 * lazily on the first call to any named-color property or name parser and backs the named colors,
 * while two static tables map a subset of those colors to two-letter codes and back. Colors come
 * in from bytes, Drawing.Color, packed ARGB ints, hex, float and name strings or a 16-byte binary
 * form, and go out through the matching converters. Validity, meaning RGB data or a texture,
 * drives equality, string output, inversion and code lookup, so two colors with neither always
 * compare equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.Common.Persistence.Serialization;
using QUADATO.Harness.MathLib.Attributes;
using Drawing = System.Drawing;
using FColor = QUADATO.Harness.MathLib.Styling.FlexColor;

namespace QUADATO.Harness.MathLib.Styling
{
    /// <summary>
    /// Represents a device color as float rgba components, optionally carrying texture and image references.
    /// </summary>
    /// <remarks>
    /// Conversions to and from System.Drawing.Color are supported, as well as two-letter color codes
    /// ('BK', 'RD' etc.) for a subset of the named palette colors.
    /// </remarks>
    [Serializable]
    [SerializedClass("color")]
    [BinSer(BinSerAttribute.COLOR)]
    [Editor(@"QUADATO.Harness.Primitives.Editors.FlexColorUIEdit, QUADATO.Harness.Primitives", typeof(System.Drawing.Design.UITypeEditor))]
    public struct FlexColor : IOwnSerialize
    {
        /// <summary>
        /// Index stored with the color but left out of serialization, equality, hashing and the
        /// binary form; the float constructor sets it to zero, so copies made through that
        /// constructor do not carry it over.
        /// </summary>
        [NonSerialized]
        int _idx;
        /// <summary>
        /// Only Set and Clamp enforce the 0..1 range, the constructors store values as given, and
        /// NaN in any component makes HasColor false.
        /// </summary>
        float r, g, b, a;

        /// <summary>
        /// Palette keyed by name, null until Load runs; every named-color property and name parser
        /// calls Load before reading it.
        /// </summary>
        static Dictionary<FlexNamedColor, FColor> _dict;

        #region Flat C Tor-s

        public FlexColor(float red, float green, float blue) : this(red, green, blue, 1) { }

        /// <summary>
        /// this() first gives every field, including the Texture and Image backing fields, its
        /// default, as a struct constructor must assign all fields before use.
        /// </summary>
        public FlexColor(float red, float green, float blue, float alpha) : this()
        {
            r = red;
            g = green;
            b = blue;
            a = alpha;

            _idx = 0;
        }
        /// <summary>
        /// I'm using 255 suffixes over with more conventional _i postfix
        /// since I don't like intersection with the clibbed in .NET System.Drawing.Color
        /// API
        /// </summary>
        public FlexColor(byte red255, byte green255, byte blue255, byte alpha255 = 255)
            : this(red255 / 255f, green255 / 255f, blue255 / 255f, alpha255 / 255f)
        { }

        #endregion

        #region Copy, Assoc Conversion and Adjust Tor-s

        /// <summary>
        /// Components pass through the float constructor and Texture and Image are then copied, but
        /// Idx is reset to zero rather than copied.
        /// </summary>
        public FlexColor(FlexColor color) : this(color.R, color.G, color.B, color.A)
        {
            Texture = color.Texture;
            Image = color.Image;
        }

        /// <summary>
        /// Goes through the byte constructor, so each channel becomes channel/255f, e.g. 128
        /// becomes about 0.502; Texture and Image stay null.
        /// </summary>
        public FlexColor(Drawing.Color col) : this(col.R, col.G, col.B, col.A) { }

        /// <summary>
        /// Drawing.Color.FromArgb splits the packed int into bytes AARRGGBB from high to low before
        /// they are scaled to floats.
        /// </summary>
        public FlexColor(int ARGB) : this(Drawing.Color.FromArgb(ARGB)) { }

        /// <summary>
        /// Keeps the base color's components, texture and image and replaces only alpha;
        /// ChangeAlpha relies on this.
        /// </summary>
        public FlexColor(FlexColor BaseColor, float Alpha) : this(BaseColor) { a = Alpha; }

        public FlexColor(FlexColor BaseColor, float Alpha, string texId, string imgId) : this(BaseColor)
        {
            a = Alpha;
            Texture = texId;
            Image = imgId;
        }

        /// <summary>
        /// Starts from the Invalid palette entry (NaN red, green and blue, alpha 1), so the result
        /// has no RGB data and IsValid depends only on texId being non-empty.
        /// </summary>
        public FlexColor(string texId, string imgId) : this()
        {
            this = Invalid;

            Texture = texId;
            Image = imgId;
        }

        public FlexColor(Color3 col, float alpha = 1) : this(col.R, col.G, col.B, alpha) { }

        #endregion

        #region Properties

        /// <summary>
        /// Unweighted mean of red, green and blue with alpha ignored, e.g. pure red (1, 0, 0) gives
        /// 1/3.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float Intensity => (r + g + b) / 3f;

        /// <summary>
        /// Weights 0.30, 0.59 and 0.11, so pure green gives 0.59 and white gives 1.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float Luminance => (30 * r + 59 * g + 11 * b) / 100f;

        /// <summary>
        /// Setters store the value unclamped; call Clamp afterwards to bring it back into 0..1.
        /// </summary>
        public float R { get { return r; } set { r = value; } }
        public float G { get { return g; } set { g = value; } }
        public float B { get { return b; } set { b = value; } }
        public float A { get { return a; } set { a = value; } }

        /// <summary>
        /// The getter truncates each component times 255 toward zero (0.999 gives 254) and FromArgb
        /// throws ArgumentException for a result outside 0..255; the setter goes through Set, so
        /// assigned values are clamped and alpha comes from the Drawing color.
        /// </summary>
        public Drawing.Color Color
        {
            get { return Drawing.Color.FromArgb((int)(A * 255), (int)(R * 255), (int)(G * 255), (int)(B * 255)); }
            set { Set(value.R / 255f, value.G / 255f, value.B / 255f, value.A / 255f); }
        }

        /// <summary>
        /// Texture takes part in equality and in IsValid; Image is carried by the copying
        /// constructors but ignored by equality, hashing and the binary form.
        /// </summary>
        public string Texture { get; private set; }
        public string Image { get; private set; }

        public int Idx { get { return _idx; } set { _idx = value; } }

        #endregion

        #region Static Properties

        /// <summary>
        /// Divisor for the sum of three squared channel differences, so opaque black against opaque
        /// white yields exactly 1.
        /// </summary>
        static float MAX_DIFFERENCE = 3;

        /// <summary>
        /// Returns the live palette dictionary itself, so a caller that changes it changes what
        /// every named-color property returns.
        /// </summary>
        public static Dictionary<FlexNamedColor, FColor> Colors { get { Load(); return _dict; } }

        /// <summary>
        /// Builds a new reverse map from color to name on each call and adds Gray20, which the
        /// palette lacks; Dictionary.Add throws if two palette colors compare equal, so palette
        /// entries must stay distinct.
        /// </summary>
        public static Dictionary<FlexColor, FlexNamedColor> ColorsExtended
        {
            get
            {
                Load();

                var rv = new Dictionary<FlexColor, FlexNamedColor>();
                foreach (var v in _dict)
                    rv.Add(v.Value, v.Key);

                rv.Add(Gray20, FlexNamedColor.Gray20);

                return rv;
            }
        }

        #region Named Colors
        /// <summary>
        /// Each named color loads the palette on first use and returns a copy of the stored struct;
        /// Gray50 reads the entry keyed Gray.
        /// </summary>
        public static FColor Invalid { get { Load(); return _dict[FlexNamedColor.Invalid]; } }
        public static FColor Black { get { Load(); return _dict[FlexNamedColor.Black]; } }
        public static FColor Brown { get { Load(); return _dict[FlexNamedColor.Brown]; } }
        public static FColor OliveGreen { get { Load(); return _dict[FlexNamedColor.OliveGreen]; } }
        public static FColor DarkGreen { get { Load(); return _dict[FlexNamedColor.DarkGreen]; } }
        public static FColor DarkTeal { get { Load(); return _dict[FlexNamedColor.DarkTeal]; } }
        public static FColor DarkBlue { get { Load(); return _dict[FlexNamedColor.DarkBlue]; } }
        public static FColor Indigo { get { Load(); return _dict[FlexNamedColor.Indigo]; } }
        public static FColor Gray80 { get { Load(); return _dict[FlexNamedColor.Gray80]; } }
        public static FColor DarkRed { get { Load(); return _dict[FlexNamedColor.DarkRed]; } }
        public static FColor Orange { get { Load(); return _dict[FlexNamedColor.Orange]; } }
        public static FColor DarkYellow { get { Load(); return _dict[FlexNamedColor.DarkYellow]; } }
        public static FColor Green { get { Load(); return _dict[FlexNamedColor.Green]; } }
        public static FColor Teal { get { Load(); return _dict[FlexNamedColor.Teal]; } }
        public static FColor Blue { get { Load(); return _dict[FlexNamedColor.Blue]; } }
        public static FColor BlueGray { get { Load(); return _dict[FlexNamedColor.BlueGray]; } }
        public static FColor Gray50 { get { Load(); return _dict[FlexNamedColor.Gray]; } }
        public static FColor Red { get { Load(); return _dict[FlexNamedColor.Red]; } }
        public static FColor LightOrange { get { Load(); return _dict[FlexNamedColor.LightOrange]; } }
        public static FColor Lime { get { Load(); return _dict[FlexNamedColor.Lime]; } }
        public static FColor SeaGreen { get { Load(); return _dict[FlexNamedColor.SeaGreen]; } }
        public static FColor Aqua { get { Load(); return _dict[FlexNamedColor.Aqua]; } }
        public static FColor LightBlue { get { Load(); return _dict[FlexNamedColor.LightBlue]; } }
        public static FColor Violet { get { Load(); return _dict[FlexNamedColor.Violet]; } }
        public static FColor Gray40 { get { Load(); return _dict[FlexNamedColor.Gray40]; } }
        public static FColor Pink { get { Load(); return _dict[FlexNamedColor.Pink]; } }
        public static FColor Gold { get { Load(); return _dict[FlexNamedColor.Gold]; } }
        public static FColor Yellow { get { Load(); return _dict[FlexNamedColor.Yellow]; } }
        public static FColor BrightGreen { get { Load(); return _dict[FlexNamedColor.BrightGreen]; } }
        public static FColor Turquoise { get { Load(); return _dict[FlexNamedColor.Turquoise]; } }
        public static FColor SkyBlue { get { Load(); return _dict[FlexNamedColor.SkyBlue]; } }
        public static FColor Plum { get { Load(); return _dict[FlexNamedColor.Plum]; } }
        public static FColor Gray25 { get { Load(); return _dict[FlexNamedColor.Gray25]; } }
        public static FColor Rose { get { Load(); return _dict[FlexNamedColor.Rose]; } }
        public static FColor Tan { get { Load(); return _dict[FlexNamedColor.Tan]; } }
        public static FColor LightYellow { get { Load(); return _dict[FlexNamedColor.LightYellow]; } }
        public static FColor LightGreen { get { Load(); return _dict[FlexNamedColor.LightGreen]; } }
        public static FColor LightTurquoise { get { Load(); return _dict[FlexNamedColor.LightTurquoise]; } }
        public static FColor PaleBlue { get { Load(); return _dict[FlexNamedColor.PaleBlue]; } }
        public static FColor Lavender { get { Load(); return _dict[FlexNamedColor.Lavender]; } }
        public static FColor White { get { Load(); return _dict[FlexNamedColor.White]; } }

        /// <summary>
        /// Not part of the palette, so a new value is built on every call; ParseNameStr and
        /// ColorsExtended handle it separately.
        /// </summary>
        public static FColor Gray20 { get { Load(); return FromRGB255(204, 204, 204); } } //We add it manually
        #endregion

        /// <summary>
        /// The default struct: all four components zero, so it is a valid, fully transparent black,
        /// and it never equals Invalid, whose components are NaN.
        /// </summary>
        public static readonly FColor Zero = new FColor();

        #endregion

        #region Object Overrides

        /// <summary>
        /// Truncates rather than rounds, e.g. 0.5 gives 127, and expects the component in 0..1; the
        /// other three helpers work the same way.
        /// </summary>
        public Byte R255()
        { return (Byte)(r * 255); }
        public Byte G255()
        { return (Byte)(g * 255); }
        public Byte B255()
        { return (Byte)(b * 255); }
        public Byte A255()
        { return (Byte)(a * 255); }

        /// <summary>
        /// Limits each component to 0..1; NaN fails both comparisons and is kept, so clamping never
        /// turns an invalid color into a valid one.
        /// </summary>
        public void Clamp()
        {
            if (r < 0)
                r = 0;
            else if (r > 1)
                r = 1;

            if (g < 0)
                g = 0;
            else if (g > 1)
                g = 1;

            if (b < 0)
                b = 0;
            else if (b > 1)
                b = 1;

            if (a < 0)
                a = 0;
            else if (a > 1)
                a = 1;
        }

        /// <summary>
        /// Goes through the explicit Drawing.Color conversion, so opaque red packs to 0xFFFF0000,
        /// which as a signed int is -65536.
        /// </summary>
        public Int32 ToArgb()
        { return ((Drawing.Color)this).ToArgb(); }

        /// <summary>
        /// Hexadecimal output in the form "AARRGGBB"
        /// </summary>
        /// <returns></returns>
        public string ToHex()
        {
            // Uses the truncating byte helpers, so opaque red gives "FFFF0000" and
            // half-transparent white gives "7FFFFFFF".
            return A255().ToString("X2") + R255().ToString("X2") + G255().ToString("X2") + B255().ToString("X2");
        }

        /// <summary>
        /// Converts FlexColor to Color3
        /// </summary>
        /// <returns></returns>
        public Color3 ToColor3()
        {
            return new Color3(R, G, B);
        }

        #endregion

        #region Public Interfaces

        /// <summary>
        /// Opaque shorthand that clamps just like the four-argument form.
        /// </summary>
        public void Set(float r, float g, float b)
        { Set(r, g, b, 1); }

        /// <summary>
        /// Unlike the constructors, Set clamps, so Set(1.5f, -0.2f, 0.5f, 1) stores (1, 0, 0.5, 1).
        /// </summary>
        public void Set(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;

            Clamp();
        }
        /// <summary>
        /// Will return a difference value between 0 and 1
        /// 0 = colors are same
        /// 1 = colors are black and white
        /// 
        /// IsValid() must return true, explicit or implicit HasColor() == true for both color is a precondition
        /// to get meaningful result.
        /// 
        /// </summary>
        /// <param name="otherColor">The other color.</param>
        /// <returns></returns>
        public float DifferenceToOtherColor(FColor otherColor)
        {
            var rDiff = R - otherColor.R;
            var gDiff = G - otherColor.G;
            var bDiff = B - otherColor.B;
            // aDiff adds both transparencies, 0 for two opaque colors; each channel term is then
            // the larger of the squared difference and the squared difference minus aDiff, which
            // for opaque colors is just the squared difference.
            float aDiff = 1 - A + (1 - otherColor.A);
            float rdiff1 = Math.Max(rDiff * rDiff, ((rDiff - aDiff) * (rDiff - aDiff)));
            float gdiff1 = Math.Max(gDiff * gDiff, ((gDiff - aDiff) * (gDiff - aDiff)));
            float bdiff1 = Math.Max(bDiff * bDiff, ((bDiff - aDiff) * (bDiff - aDiff)));
            // Example: opaque black against opaque white gives rDiff -1 and aDiff 0, each channel
            // term 1, and 3 / 3 = 1. A NaN component makes the result NaN, so any comparison with
            // it is false.
            return (rdiff1 + gdiff1 + bdiff1) / MAX_DIFFERENCE;
        }

        /// <summary>
        /// Creates the inverted.
        /// </summary>
        /// <returns></returns>
        public FColor CreateInverted()
        {
            // The object initializer runs after the copy constructor, so alpha, texture and image
            // are kept and only red, green and blue become 1 minus their value.
            return new FColor(this) { R = 1f - R, G = 1f - G, B = 1f - B };
        }


        /// <summary>
        /// Returns this color inverted when it lies within 0.10 of color, or Black when inverting
        /// barely changes it (difference to its own inverse under 0.05, as for mid gray
        /// 128,128,128). A texture-only color has NaN components, so the difference is NaN, the
        /// test fails and the color comes back unchanged.
        /// </summary>
        public FColor CreateInvertedIfRequired(FlexColor color)
        {
            if (IsValid() && color.IsValid() && this.DifferenceToOtherColor(color) < 0.10)
            {
                var invColor = this.CreateInverted();
                if (DifferenceToOtherColor(invColor) < 0.05F)
                    return FColor.Black;
                return invColor;
            }
            else
                return this;
        }

        /// <summary>
        /// Returns whether color contains any information.
        /// Invalid colors return false.
        /// </summary>
        public bool IsValid()
        { return HasColor() || HasTexture(); }

        /// <summary>
        /// Returns whether color contains rgba data. Texture-only color would return false.
        /// </summary>
        public bool HasColor()
        { return !Single.IsNaN(r) && !Single.IsNaN(g) && !Single.IsNaN(b) && !Single.IsNaN(a); }

        public bool HasTexture()
        { return !string.IsNullOrEmpty(Texture); }

        /// <summary>
        /// Goes through the alpha-replacing constructor, so texture and image are kept, and an
        /// Invalid color stays invalid because its RGB stays NaN.
        /// </summary>
        public FlexColor ChangeAlpha(float alpha) => new FlexColor(this, alpha);
        #endregion

        #region Object Overrides

        /// <summary>
        /// XOR of the four component hashes; Texture and Image are left out, so colors differing
        /// only in them share a hash.
        /// </summary>
        public override Int32 GetHashCode()
        { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }

        /// <summary>
        /// Two Invalid colors are equal however Invalid is never equal to Zero.
        /// </summary>
        public override Boolean Equals(object obj)
        {
            if (obj is FColor)
            {
                var col = (FColor)obj;
                // Any two colors with neither RGB data nor texture are equal whatever their
                // components; otherwise components are compared with float.Equals, under which NaN
                // equals NaN, plus Texture, while Image is ignored.
                if (!IsValid() && !col.IsValid())
                    return true;
                return r.Equals(col.R) && g.Equals(col.G) && b.Equals(col.B) && a.Equals(col.A) && Texture == col.Texture;
            }
            return false;
        }

        public override String ToString()
        {
            if (!IsValid())
                return "Invalid";
            // Texture is checked before components, so a color with both RGB data and a texture
            // prints only the texture.
            if (HasTexture())
                return $"Texture: {Texture}";
            // This bracketed "[r; g; b; a]" form is the one ParseFloatStr reads back.
            return $"[{r}; {g}; {b}; {a}]";
        }

        public string ToString(bool displayable)
        {
            // The displayable form gives truncated 0..255 bytes without brackets, e.g. "255; 0; 0;
            // 255" for opaque red.
            return displayable ? $"{R255()}; {G255()}; {B255()}; {A255()}" : ToString();
        }
        #endregion

        #region "Overloaded Operators" - Casting operations and "traits" like "has_add," "has_mul"

        #region Builtin and Harness Conversions

        /// <summary>
        /// Applies the same rules as Equals: two colors without RGB data or texture are equal;
        /// otherwise alpha, red, green, blue and Texture must match.
        /// </summary>
        public static Boolean operator ==(FColor u, FColor v)
        {
            if (ReferenceEquals(u, null) || ReferenceEquals(v, null))
                return false;

            if (!u.IsValid() && !v.IsValid())
                return true;

            return u.A.Equals(v.A) && u.R.Equals(v.R) && u.G.Equals(v.G) && u.B.Equals(v.B) && u.Texture == v.Texture;
        }

        public static Boolean operator !=(FColor u, FColor v)
        { return !(u == v); }

        /// <summary>
        /// Component order is R, G, B, A, unlike the ARGB order of ToHex and ToArgb.
        /// </summary>
        public static explicit operator float[] (FColor color)
        { return new float[] { color.R, color.G, color.B, color.A }; }

        /// <summary>
        /// Uses the same truncated bytes as R255 through A255, so a component of 0.5 becomes 127.
        /// </summary>
        public static explicit operator Drawing.Color (FColor color)
        { return Drawing.Color.FromArgb(color.A255(), color.R255(), color.G255(), color.B255()); }

        #endregion

        #region Text Parser methods which are not traits at all!; (shame on me!)

        public static FlexColor ParseFloatStr(string s)
        {
            //parse string in form of <r; g; b; a> where r,g,b,a are floats
            try
            {
                // Trims any of []<>() from both ends and splits on ';', so "[1; 0.5; 0; 1]",
                // "<1;0.5;0;1>" and "(1;0.5;0;1)" all parse. Each part goes to float.Parse, which
                // uses the current culture and accepts surrounding spaces, and parts after the
                // fourth are ignored.
                var nmbr = s.Trim(new[] { '[', ']', '<', '>', '(', ')' }).Split(';');
                return new FlexColor(float.Parse(nmbr[0]), float.Parse(nmbr[1]), float.Parse(nmbr[2]), float.Parse(nmbr[3]));
            }
            catch (Exception)
            {
                // Any failure, including fewer than four parts, a null string or a bad number,
                // surfaces as FormatException.
                throw new FormatException("Failed to parse " + s);
            }
        }

        /// <summary>
        /// Parses a hexadecimal color in the form "RGB", "ARGB", "RRGGBB" or "AARRGGBB".
        /// Returns Invalid when no such form is found.
        /// </summary>
        /// <param name="argb"></param>
        /// <returns></returns>
        public static FlexColor ParseHexStr(string argb)
        {
            // Takes the first run of hex digits anywhere in the string, so "#FF8000" yields
            // "FF8000", while "0xFF8000" stops at the leading "0" and ends as Invalid.
            var reg = new Regex(@"[abcdef\d]+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            var clr = reg.Match(argb).Value;

            // With three or four digits each digit is doubled: "F80" gives FF, 88, 00 opaque, and
            // with four the first digit is alpha. Six digits are RRGGBB opaque and eight are
            // AARRGGBB.
            if (clr.Length == 3)
                return new FlexColor(Convert.ToByte(new string(clr[0], 2), 16), Convert.ToByte(new string(clr[1], 2), 16), Convert.ToByte(new string(clr[2], 2), 16), (Byte)255);
            else if (clr.Length == 6)
                return new FlexColor(Convert.ToByte(clr.Substring(0, 2), 16), Convert.ToByte(clr.Substring(2, 2), 16), Convert.ToByte(clr.Substring(4, 2), 16), (Byte)255);
            else if (clr.Length == 4)
                return new FlexColor(Convert.ToByte(new string(clr[1], 2), 16), Convert.ToByte(new string(clr[2], 2), 16), Convert.ToByte(new string(clr[3], 2), 16), Convert.ToByte(new string(clr[0], 2), 16));
            else if (clr.Length == 8)
                return new FlexColor(Convert.ToByte(clr.Substring(2, 2), 16), Convert.ToByte(clr.Substring(4, 2), 16), Convert.ToByte(clr.Substring(6, 2), 16), Convert.ToByte(clr.Substring(0, 2), 16));

            // Any other length, including no match at all, gives Invalid.
            return Invalid;
        }

        /// <summary>
        /// Creates FlexColor from the name of a palette color.
        /// Spaces are ignored and names are not case-sensitive.
        /// Returns Invalid for unknown names.
        /// </summary>
        /// <param name="colorName"></param>
        /// <returns></returns>
        public static FColor ParseNameStr(string colorName)
        {
            try
            {
                Load();
                // Removing spaces lets "light blue" find LightBlue through the case-insensitive
                // Enum.Parse. Enum.Parse also accepts numeric strings, and a value without a
                // palette entry throws KeyNotFoundException, which the catch also turns into
                // Invalid.
                colorName = colorName.Replace(" ", "");
                var cod = (FlexNamedColor)Enum.Parse(typeof(FlexNamedColor), colorName, true);
                // Gray20 has no palette entry, so it comes from its own property.
                return cod == FlexNamedColor.Gray20 ? Gray20 : _dict[cod];
            }
            catch
            {
                return Invalid;
            }
        }

        public static FlexColor? ParseColorCode(string colorCode)
        {
            // Exact, case-sensitive lookup of a two-letter code such as "RD"; null or an unknown
            // code gives null rather than Invalid.
            if (colorCode != null && colorCodesBack.TryGetValue(colorCode, out var fc))
                return fc;
            return null;
        }

        #region C99 Stuff Emulation

        /// <summary>
        /// Opaque color from bytes; the palette is filled through this.
        /// </summary>
        public static FlexColor FromRGB255(byte r, byte g, byte b)
        { return new FlexColor(r, g, b, 255); }

        #endregion

        #endregion

        #endregion

        #region Static methods

        /// <summary>
        /// Pedantic mode uses ==, with alpha, texture and the rule that colors without data are
        /// equal. Otherwise only red, green and blue are compared with ==, under which NaN never
        /// matches, so two Invalid colors are not the same.
        /// </summary>
        public static bool AreSame(FColor c1, FColor c2, bool pedantic)
        {
            return pedantic
                ? (c1 == c2)
                : (c1.R == c2.R && c1.G == c2.G && c1.B == c2.B);
        }

        #endregion

        #region Palette

        static void Load()
        {
            // Builds the palette on the first call and reuses it afterwards.
            if (_dict != null)
                return;

            // The Invalid entry holds NaN for red, green and blue with alpha 1, and every Invalid
            // property read copies it; Gray20 has no entry here.
            _dict = new Dictionary<FlexNamedColor, FColor>
                        {
                            { FlexNamedColor.Invalid, new FColor(Single.NaN, Single.NaN, Single.NaN, 1) },
                            { FlexNamedColor.Black,           FromRGB255(000, 000, 000) }, // Black
                            { FlexNamedColor.Brown,           FromRGB255(153, 051, 000) }, // Brown
                            { FlexNamedColor.OliveGreen,      FromRGB255(051, 051, 000) }, // Olive Green
                            { FlexNamedColor.DarkGreen,       FromRGB255(000, 051, 000) }, // Dark Green
                            { FlexNamedColor.DarkTeal,        FromRGB255(000, 051, 102) }, // Dark Teal
                            { FlexNamedColor.DarkBlue,        FromRGB255(000, 000, 128) }, // Dark blue
                            { FlexNamedColor.Indigo,          FromRGB255(051, 051, 153) }, // Indigo
                            { FlexNamedColor.Gray80,          FromRGB255(051, 051, 051) }, // Gray 80%

                            { FlexNamedColor.DarkRed,         FromRGB255(128, 000, 000) }, // Dark red
                            { FlexNamedColor.Orange,          FromRGB255(255, 102, 000) }, // Orange
                            { FlexNamedColor.DarkYellow,      FromRGB255(128, 128, 000) }, // Dark Yellow
                            { FlexNamedColor.Green,           FromRGB255(000, 128, 000) }, // Green
                            { FlexNamedColor.Teal,            FromRGB255(000, 128, 128) }, // Teal
                            { FlexNamedColor.Blue,            FromRGB255(000, 000, 255) }, // Blue
                            { FlexNamedColor.BlueGray,        FromRGB255(102, 102, 153) }, // Blue-gray
                            { FlexNamedColor.Gray,            FromRGB255(128, 128, 128) }, // Gray 50%

                            { FlexNamedColor.Red,             FromRGB255(255, 000, 000) }, // Red
                            { FlexNamedColor.LightOrange,     FromRGB255(255, 153, 000) }, // Light Orange
                            { FlexNamedColor.Lime,            FromRGB255(153, 204, 000) }, // Lime
                            { FlexNamedColor.SeaGreen,        FromRGB255(051, 153, 102) }, // Sea Green 
                            { FlexNamedColor.Aqua,            FromRGB255(051, 204, 204) }, // Aqua
                            { FlexNamedColor.LightBlue,       FromRGB255(051, 102, 255) }, // Light blue
                            { FlexNamedColor.Violet,          FromRGB255(128, 000, 128) }, // Violet
                            { FlexNamedColor.Gray40,          FromRGB255(153, 153, 153) }, // Gray 40%

                            { FlexNamedColor.Pink,            FromRGB255(255, 000, 255) }, // Pink
                            { FlexNamedColor.Gold,            FromRGB255(255, 204, 000) }, // Gold
                            { FlexNamedColor.Yellow,          FromRGB255(255, 255, 000) }, // Yellow
                            { FlexNamedColor.BrightGreen,     FromRGB255(000, 255, 000) }, // Bright Green
                            { FlexNamedColor.Turquoise,       FromRGB255(000, 255, 255) }, // Turquoise
                            { FlexNamedColor.SkyBlue,         FromRGB255(000, 204, 255) }, // Sky Blue
                            { FlexNamedColor.Plum,            FromRGB255(153, 051, 102) }, // Plum
                            { FlexNamedColor.Gray25,          FromRGB255(192, 192, 192) }, // Gray 25%

                            { FlexNamedColor.Rose,            FromRGB255(255, 153, 204) }, // Rose
                            { FlexNamedColor.Tan,             FromRGB255(255, 204, 153) }, // Tan
                            { FlexNamedColor.LightYellow,     FromRGB255(255, 255, 153) }, // Light Yellow
                            { FlexNamedColor.LightGreen,      FromRGB255(204, 255, 204) }, // Light Green
                            { FlexNamedColor.LightTurquoise,  FromRGB255(204, 255, 255) }, // Light Turquoise
                            { FlexNamedColor.PaleBlue,        FromRGB255(153, 204, 255) }, // Pale Blue
                            { FlexNamedColor.Lavender,        FromRGB255(204, 153, 255) }, // Lavender
                            { FlexNamedColor.White,           FromRGB255(255, 255, 255) }  // White
                        };
        }

        #endregion

        #region QUADATO (and general WMF) compatibility methods --- delivering mathematicaly incorrect results but complying w. ancestor design decisions

        //binser stores each of the 4 components as a 4 byte IEEE single, 16 bytes in total.
        public void BinDeser(byte[] data)
        {
            // Reads components in r, g, b, a order using the machine's byte order; Texture, Image
            // and Idx are left unchanged.
            var sz = sizeof(Single);
            if (data.Length != sz * 4)
                throw new ArgumentException("data.length is incorrect");

            r = BitConverter.ToSingle(data, 0);
            g = BitConverter.ToSingle(data, sz);
            b = BitConverter.ToSingle(data, sz * 2);
            a = BitConverter.ToSingle(data, sz * 3);
        }

        /// <summary>
        /// Mirrors BinDeser with the same order and byte order, so a round trip restores the
        /// components exactly, NaN included; texture and image are not written.
        /// </summary>
        public byte[] BinSer()
        {
            var sz = sizeof(Single);
            byte[] data = new byte[sz * 4];

            BitConverter.GetBytes(r).CopyTo(data, 0);
            BitConverter.GetBytes(g).CopyTo(data, sz);
            BitConverter.GetBytes(b).CopyTo(data, sz * 2);
            BitConverter.GetBytes(a).CopyTo(data, sz * 3);
            return data;
        }

        /// <summary>
        /// Colors without data get an empty code. An exact match in the code table wins, and
        /// otherwise the nearest table color by hue, saturation and brightness is used. Example:
        /// DarkRed (128,0,0) has hue 0, saturation 256 and brightness 64. Brown (153,51,0) has 20,
        /// 256 and 76, a distance of 23, closer than Red at 64, so DarkRed gets "BN".
        /// </summary>
        public static string GetColorCode(FlexColor col)
        {
            if (!col.IsValid())
                return String.Empty;

            // The exact lookup uses Equals and GetHashCode, so alpha and Texture must match too; a
            // half-transparent red goes to the nearest search, where alpha plays no part, and
            // still gets "RD".
            if (colorCodes.TryGetValue(col, out var code))
                return code;
            return colorCodes[GetNearestColor(col, colorCodes.Keys)];
        }

        /// <summary>
        /// Exact matches only: unlike GetColorCode there is no nearest-color fallback and no
        /// special case for invalid colors.
        /// </summary>
        public static bool TryGetColorCode(FlexColor col, out string colorCode)
        {
            return colorCodes.TryGetValue(col, out colorCode);
        }

        /// <summary>
        /// Linear scan keeping the smallest distance. Because the test is &lt;=, a tie goes to the
        /// later color in the pool, and an empty pool returns Invalid.
        /// </summary>
        static FColor GetNearestColor(FColor col, IEnumerable<FColor> pool)
        {
            var res = FColor.Invalid;
            int minDiff = Int32.MaxValue;
            foreach (var c in pool)
            {
                var diff = GetColorDistance(col, c);
                if (diff <= minDiff)
                {
                    minDiff = diff;
                    res = c;
                }
            }
            return res;
        }

        /// <summary>
        /// Distance in a space of hue in whole degrees and saturation and brightness scaled to
        /// 0..256, with alpha ignored. Hues 350 and 10, for instance, differ by 20 rather than 340.
        /// </summary>
        static int GetColorDistance(FColor c1, FColor c2)
        {
            var drC1 = (Drawing.Color)c1;
            var hue = (int)drC1.GetHue();
            var sat = (int)(drC1.GetSaturation() * 256);
            var brg = (int)(drC1.GetBrightness() * 256);
            var drC2 = (Drawing.Color)c2;
            hue -= (int)drC2.GetHue();
            hue = Math.Min(Math.Abs(hue), 360 - Math.Abs(hue)); // the hue is an angle: the shorter way round
            sat -= (int)(drC2.GetSaturation() * 256);
            brg -= (int)(drC2.GetBrightness() * 256);
            return (int)Math.Sqrt(hue * hue + sat * sat + brg * brg);
        }

        #endregion

        /// <summary>
        /// Filled by a static field initializer that reaches Load through the named properties.
        /// Keys compare by Equals, so a lookup matches only the exact table colors, alpha 1
        /// included.
        /// </summary>
        static readonly Dictionary<FlexColor, string> colorCodes = new Dictionary<FlexColor, string>
        {
            {Black, "BK"}, {Brown, "BN"}, {Red, "RD"}, {Orange, "OG"}, {Yellow, "YE"}, {Green, "GN"},
            {Blue, "BU"}, {Violet, "VT"}, {Gray50, "GY"}, {White, "WH"}, {Pink, "PK"}, {Gold, "GD"},
            {Turquoise, "TQ"}, {Gray25, "SR"}
        };

        /// <summary>
        /// Must stay declared after colorCodes. Static initializers run in textual order, and
        /// placed earlier, ToDictionary would see a null source and throw during type
        /// initialization.
        /// </summary>
        static readonly Dictionary<string, FlexColor> colorCodesBack = colorCodes.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
    }
}

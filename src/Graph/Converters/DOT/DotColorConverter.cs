/*
 * Turns a System.Drawing Color into a color-name string by exact dictionary lookup, and returns
 * one fixed name for every miss. The constructor fills a per-instance table once, and
 * GetColorString only reads it, so one converter can be built and then asked about each node or
 * edge in turn. Keys use Color's own equality, which compares more than the RGB channels. The five
 * known colors added first are therefore separate keys from the FromArgb entries that follow, even
 * where the channels are the same. Entries are written with the indexer, so when two names share
 * one RGB value the later line wins and the earlier name is never returned.
 */
using System.Collections.Generic;
using System.Drawing;

namespace QUADATO.Harness.MathLib.Graph.Converters.DOT
{
    /// <summary>
    /// The only state is the lookup table. It is filled completely before the constructor returns,
    /// and no code here changes it afterward, so every lookup on an instance sees the same mapping.
    /// </summary>
    public class DotColorConverter
    {
        /// <summary>
        /// Returned for every color that has no exact key, for example Color.Empty, any color with
        /// alpha below 255, or FromArgb(255, 0, 0), which is not listed. This is not the name the
        /// table ends up holding for FromArgb(0, 0, 0): the grey block overwrites that key with
        /// "grey0". Pure black given as an ARGB value therefore yields "grey0", while a miss yields
        /// "gray0".
        /// </summary>
        private const string DefaultColor = "gray0";

        /// <summary>
        /// Uses the default comparer for Color, so a lookup hits only when the ARGB value, the
        /// known-color identity and the name all match. A value built with the three-argument
        /// FromArgb has alpha 255 and no name. It matches only another such value with the same
        /// channels, never Color.Red or another named color.
        /// </summary>
        private Dictionary<Color, string> _colors;

        /// <summary>
        /// Builds the whole table on every construction. Nothing is loaded lazily, so each instance
        /// pays several hundred insertions up front and holds its own dictionary.
        /// </summary>
        public DotColorConverter()
        {
            // The dictionary must exist before the indexer writes below. The indexer adds a
            // missing key and silently replaces an existing one. Lines that repeat an RGB value
            // therefore never throw the way Add would; they just change which name that value
            // returns.
            _colors = new Dictionary<Color, string>();

            // Known colors from the Color struct are keys in their own right. Color.Green, whose
            // channels are 0, 128, 0, returns "green", while FromArgb(0, 255, 0) returns "green1"
            // from the later green block. FromArgb(255, 0, 0) is not listed anywhere, so only
            // Color.Red itself maps to "red", and the plain ARGB form of that red falls through to
            // the default.
            _colors[Color.Red] = "red";
            _colors[Color.Green] = "green";
            _colors[Color.Blue] = "blue";
            _colors[Color.Yellow] = "yellow";
            // Color.Brown has the same channels as the FromArgb(165, 42, 42) entry in the brown
            // family below. The two are different keys, but both map to "brown", so either form of
            // the color gives the same string.
            _colors[Color.Brown] = "brown";


            // From here on, every key is built with the three-argument FromArgb, which fixes alpha
            // at 255. A translucent color, even one with matching RGB channels, never matches any
            // entry below.
            _colors[Color.FromArgb(240, 248, 255)] = "aliceblue";

            // Families are written as a base name followed by numbered shades. Where the base and
            // the first shade have different values, as here, both stay as separate keys:
            // FromArgb(250, 235, 215) returns "antiquewhite", and FromArgb(255, 239, 219) returns
            // "antiquewhite1".
            _colors[Color.FromArgb(250, 235, 215)] = "antiquewhite";
            _colors[Color.FromArgb(255, 239, 219)] = "antiquewhite1";
            _colors[Color.FromArgb(238, 223, 204)] = "antiquewhite2";
            _colors[Color.FromArgb(205, 192, 176)] = "antiquewhite3";
            _colors[Color.FromArgb(139, 131, 120)] = "antiquewhite4";

            _colors[Color.FromArgb(127, 255, 212)] = "aquamarine";
            _colors[Color.FromArgb(127, 255, 212)] = "aquamarine1";
            _colors[Color.FromArgb(118, 238, 198)] = "aquamarine2";
            // This key is written again later by the mediumaquamarine line, so FromArgb(102, 205,
            // 170) returns "mediumaquamarine", not "aquamarine3".
            _colors[Color.FromArgb(102, 205, 170)] = "aquamarine3";
            _colors[Color.FromArgb(69, 139, 116)] = "aquamarine4";

            _colors[Color.FromArgb(240, 255, 255)] = "azure";
            _colors[Color.FromArgb(240, 255, 255)] = "azure1";
            _colors[Color.FromArgb(224, 238, 238)] = "azure2";
            _colors[Color.FromArgb(193, 205, 205)] = "azure3";
            _colors[Color.FromArgb(131, 139, 139)] = "azure4";

            _colors[Color.FromArgb(245, 245, 220)] = "beige";

            _colors[Color.FromArgb(255, 228, 196)] = "bisque";
            _colors[Color.FromArgb(255, 228, 196)] = "bisque1";
            _colors[Color.FromArgb(238, 213, 183)] = "bisque2";
            _colors[Color.FromArgb(205, 183, 158)] = "bisque3";
            _colors[Color.FromArgb(139, 125, 107)] = "bisque4";

            _colors[Color.FromArgb(255, 235, 205)] = "blanchedalmond";

            // There is no plain FromArgb "blue" entry. FromArgb(0, 0, 255) returns "blue1", and
            // only the known color Color.Blue returns "blue".
            _colors[Color.FromArgb(0, 0, 255)] = "blue1";
            _colors[Color.FromArgb(0, 0, 238)] = "blue2";
            // The mediumblue line further down reuses this value, so FromArgb(0, 0, 205) returns
            // "mediumblue", not "blue3".
            _colors[Color.FromArgb(0, 0, 205)] = "blue3";
            _colors[Color.FromArgb(0, 0, 139)] = "blue4";

            _colors[Color.FromArgb(138, 43, 226)] = "blueviolet";

            // Same channels as the Color.Brown entry above, but a separate key because this value
            // carries no known-color identity; both keys yield "brown".
            _colors[Color.FromArgb(165, 42, 42)] = "brown";
            _colors[Color.FromArgb(255, 64, 64)] = "brown1";
            _colors[Color.FromArgb(238, 59, 59)] = "brown2";
            _colors[Color.FromArgb(205, 51, 51)] = "brown3";
            _colors[Color.FromArgb(139, 35, 35)] = "brown4";

            _colors[Color.FromArgb(222, 184, 135)] = "burlywood";
            _colors[Color.FromArgb(255, 211, 155)] = "burlywood1";
            _colors[Color.FromArgb(238, 197, 145)] = "burlywood2";
            _colors[Color.FromArgb(205, 170, 125)] = "burlywood3";
            _colors[Color.FromArgb(139, 115, 85)] = "burlywood4";

            _colors[Color.FromArgb(95, 158, 160)] = "cadetblue";
            _colors[Color.FromArgb(152, 245, 255)] = "cadetblue1";
            _colors[Color.FromArgb(142, 229, 238)] = "cadetblue2";
            _colors[Color.FromArgb(122, 197, 205)] = "cadetblue3";
            _colors[Color.FromArgb(83, 134, 139)] = "cadetblue4";

            _colors[Color.FromArgb(127, 255, 0)] = "chartreuse";
            _colors[Color.FromArgb(127, 255, 0)] = "chartreuse1";
            _colors[Color.FromArgb(118, 238, 0)] = "chartreuse2";
            _colors[Color.FromArgb(102, 205, 0)] = "chartreuse3";
            _colors[Color.FromArgb(69, 139, 0)] = "chartreuse4";

            _colors[Color.FromArgb(210, 105, 30)] = "chocolate";
            _colors[Color.FromArgb(255, 127, 36)] = "chocolate1";
            _colors[Color.FromArgb(238, 118, 33)] = "chocolate2";
            _colors[Color.FromArgb(205, 102, 29)] = "chocolate3";
            // The saddlebrown line reuses this value, so FromArgb(139, 69, 19) returns
            // "saddlebrown". The darkorange4 entry at 139, 69, 0 differs in blue and is a separate
            // key.
            _colors[Color.FromArgb(139, 69, 19)] = "chocolate4";

            _colors[Color.FromArgb(255, 127, 80)] = "coral";
            _colors[Color.FromArgb(255, 114, 86)] = "coral1";
            _colors[Color.FromArgb(238, 106, 80)] = "coral2";
            _colors[Color.FromArgb(205, 91, 69)] = "coral3";
            _colors[Color.FromArgb(139, 62, 47)] = "coral4";

            _colors[Color.FromArgb(100, 149, 237)] = "cornflowerblue";

            _colors[Color.FromArgb(255, 248, 220)] = "cornsilk";
            _colors[Color.FromArgb(255, 248, 220)] = "cornsilk1";
            _colors[Color.FromArgb(238, 232, 205)] = "cornsilk2";
            _colors[Color.FromArgb(205, 200, 177)] = "cornsilk3";
            _colors[Color.FromArgb(139, 136, 120)] = "cornsilk4";

            _colors[Color.FromArgb(220, 20, 60)] = "crimson";

            // Like blue and gold, the cyan family starts at shade 1 with no base entry, so
            // FromArgb(0, 255, 255) returns "cyan1".
            _colors[Color.FromArgb(0, 255, 255)] = "cyan1";
            _colors[Color.FromArgb(0, 238, 238)] = "cyan2";
            _colors[Color.FromArgb(0, 205, 205)] = "cyan3";
            _colors[Color.FromArgb(0, 139, 139)] = "cyan4";

            _colors[Color.FromArgb(184, 134, 11)] = "darkgoldenrod";
            _colors[Color.FromArgb(255, 185, 15)] = "darkgoldenrod1";
            _colors[Color.FromArgb(238, 173, 14)] = "darkgoldenrod2";
            _colors[Color.FromArgb(205, 149, 12)] = "darkgoldenrod3";
            _colors[Color.FromArgb(139, 101, 8)] = "darkgoldenrod4";

            _colors[Color.FromArgb(189, 183, 107)] = "darkkhaki";

            // Only the numbered darkolivegreen shades are keys. A lookup for any other
            // darkolivegreen value gets the default unless that exact value appears elsewhere in
            // the table.
            _colors[Color.FromArgb(202, 255, 112)] = "darkolivegreen1";
            _colors[Color.FromArgb(188, 238, 104)] = "darkolivegreen2";
            _colors[Color.FromArgb(162, 205, 90)] = "darkolivegreen3";
            _colors[Color.FromArgb(110, 139, 61)] = "darkolivegreen4";

            _colors[Color.FromArgb(255, 140, 0)] = "darkorange";
            _colors[Color.FromArgb(255, 127, 0)] = "darkorange1";
            _colors[Color.FromArgb(238, 118, 0)] = "darkorange2";
            _colors[Color.FromArgb(205, 102, 0)] = "darkorange3";
            _colors[Color.FromArgb(139, 69, 0)] = "darkorange4";

            _colors[Color.FromArgb(153, 50, 204)] = "darkorchid";
            _colors[Color.FromArgb(191, 62, 255)] = "darkorchid1";
            _colors[Color.FromArgb(178, 58, 238)] = "darkorchid2";
            _colors[Color.FromArgb(154, 50, 205)] = "darkorchid3";
            _colors[Color.FromArgb(104, 34, 139)] = "darkorchid4";

            _colors[Color.FromArgb(233, 150, 122)] = "darksalmon";
            _colors[Color.FromArgb(143, 188, 143)] = "darkseagreen";
            _colors[Color.FromArgb(193, 255, 193)] = "darkseagreen1";
            _colors[Color.FromArgb(180, 238, 180)] = "darkseagreen2";
            _colors[Color.FromArgb(155, 205, 155)] = "darkseagreen3";
            _colors[Color.FromArgb(105, 139, 105)] = "darkseagreen4";

            _colors[Color.FromArgb(72, 61, 139)] = "darkslateblue";
            // Only the numbered darkslategray shades are listed, so these four values are the only
            // ones that return a darkslategray name.
            _colors[Color.FromArgb(151, 255, 255)] = "darkslategray1";
            _colors[Color.FromArgb(141, 238, 238)] = "darkslategray2";
            _colors[Color.FromArgb(121, 205, 205)] = "darkslategray3";
            _colors[Color.FromArgb(82, 139, 139)] = "darkslategray4";

            _colors[Color.FromArgb(0, 206, 209)] = "darkturquoise";
            _colors[Color.FromArgb(148, 0, 211)] = "darkviolet";
            _colors[Color.FromArgb(255, 20, 147)] = "deeppink";
            _colors[Color.FromArgb(255, 20, 147)] = "deeppink1";
            _colors[Color.FromArgb(238, 18, 137)] = "deeppink2";
            _colors[Color.FromArgb(205, 16, 118)] = "deeppink3";
            _colors[Color.FromArgb(139, 10, 80)] = "deeppink4";

            _colors[Color.FromArgb(0, 191, 255)] = "deepskyblue";
            _colors[Color.FromArgb(0, 191, 255)] = "deepskyblue1";
            _colors[Color.FromArgb(0, 178, 238)] = "deepskyblue2";
            _colors[Color.FromArgb(0, 154, 205)] = "deepskyblue3";
            _colors[Color.FromArgb(0, 104, 139)] = "deepskyblue4";

            _colors[Color.FromArgb(30, 144, 255)] = "dodgerblue";
            _colors[Color.FromArgb(30, 144, 255)] = "dodgerblue1";
            _colors[Color.FromArgb(28, 134, 238)] = "dodgerblue2";
            _colors[Color.FromArgb(24, 116, 205)] = "dodgerblue3";
            _colors[Color.FromArgb(16, 78, 139)] = "dodgerblue4";

            _colors[Color.FromArgb(178, 34, 34)] = "firebrick";
            _colors[Color.FromArgb(255, 48, 48)] = "firebrick1";
            _colors[Color.FromArgb(238, 44, 44)] = "firebrick2";
            _colors[Color.FromArgb(205, 38, 38)] = "firebrick3";
            _colors[Color.FromArgb(139, 26, 26)] = "firebrick4";

            _colors[Color.FromArgb(255, 250, 240)] = "floralwhite";
            _colors[Color.FromArgb(34, 139, 34)] = "forestgreen";
            _colors[Color.FromArgb(220, 220, 220)] = "gainsboro";
            _colors[Color.FromArgb(248, 248, 255)] = "ghostwhite";

            // The gold family has no base entry, so FromArgb(255, 215, 0) returns "gold1".
            _colors[Color.FromArgb(255, 215, 0)] = "gold1";
            _colors[Color.FromArgb(238, 201, 0)] = "gold2";
            _colors[Color.FromArgb(205, 173, 0)] = "gold3";
            _colors[Color.FromArgb(139, 117, 0)] = "gold4";

            _colors[Color.FromArgb(218, 165, 32)] = "goldenrod";
            _colors[Color.FromArgb(255, 193, 37)] = "goldenrod1";
            _colors[Color.FromArgb(238, 180, 34)] = "goldenrod2";
            _colors[Color.FromArgb(205, 155, 29)] = "goldenrod3";
            _colors[Color.FromArgb(139, 105, 20)] = "goldenrod4";

            // This block is ordered by the text of the names, so gray10 follows gray1. Order
            // matters only where a later line reuses a key. Every key here is rewritten by the
            // grey block that follows, so no gray entry is returned by a hit, although "gray0"
            // still comes back as the default for misses.
            _colors[Color.FromArgb(0, 0, 0)] = "gray0";
            _colors[Color.FromArgb(3, 3, 3)] = "gray1";
            _colors[Color.FromArgb(26, 26, 26)] = "gray10";
            // The white level is rewritten twice: first by "grey100" and then by "white" near the
            // end of the table. FromArgb(255, 255, 255) therefore returns "white".
            _colors[Color.FromArgb(255, 255, 255)] = "gray100";
            _colors[Color.FromArgb(28, 28, 28)] = "gray11";
            _colors[Color.FromArgb(31, 31, 31)] = "gray12";
            _colors[Color.FromArgb(33, 33, 33)] = "gray13";
            _colors[Color.FromArgb(36, 36, 36)] = "gray14";
            _colors[Color.FromArgb(38, 38, 38)] = "gray15";
            _colors[Color.FromArgb(41, 41, 41)] = "gray16";
            _colors[Color.FromArgb(43, 43, 43)] = "gray17";
            _colors[Color.FromArgb(46, 46, 46)] = "gray18";
            _colors[Color.FromArgb(48, 48, 48)] = "gray19";
            _colors[Color.FromArgb(5, 5, 5)] = "gray2";
            _colors[Color.FromArgb(51, 51, 51)] = "gray20";
            _colors[Color.FromArgb(54, 54, 54)] = "gray21";
            _colors[Color.FromArgb(56, 56, 56)] = "gray22";
            _colors[Color.FromArgb(59, 59, 59)] = "gray23";
            _colors[Color.FromArgb(61, 61, 61)] = "gray24";
            _colors[Color.FromArgb(64, 64, 64)] = "gray25";
            _colors[Color.FromArgb(66, 66, 66)] = "gray26";
            _colors[Color.FromArgb(69, 69, 69)] = "gray27";
            _colors[Color.FromArgb(71, 71, 71)] = "gray28";
            _colors[Color.FromArgb(74, 74, 74)] = "gray29";
            _colors[Color.FromArgb(8, 8, 8)] = "gray3";
            _colors[Color.FromArgb(77, 77, 77)] = "gray30";
            _colors[Color.FromArgb(79, 79, 79)] = "gray31";
            _colors[Color.FromArgb(82, 82, 82)] = "gray32";
            _colors[Color.FromArgb(84, 84, 84)] = "gray33";
            _colors[Color.FromArgb(87, 87, 87)] = "gray34";
            _colors[Color.FromArgb(89, 89, 89)] = "gray35";
            _colors[Color.FromArgb(92, 92, 92)] = "gray36";
            _colors[Color.FromArgb(94, 94, 94)] = "gray37";
            _colors[Color.FromArgb(97, 97, 97)] = "gray38";
            _colors[Color.FromArgb(99, 99, 99)] = "gray39";
            _colors[Color.FromArgb(10, 10, 10)] = "gray4";
            _colors[Color.FromArgb(102, 102, 102)] = "gray40";
            _colors[Color.FromArgb(105, 105, 105)] = "gray41";
            _colors[Color.FromArgb(107, 107, 107)] = "gray42";
            _colors[Color.FromArgb(110, 110, 110)] = "gray43";
            _colors[Color.FromArgb(112, 112, 112)] = "gray44";
            _colors[Color.FromArgb(115, 115, 115)] = "gray45";
            _colors[Color.FromArgb(117, 117, 117)] = "gray46";
            _colors[Color.FromArgb(120, 120, 120)] = "gray47";
            _colors[Color.FromArgb(122, 122, 122)] = "gray48";
            _colors[Color.FromArgb(125, 125, 125)] = "gray49";
            _colors[Color.FromArgb(13, 13, 13)] = "gray5";
            _colors[Color.FromArgb(127, 127, 127)] = "gray50";
            _colors[Color.FromArgb(130, 130, 130)] = "gray51";
            _colors[Color.FromArgb(133, 133, 133)] = "gray52";
            _colors[Color.FromArgb(135, 135, 135)] = "gray53";
            _colors[Color.FromArgb(138, 138, 138)] = "gray54";
            _colors[Color.FromArgb(140, 140, 140)] = "gray55";
            _colors[Color.FromArgb(143, 143, 143)] = "gray56";
            _colors[Color.FromArgb(145, 145, 145)] = "gray57";
            _colors[Color.FromArgb(148, 148, 148)] = "gray58";
            _colors[Color.FromArgb(150, 150, 150)] = "gray59";
            _colors[Color.FromArgb(15, 15, 15)] = "gray6";
            _colors[Color.FromArgb(153, 153, 153)] = "gray60";
            _colors[Color.FromArgb(156, 156, 156)] = "gray61";
            _colors[Color.FromArgb(158, 158, 158)] = "gray62";
            _colors[Color.FromArgb(161, 161, 161)] = "gray63";
            _colors[Color.FromArgb(163, 163, 163)] = "gray64";
            _colors[Color.FromArgb(166, 166, 166)] = "gray65";
            _colors[Color.FromArgb(168, 168, 168)] = "gray66";
            _colors[Color.FromArgb(171, 171, 171)] = "gray67";
            _colors[Color.FromArgb(173, 173, 173)] = "gray68";
            _colors[Color.FromArgb(176, 176, 176)] = "gray69";
            _colors[Color.FromArgb(18, 18, 18)] = "gray7";
            _colors[Color.FromArgb(179, 179, 179)] = "gray70";
            _colors[Color.FromArgb(181, 181, 181)] = "gray71";
            _colors[Color.FromArgb(184, 184, 184)] = "gray72";
            _colors[Color.FromArgb(186, 186, 186)] = "gray73";
            _colors[Color.FromArgb(189, 189, 189)] = "gray74";
            _colors[Color.FromArgb(191, 191, 191)] = "gray75";
            _colors[Color.FromArgb(194, 194, 194)] = "gray76";
            _colors[Color.FromArgb(196, 196, 196)] = "gray77";
            _colors[Color.FromArgb(199, 199, 199)] = "gray78";
            _colors[Color.FromArgb(201, 201, 201)] = "gray79";
            _colors[Color.FromArgb(20, 20, 20)] = "gray8";
            _colors[Color.FromArgb(204, 204, 204)] = "gray80";
            _colors[Color.FromArgb(207, 207, 207)] = "gray81";
            _colors[Color.FromArgb(209, 209, 209)] = "gray82";
            _colors[Color.FromArgb(212, 212, 212)] = "gray83";
            _colors[Color.FromArgb(214, 214, 214)] = "gray84";
            _colors[Color.FromArgb(217, 217, 217)] = "gray85";
            _colors[Color.FromArgb(219, 219, 219)] = "gray86";
            _colors[Color.FromArgb(222, 222, 222)] = "gray87";
            _colors[Color.FromArgb(224, 224, 224)] = "gray88";
            _colors[Color.FromArgb(227, 227, 227)] = "gray89";
            _colors[Color.FromArgb(23, 23, 23)] = "gray9";
            _colors[Color.FromArgb(229, 229, 229)] = "gray90";
            _colors[Color.FromArgb(232, 232, 232)] = "gray91";
            _colors[Color.FromArgb(235, 235, 235)] = "gray92";
            _colors[Color.FromArgb(237, 237, 237)] = "gray93";
            _colors[Color.FromArgb(240, 240, 240)] = "gray94";
            _colors[Color.FromArgb(242, 242, 242)] = "gray95";
            // This level is later rewritten to "grey96" and then to "whitesmoke", which is what
            // FromArgb(245, 245, 245) returns.
            _colors[Color.FromArgb(245, 245, 245)] = "gray96";
            _colors[Color.FromArgb(247, 247, 247)] = "gray97";
            _colors[Color.FromArgb(250, 250, 250)] = "gray98";
            _colors[Color.FromArgb(252, 252, 252)] = "gray99";

            // The base and shade 1 repeat the same value, so FromArgb(0, 255, 0) ends up as
            // "green1". The known Color.Green remains a different key and still returns "green".
            _colors[Color.FromArgb(0, 255, 0)] = "green";
            _colors[Color.FromArgb(0, 255, 0)] = "green1";
            _colors[Color.FromArgb(0, 238, 0)] = "green2";
            _colors[Color.FromArgb(0, 205, 0)] = "green3";
            _colors[Color.FromArgb(0, 139, 0)] = "green4";

            _colors[Color.FromArgb(173, 255, 47)] = "greenyellow";

            // This block rewrites every gray key with the grey spelling. After it runs,
            // FromArgb(0, 0, 0) returns "grey0" and FromArgb(127, 127, 127) returns "grey50". Only
            // the levels 245 and 255 are replaced again further down.
            _colors[Color.FromArgb(0, 0, 0)] = "grey0";

            _colors[Color.FromArgb(3, 3, 3)] = "grey1";
            _colors[Color.FromArgb(26, 26, 26)] = "grey10";
            // Overwritten once more by the "white" entry near the end of the table.
            _colors[Color.FromArgb(255, 255, 255)] = "grey100";
            _colors[Color.FromArgb(28, 28, 28)] = "grey11";
            _colors[Color.FromArgb(31, 31, 31)] = "grey12";
            _colors[Color.FromArgb(33, 33, 33)] = "grey13";
            _colors[Color.FromArgb(36, 36, 36)] = "grey14";
            _colors[Color.FromArgb(38, 38, 38)] = "grey15";
            _colors[Color.FromArgb(41, 41, 41)] = "grey16";
            _colors[Color.FromArgb(43, 43, 43)] = "grey17";
            _colors[Color.FromArgb(46, 46, 46)] = "grey18";
            _colors[Color.FromArgb(48, 48, 48)] = "grey19";
            _colors[Color.FromArgb(5, 5, 5)] = "grey2";
            _colors[Color.FromArgb(51, 51, 51)] = "grey20";
            _colors[Color.FromArgb(54, 54, 54)] = "grey21";
            _colors[Color.FromArgb(56, 56, 56)] = "grey22";
            _colors[Color.FromArgb(59, 59, 59)] = "grey23";
            _colors[Color.FromArgb(61, 61, 61)] = "grey24";
            _colors[Color.FromArgb(64, 64, 64)] = "grey25";
            _colors[Color.FromArgb(66, 66, 66)] = "grey26";
            _colors[Color.FromArgb(69, 69, 69)] = "grey27";
            _colors[Color.FromArgb(71, 71, 71)] = "grey28";
            _colors[Color.FromArgb(74, 74, 74)] = "grey29";
            _colors[Color.FromArgb(8, 8, 8)] = "grey3";
            _colors[Color.FromArgb(77, 77, 77)] = "grey30";
            _colors[Color.FromArgb(79, 79, 79)] = "grey31";
            _colors[Color.FromArgb(82, 82, 82)] = "grey32";
            _colors[Color.FromArgb(84, 84, 84)] = "grey33";
            _colors[Color.FromArgb(87, 87, 87)] = "grey34";
            _colors[Color.FromArgb(89, 89, 89)] = "grey35";
            _colors[Color.FromArgb(92, 92, 92)] = "grey36";
            _colors[Color.FromArgb(94, 94, 94)] = "grey37";
            _colors[Color.FromArgb(97, 97, 97)] = "grey38";
            _colors[Color.FromArgb(99, 99, 99)] = "grey39";
            _colors[Color.FromArgb(10, 10, 10)] = "grey4";
            _colors[Color.FromArgb(102, 102, 102)] = "grey40";
            _colors[Color.FromArgb(105, 105, 105)] = "grey41";
            _colors[Color.FromArgb(107, 107, 107)] = "grey42";
            _colors[Color.FromArgb(110, 110, 110)] = "grey43";
            _colors[Color.FromArgb(112, 112, 112)] = "grey44";
            _colors[Color.FromArgb(115, 115, 115)] = "grey45";
            _colors[Color.FromArgb(117, 117, 117)] = "grey46";
            _colors[Color.FromArgb(120, 120, 120)] = "grey47";
            _colors[Color.FromArgb(122, 122, 122)] = "grey48";
            _colors[Color.FromArgb(125, 125, 125)] = "grey49";
            _colors[Color.FromArgb(13, 13, 13)] = "grey5";
            _colors[Color.FromArgb(127, 127, 127)] = "grey50";
            _colors[Color.FromArgb(130, 130, 130)] = "grey51";
            _colors[Color.FromArgb(133, 133, 133)] = "grey52";
            _colors[Color.FromArgb(135, 135, 135)] = "grey53";
            _colors[Color.FromArgb(138, 138, 138)] = "grey54";
            _colors[Color.FromArgb(140, 140, 140)] = "grey55";
            _colors[Color.FromArgb(143, 143, 143)] = "grey56";
            _colors[Color.FromArgb(145, 145, 145)] = "grey57";
            _colors[Color.FromArgb(148, 148, 148)] = "grey58";
            _colors[Color.FromArgb(150, 150, 150)] = "grey59";
            _colors[Color.FromArgb(15, 15, 15)] = "grey6";
            _colors[Color.FromArgb(153, 153, 153)] = "grey60";
            _colors[Color.FromArgb(156, 156, 156)] = "grey61";
            _colors[Color.FromArgb(158, 158, 158)] = "grey62";
            _colors[Color.FromArgb(161, 161, 161)] = "grey63";
            _colors[Color.FromArgb(163, 163, 163)] = "grey64";
            _colors[Color.FromArgb(166, 166, 166)] = "grey65";
            _colors[Color.FromArgb(168, 168, 168)] = "grey66";
            _colors[Color.FromArgb(171, 171, 171)] = "grey67";
            _colors[Color.FromArgb(173, 173, 173)] = "grey68";
            _colors[Color.FromArgb(176, 176, 176)] = "grey69";
            _colors[Color.FromArgb(18, 18, 18)] = "grey7";
            _colors[Color.FromArgb(179, 179, 179)] = "grey70";
            _colors[Color.FromArgb(181, 181, 181)] = "grey71";
            _colors[Color.FromArgb(184, 184, 184)] = "grey72";
            _colors[Color.FromArgb(186, 186, 186)] = "grey73";
            _colors[Color.FromArgb(189, 189, 189)] = "grey74";
            _colors[Color.FromArgb(191, 191, 191)] = "grey75";
            _colors[Color.FromArgb(194, 194, 194)] = "grey76";
            _colors[Color.FromArgb(196, 196, 196)] = "grey77";
            _colors[Color.FromArgb(199, 199, 199)] = "grey78";
            _colors[Color.FromArgb(201, 201, 201)] = "grey79";
            _colors[Color.FromArgb(20, 20, 20)] = "grey8";
            _colors[Color.FromArgb(204, 204, 204)] = "grey80";
            _colors[Color.FromArgb(207, 207, 207)] = "grey81";
            _colors[Color.FromArgb(209, 209, 209)] = "grey82";
            _colors[Color.FromArgb(212, 212, 212)] = "grey83";
            _colors[Color.FromArgb(214, 214, 214)] = "grey84";
            _colors[Color.FromArgb(217, 217, 217)] = "grey85";
            _colors[Color.FromArgb(219, 219, 219)] = "grey86";
            _colors[Color.FromArgb(222, 222, 222)] = "grey87";
            _colors[Color.FromArgb(224, 224, 224)] = "grey88";
            _colors[Color.FromArgb(227, 227, 227)] = "grey89";
            _colors[Color.FromArgb(23, 23, 23)] = "grey9";
            _colors[Color.FromArgb(229, 229, 229)] = "grey90";
            _colors[Color.FromArgb(232, 232, 232)] = "grey91";
            _colors[Color.FromArgb(235, 235, 235)] = "grey92";
            _colors[Color.FromArgb(237, 237, 237)] = "grey93";
            _colors[Color.FromArgb(240, 240, 240)] = "grey94";
            _colors[Color.FromArgb(242, 242, 242)] = "grey95";
            // This value is rewritten once more by "whitesmoke" near the end of the table, so
            // "grey96" is not returned.
            _colors[Color.FromArgb(245, 245, 245)] = "grey96";
            _colors[Color.FromArgb(247, 247, 247)] = "grey97";
            _colors[Color.FromArgb(250, 250, 250)] = "grey98";
            _colors[Color.FromArgb(252, 252, 252)] = "grey99";

            _colors[Color.FromArgb(240, 255, 240)] = "honeydew";
            _colors[Color.FromArgb(240, 255, 240)] = "honeydew1";
            _colors[Color.FromArgb(224, 238, 224)] = "honeydew2";
            _colors[Color.FromArgb(193, 205, 193)] = "honeydew3";
            _colors[Color.FromArgb(131, 139, 131)] = "honeydew4";

            _colors[Color.FromArgb(255, 105, 180)] = "hotpink";
            _colors[Color.FromArgb(255, 110, 180)] = "hotpink1";
            _colors[Color.FromArgb(238, 106, 167)] = "hotpink2";
            _colors[Color.FromArgb(205, 96, 144)] = "hotpink3";
            _colors[Color.FromArgb(139, 58, 98)] = "hotpink4";

            _colors[Color.FromArgb(205, 92, 92)] = "indianred";
            _colors[Color.FromArgb(255, 106, 106)] = "indianred1";
            _colors[Color.FromArgb(238, 99, 99)] = "indianred2";
            _colors[Color.FromArgb(205, 85, 85)] = "indianred3";
            _colors[Color.FromArgb(139, 58, 58)] = "indianred4";

            _colors[Color.FromArgb(75, 0, 130)] = "indigo";
            // The "transparent" line further down has the same value and replaces this one, so
            // "invis" is never returned. The key is fully opaque, because alpha is fixed at 255.
            // Color.Transparent, a known color with alpha 0, matches neither entry and gets the
            // default.
            _colors[Color.FromArgb(255, 255, 254)] = "invis";

            _colors[Color.FromArgb(255, 255, 240)] = "ivory";
            _colors[Color.FromArgb(255, 255, 240)] = "ivory1";
            _colors[Color.FromArgb(238, 238, 224)] = "ivory2";
            _colors[Color.FromArgb(205, 205, 193)] = "ivory3";
            _colors[Color.FromArgb(139, 139, 131)] = "ivory4";

            _colors[Color.FromArgb(240, 230, 140)] = "khaki";
            _colors[Color.FromArgb(255, 246, 143)] = "khaki1";
            _colors[Color.FromArgb(238, 230, 133)] = "khaki2";
            _colors[Color.FromArgb(205, 198, 115)] = "khaki3";
            _colors[Color.FromArgb(139, 134, 78)] = "khaki4";

            _colors[Color.FromArgb(230, 230, 250)] = "lavender";
            _colors[Color.FromArgb(255, 240, 245)] = "lavenderblush";
            _colors[Color.FromArgb(255, 240, 245)] = "lavenderblush1";
            _colors[Color.FromArgb(238, 224, 229)] = "lavenderblush2";
            _colors[Color.FromArgb(205, 193, 197)] = "lavenderblush3";
            _colors[Color.FromArgb(139, 131, 134)] = "lavenderblush4";
            _colors[Color.FromArgb(124, 252, 0)] = "lawngreen";

            _colors[Color.FromArgb(255, 250, 205)] = "lemonchiffon";
            _colors[Color.FromArgb(255, 250, 205)] = "lemonchiffon1";
            _colors[Color.FromArgb(238, 233, 191)] = "lemonchiffon2";
            _colors[Color.FromArgb(205, 201, 165)] = "lemonchiffon3";
            _colors[Color.FromArgb(139, 137, 112)] = "lemonchiffon4";

            _colors[Color.FromArgb(173, 216, 230)] = "lightblue";
            _colors[Color.FromArgb(191, 239, 255)] = "lightblue1";
            _colors[Color.FromArgb(178, 223, 238)] = "lightblue2";
            _colors[Color.FromArgb(154, 192, 205)] = "lightblue3";
            _colors[Color.FromArgb(104, 131, 139)] = "lightblue4";

            _colors[Color.FromArgb(240, 128, 128)] = "lightcoral";

            _colors[Color.FromArgb(224, 255, 255)] = "lightcyan";
            _colors[Color.FromArgb(224, 255, 255)] = "lightcyan1";
            _colors[Color.FromArgb(209, 238, 238)] = "lightcyan2";
            _colors[Color.FromArgb(180, 205, 205)] = "lightcyan3";
            _colors[Color.FromArgb(122, 139, 139)] = "lightcyan4";
            // The base name and shade 2 differ only in green, 221 against 220, so both are
            // separate keys and both names can be returned.
            _colors[Color.FromArgb(238, 221, 130)] = "lightgoldenrod";
            _colors[Color.FromArgb(255, 236, 139)] = "lightgoldenrod1";
            _colors[Color.FromArgb(238, 220, 130)] = "lightgoldenrod2";
            _colors[Color.FromArgb(205, 190, 112)] = "lightgoldenrod3";
            _colors[Color.FromArgb(139, 129, 76)] = "lightgoldenrod4";

            _colors[Color.FromArgb(250, 250, 210)] = "lightgoldenrodyellow";
            // Both spellings share one value, and the second write wins: FromArgb(211, 211, 211)
            // returns "lightgrey". The same applies to lightslategray and slategray, which end as
            // their grey spellings.
            _colors[Color.FromArgb(211, 211, 211)] = "lightgray";
            _colors[Color.FromArgb(211, 211, 211)] = "lightgrey";

            _colors[Color.FromArgb(255, 182, 193)] = "lightpink";
            _colors[Color.FromArgb(255, 174, 185)] = "lightpink1";
            _colors[Color.FromArgb(238, 162, 173)] = "lightpink2";
            _colors[Color.FromArgb(205, 140, 149)] = "lightpink3";
            _colors[Color.FromArgb(139, 95, 101)] = "lightpink4";

            _colors[Color.FromArgb(255, 160, 122)] = "lightsalmon";
            _colors[Color.FromArgb(255, 160, 122)] = "lightsalmon1";
            _colors[Color.FromArgb(238, 149, 114)] = "lightsalmon2";
            _colors[Color.FromArgb(205, 129, 98)] = "lightsalmon3";
            _colors[Color.FromArgb(139, 87, 66)] = "lightsalmon4";

            _colors[Color.FromArgb(32, 178, 170)] = "lightseagreen";
            _colors[Color.FromArgb(135, 206, 250)] = "lightskyblue";
            _colors[Color.FromArgb(176, 226, 255)] = "lightskyblue1";
            _colors[Color.FromArgb(164, 211, 238)] = "lightskyblue2";
            _colors[Color.FromArgb(141, 182, 205)] = "lightskyblue3";
            _colors[Color.FromArgb(96, 123, 139)] = "lightskyblue4";
            _colors[Color.FromArgb(132, 112, 255)] = "lightslateblue";
            _colors[Color.FromArgb(119, 136, 153)] = "lightslategray";
            _colors[Color.FromArgb(119, 136, 153)] = "lightslategrey";

            _colors[Color.FromArgb(176, 196, 222)] = "lightsteelblue";
            _colors[Color.FromArgb(202, 225, 255)] = "lightsteelblue1";
            _colors[Color.FromArgb(188, 210, 238)] = "lightsteelblue2";
            _colors[Color.FromArgb(162, 181, 205)] = "lightsteelblue3";
            _colors[Color.FromArgb(110, 123, 139)] = "lightsteelblue4";

            _colors[Color.FromArgb(255, 255, 224)] = "lightyellow";
            _colors[Color.FromArgb(255, 255, 224)] = "lightyellow1";
            _colors[Color.FromArgb(238, 238, 209)] = "lightyellow2";
            _colors[Color.FromArgb(205, 205, 180)] = "lightyellow3";
            _colors[Color.FromArgb(139, 139, 122)] = "lightyellow4";

            // This value is not written again anywhere below, so FromArgb(50, 205, 50) always
            // returns "limegreen".
            _colors[Color.FromArgb(50, 205, 50)] = "limegreen";
            _colors[Color.FromArgb(250, 240, 230)] = "linen";

            _colors[Color.FromArgb(255, 0, 255)] = "magenta";
            _colors[Color.FromArgb(255, 0, 255)] = "magenta1";
            _colors[Color.FromArgb(238, 0, 238)] = "magenta2";
            _colors[Color.FromArgb(205, 0, 205)] = "magenta3";
            _colors[Color.FromArgb(139, 0, 139)] = "magenta4";

            _colors[Color.FromArgb(176, 48, 96)] = "maroon";
            _colors[Color.FromArgb(255, 52, 179)] = "maroon1";
            _colors[Color.FromArgb(238, 48, 167)] = "maroon2";
            _colors[Color.FromArgb(205, 41, 144)] = "maroon3";
            _colors[Color.FromArgb(139, 28, 98)] = "maroon4";

            // Rewrites the aquamarine3 key from the aquamarine block, so this name, not
            // "aquamarine3", is returned for FromArgb(102, 205, 170).
            _colors[Color.FromArgb(102, 205, 170)] = "mediumaquamarine";
            // Rewrites the blue3 key from the blue block with the same channels.
            _colors[Color.FromArgb(0, 0, 205)] = "mediumblue";
            _colors[Color.FromArgb(186, 85, 211)] = "mediumorchid";
            _colors[Color.FromArgb(224, 102, 255)] = "mediumorchid1";
            _colors[Color.FromArgb(209, 95, 238)] = "mediumorchid2";
            _colors[Color.FromArgb(180, 82, 205)] = "mediumorchid3";
            _colors[Color.FromArgb(122, 55, 139)] = "mediumorchid4";
            _colors[Color.FromArgb(147, 112, 219)] = "mediumpurple";
            _colors[Color.FromArgb(171, 130, 255)] = "mediumpurple1";
            _colors[Color.FromArgb(159, 121, 238)] = "mediumpurple2";
            _colors[Color.FromArgb(137, 104, 205)] = "mediumpurple3";
            _colors[Color.FromArgb(93, 71, 139)] = "mediumpurple4";
            _colors[Color.FromArgb(60, 179, 113)] = "mediumseagreen";
            _colors[Color.FromArgb(123, 104, 238)] = "mediumslateblue";
            _colors[Color.FromArgb(0, 250, 154)] = "mediumspringgreen";
            _colors[Color.FromArgb(72, 209, 204)] = "mediumturquoise";
            _colors[Color.FromArgb(199, 21, 133)] = "mediumvioletred";
            _colors[Color.FromArgb(25, 25, 112)] = "midnightblue";
            _colors[Color.FromArgb(245, 255, 250)] = "mintcream";
            _colors[Color.FromArgb(255, 228, 225)] = "mistyrose";
            _colors[Color.FromArgb(255, 228, 225)] = "mistyrose1";
            _colors[Color.FromArgb(238, 213, 210)] = "mistyrose2";
            _colors[Color.FromArgb(205, 183, 181)] = "mistyrose3";
            _colors[Color.FromArgb(139, 125, 123)] = "mistyrose4";
            _colors[Color.FromArgb(255, 228, 181)] = "moccasin";
            _colors[Color.FromArgb(255, 222, 173)] = "navajowhite";
            _colors[Color.FromArgb(255, 222, 173)] = "navajowhite1";
            _colors[Color.FromArgb(238, 207, 161)] = "navajowhite2";
            _colors[Color.FromArgb(205, 179, 139)] = "navajowhite3";
            _colors[Color.FromArgb(139, 121, 94)] = "navajowhite4";
            // Only the navyblue spelling is listed for this value, so FromArgb(0, 0, 128) returns
            // "navyblue".
            _colors[Color.FromArgb(0, 0, 128)] = "navyblue";
            _colors[Color.FromArgb(253, 245, 230)] = "oldlace";
            _colors[Color.FromArgb(107, 142, 35)] = "olivedrab";
            _colors[Color.FromArgb(192, 255, 62)] = "olivedrab1";
            _colors[Color.FromArgb(179, 238, 58)] = "olivedrab2";
            // The yellowgreen line at the end of the table reuses this value, so FromArgb(154,
            // 205, 50) returns "yellowgreen", not "olivedrab3".
            _colors[Color.FromArgb(154, 205, 50)] = "olivedrab3";
            _colors[Color.FromArgb(105, 139, 34)] = "olivedrab4";

            _colors[Color.FromArgb(255, 165, 0)] = "orange";
            _colors[Color.FromArgb(255, 165, 0)] = "orange1";
            _colors[Color.FromArgb(238, 154, 0)] = "orange2";
            _colors[Color.FromArgb(205, 133, 0)] = "orange3";
            _colors[Color.FromArgb(139, 90, 0)] = "orange4";

            _colors[Color.FromArgb(255, 69, 0)] = "orangered";
            _colors[Color.FromArgb(255, 69, 0)] = "orangered1";
            _colors[Color.FromArgb(238, 64, 0)] = "orangered2";
            _colors[Color.FromArgb(205, 55, 0)] = "orangered3";
            _colors[Color.FromArgb(139, 37, 0)] = "orangered4";

            _colors[Color.FromArgb(218, 112, 214)] = "orchid";
            _colors[Color.FromArgb(255, 131, 250)] = "orchid1";
            _colors[Color.FromArgb(238, 122, 233)] = "orchid2";
            _colors[Color.FromArgb(205, 105, 201)] = "orchid3";
            _colors[Color.FromArgb(139, 71, 137)] = "orchid4";

            _colors[Color.FromArgb(238, 232, 170)] = "palegoldenrod";
            _colors[Color.FromArgb(152, 251, 152)] = "palegreen";
            _colors[Color.FromArgb(154, 255, 154)] = "palegreen1";
            _colors[Color.FromArgb(144, 238, 144)] = "palegreen2";
            _colors[Color.FromArgb(124, 205, 124)] = "palegreen3";
            _colors[Color.FromArgb(84, 139, 84)] = "palegreen4";
            _colors[Color.FromArgb(175, 238, 238)] = "paleturquoise";
            _colors[Color.FromArgb(187, 255, 255)] = "paleturquoise1";
            _colors[Color.FromArgb(174, 238, 238)] = "paleturquoise2";
            _colors[Color.FromArgb(150, 205, 205)] = "paleturquoise3";
            _colors[Color.FromArgb(102, 139, 139)] = "paleturquoise4";
            _colors[Color.FromArgb(219, 112, 147)] = "palevioletred";
            _colors[Color.FromArgb(255, 130, 171)] = "palevioletred1";
            _colors[Color.FromArgb(238, 121, 159)] = "palevioletred2";
            _colors[Color.FromArgb(205, 104, 137)] = "palevioletred3";
            _colors[Color.FromArgb(139, 71, 93)] = "palevioletred4";

            _colors[Color.FromArgb(255, 239, 213)] = "papayawhip";
            _colors[Color.FromArgb(255, 218, 185)] = "peachpuff";
            _colors[Color.FromArgb(255, 218, 185)] = "peachpuff1";
            _colors[Color.FromArgb(238, 203, 173)] = "peachpuff2";
            _colors[Color.FromArgb(205, 175, 149)] = "peachpuff3";
            _colors[Color.FromArgb(139, 119, 101)] = "peachpuff4";

            // The pink and plum families start at shade 1 with no base entry, so their shade-1
            // values return the numbered names.
            _colors[Color.FromArgb(255, 181, 197)] = "pink1";
            _colors[Color.FromArgb(238, 169, 184)] = "pink2";
            _colors[Color.FromArgb(205, 145, 158)] = "pink3";
            _colors[Color.FromArgb(139, 99, 108)] = "pink4";

            _colors[Color.FromArgb(255, 187, 255)] = "plum1";
            _colors[Color.FromArgb(238, 174, 238)] = "plum2";
            _colors[Color.FromArgb(205, 150, 205)] = "plum3";
            _colors[Color.FromArgb(139, 102, 139)] = "plum4";
            _colors[Color.FromArgb(176, 224, 230)] = "powderblue";

            _colors[Color.FromArgb(160, 32, 240)] = "purple";
            _colors[Color.FromArgb(155, 48, 255)] = "purple1";
            _colors[Color.FromArgb(145, 44, 238)] = "purple2";
            _colors[Color.FromArgb(125, 38, 205)] = "purple3";
            _colors[Color.FromArgb(85, 26, 139)] = "purple4";

            _colors[Color.FromArgb(188, 143, 143)] = "rosybrown";
            _colors[Color.FromArgb(255, 193, 193)] = "rosybrown1";
            _colors[Color.FromArgb(238, 180, 180)] = "rosybrown2";
            _colors[Color.FromArgb(205, 155, 155)] = "rosybrown3";
            _colors[Color.FromArgb(139, 105, 105)] = "rosybrown4";

            _colors[Color.FromArgb(65, 105, 225)] = "royalblue";
            _colors[Color.FromArgb(72, 118, 255)] = "royalblue1";
            _colors[Color.FromArgb(67, 110, 238)] = "royalblue2";
            _colors[Color.FromArgb(58, 95, 205)] = "royalblue3";
            _colors[Color.FromArgb(39, 64, 139)] = "royalblue4";

            // Rewrites the chocolate4 key, so FromArgb(139, 69, 19) returns "saddlebrown".
            _colors[Color.FromArgb(139, 69, 19)] = "saddlebrown";
            _colors[Color.FromArgb(250, 128, 114)] = "salmon";
            _colors[Color.FromArgb(255, 140, 105)] = "salmon1";
            _colors[Color.FromArgb(238, 130, 98)] = "salmon2";
            _colors[Color.FromArgb(205, 112, 84)] = "salmon3";
            _colors[Color.FromArgb(139, 76, 57)] = "salmon4";
            _colors[Color.FromArgb(244, 164, 96)] = "sandybrown";
            // The seagreen4 line at the end of this family repeats this value. FromArgb(46, 139,
            // 87) therefore returns "seagreen4", and "seagreen" is never returned.
            _colors[Color.FromArgb(46, 139, 87)] = "seagreen";
            _colors[Color.FromArgb(84, 255, 159)] = "seagreen1";
            _colors[Color.FromArgb(78, 238, 148)] = "seagreen2";
            _colors[Color.FromArgb(67, 205, 128)] = "seagreen3";
            _colors[Color.FromArgb(46, 139, 87)] = "seagreen4";

            _colors[Color.FromArgb(255, 245, 238)] = "seashell";
            _colors[Color.FromArgb(255, 245, 238)] = "seashell1";
            _colors[Color.FromArgb(238, 229, 222)] = "seashell2";
            _colors[Color.FromArgb(205, 197, 191)] = "seashell3";
            _colors[Color.FromArgb(139, 134, 130)] = "seashell4";

            _colors[Color.FromArgb(160, 82, 45)] = "sienna";
            _colors[Color.FromArgb(255, 130, 71)] = "sienna1";
            _colors[Color.FromArgb(238, 121, 66)] = "sienna2";
            _colors[Color.FromArgb(205, 104, 57)] = "sienna3";
            _colors[Color.FromArgb(139, 71, 38)] = "sienna4";

            _colors[Color.FromArgb(135, 206, 235)] = "skyblue";
            _colors[Color.FromArgb(135, 206, 255)] = "skyblue1";
            _colors[Color.FromArgb(126, 192, 238)] = "skyblue2";
            _colors[Color.FromArgb(108, 166, 205)] = "skyblue3";
            _colors[Color.FromArgb(74, 112, 139)] = "skyblue4";
            _colors[Color.FromArgb(106, 90, 205)] = "slateblue";
            _colors[Color.FromArgb(131, 111, 255)] = "slateblue1";
            _colors[Color.FromArgb(122, 103, 238)] = "slateblue2";
            _colors[Color.FromArgb(105, 89, 205)] = "slateblue3";
            _colors[Color.FromArgb(71, 60, 139)] = "slateblue4";
            // The slategrey line at the end of this group repeats this value and replaces this
            // name.
            _colors[Color.FromArgb(112, 128, 144)] = "slategray";
            _colors[Color.FromArgb(198, 226, 255)] = "slategray1";
            _colors[Color.FromArgb(185, 211, 238)] = "slategray2";
            _colors[Color.FromArgb(159, 182, 205)] = "slategray3";
            _colors[Color.FromArgb(108, 123, 139)] = "slategray4";
            _colors[Color.FromArgb(112, 128, 144)] = "slategrey";

            // The snow family also starts at shade 1, so FromArgb(255, 250, 250) returns "snow1".
            _colors[Color.FromArgb(255, 250, 250)] = "snow1";
            _colors[Color.FromArgb(238, 233, 233)] = "snow2";
            _colors[Color.FromArgb(205, 201, 201)] = "snow3";
            _colors[Color.FromArgb(139, 137, 137)] = "snow4";

            _colors[Color.FromArgb(0, 255, 127)] = "springgreen";
            _colors[Color.FromArgb(0, 255, 127)] = "springgreen1";
            _colors[Color.FromArgb(0, 238, 118)] = "springgreen2";
            _colors[Color.FromArgb(0, 205, 102)] = "springgreen3";
            _colors[Color.FromArgb(0, 139, 69)] = "springgreen4";

            _colors[Color.FromArgb(70, 130, 180)] = "steelblue";
            _colors[Color.FromArgb(99, 184, 255)] = "steelblue1";
            _colors[Color.FromArgb(92, 172, 238)] = "steelblue2";
            _colors[Color.FromArgb(79, 148, 205)] = "steelblue3";
            _colors[Color.FromArgb(54, 100, 139)] = "steelblue4";
            _colors[Color.FromArgb(216, 191, 216)] = "thistle";
            _colors[Color.FromArgb(255, 225, 255)] = "thistle1";
            _colors[Color.FromArgb(238, 210, 238)] = "thistle2";
            _colors[Color.FromArgb(205, 181, 205)] = "thistle3";
            _colors[Color.FromArgb(139, 123, 139)] = "thistle4";
            _colors[Color.FromArgb(255, 99, 71)] = "tomato";
            _colors[Color.FromArgb(255, 99, 71)] = "tomato1";
            _colors[Color.FromArgb(238, 92, 66)] = "tomato2";
            _colors[Color.FromArgb(205, 79, 57)] = "tomato3";
            _colors[Color.FromArgb(139, 54, 38)] = "tomato4";

            // Replaces the "invis" entry that has the same key. This is the name returned for
            // FromArgb(255, 255, 254), an opaque near-white, not for a color whose alpha is zero.
            _colors[Color.FromArgb(255, 255, 254)] = "transparent";
            _colors[Color.FromArgb(64, 224, 208)] = "turquoise";
            _colors[Color.FromArgb(0, 245, 255)] = "turquoise1";
            _colors[Color.FromArgb(0, 229, 238)] = "turquoise2";
            _colors[Color.FromArgb(0, 197, 205)] = "turquoise3";
            _colors[Color.FromArgb(0, 134, 139)] = "turquoise4";
            _colors[Color.FromArgb(238, 130, 238)] = "violet";
            _colors[Color.FromArgb(208, 32, 144)] = "violetred";
            _colors[Color.FromArgb(255, 62, 150)] = "violetred1";
            _colors[Color.FromArgb(238, 58, 140)] = "violetred2";
            _colors[Color.FromArgb(205, 50, 120)] = "violetred3";
            _colors[Color.FromArgb(139, 34, 82)] = "violetred4";

            _colors[Color.FromArgb(245, 222, 179)] = "wheat";
            _colors[Color.FromArgb(255, 231, 186)] = "wheat1";
            _colors[Color.FromArgb(238, 216, 174)] = "wheat2";
            _colors[Color.FromArgb(205, 186, 150)] = "wheat3";
            _colors[Color.FromArgb(139, 126, 102)] = "wheat4";

            // This is the last write to the white key, after the gray100 and grey100 writes, so
            // "white" is what FromArgb(255, 255, 255) returns.
            _colors[Color.FromArgb(255, 255, 255)] = "white";
            // This is the last write to the 245 level, after gray96, grey96 and the earlier beige
            // and whitesmoke-like values were checked. FromArgb(245, 245, 245) returns
            // "whitesmoke".
            _colors[Color.FromArgb(245, 245, 245)] = "whitesmoke";

            // The base and shade 1 repeat one value, so FromArgb(255, 255, 0) returns "yellow1".
            // Only the known Color.Yellow returns "yellow".
            _colors[Color.FromArgb(255, 255, 0)] = "yellow";
            _colors[Color.FromArgb(255, 255, 0)] = "yellow1";
            _colors[Color.FromArgb(238, 238, 0)] = "yellow2";
            _colors[Color.FromArgb(205, 205, 0)] = "yellow3";
            _colors[Color.FromArgb(139, 139, 0)] = "yellow4";
            // This is the final write to the key first set by olivedrab3, so that value returns
            // "yellowgreen".
            _colors[Color.FromArgb(154, 205, 50)] = "yellowgreen";
        }

        /// <summary>
        /// Makes a single TryGetValue lookup, so a miss throws nothing and no separate ContainsKey
        /// pass is made. Color is a struct, so there is no null input: Color.Empty, translucent
        /// colors and any unlisted value all take the default branch. For example, FromArgb(255,
        /// 165, 0) returns "orange1", while FromArgb(254, 165, 0) has no key and returns "gray0".
        /// </summary>
        public string GetColorString(Color color)
        {
            // A hit returns whatever name the last constructor write left for that key, which for
            // shared values is the later line, as in the grey and shade-1 cases.
            if (_colors.TryGetValue(color, out string colorString))
            {
                return colorString;
            }
            else
            {
                // No nearest-color search is made. A value one step away from a listed entry, or a
                // listed RGB value with a lower alpha, still gets this default name.
                return DefaultColor;
            }
        }


    }
}

using System;
using System.Diagnostics;
using System.Globalization;
using QUADATO.Harness.Common.Interfaces;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.Common.Persistence.Serialization.Parsers;

// ReSharper disable once CheckNamespace
namespace QUADATO.Harness.MathLib.Styling
{
    [SerializedClass("color3")]
    [DebuggerDisplay("{DebuggerDisplay}")]
    public struct Color3 : IDebuggerDisplayable
    {
        /// <summary>
        /// Red channel value in [0; 1] range 
        /// </summary>
        public float R { get; }

        /// <summary>
        /// Green channel value in [0; 1] range
        /// </summary>
        public float G { get; }

        /// <summary>
        /// Blue channel value in [0; 1] range
        /// </summary>
        public float B { get; }
        
        /// <summary>
        /// Creates new Color3 instance. 
        /// R, G and B values are expected to be in [0; 1] range.
        /// </summary>
        /// <param name="r">Red channel value in [0; 1] range</param>
        /// <param name="g">Green channel value in [0; 1] range</param>
        /// <param name="b">Blue channel value in [0; 1] range</param>
        public Color3(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
        }

        /// <summary>
        /// Creates new Color3 instance. 
        /// R, G and B values are expected to be in [0; 1] range.
        /// </summary>
        /// <param name="r">Red channel value in [0; 1] range</param>
        /// <param name="g">Green channel value in [0; 1] range</param>
        /// <param name="b">Blue channel value in [0; 1] range</param>
        public Color3(double r, double g, double b)
        {
            R = (float) r;
            G = (float) g;
            B = (float) b;
        }

        public string DebuggerDisplay
        {
            get
            {
                return ToString();
            }
        }

        public static implicit operator Color3 (FlexColor color)
        {
            return new Color3(color.R, color.G, color.B);
        }

        public static explicit operator FlexColor (Color3 color)
        {
            return new FlexColor(color.R, color.G, color.B);
        }

        public override string ToString()
        {
            return String.Format("Color3: r={0} g={1} b={2}", R, G, B);
        }

        public static bool operator ==(Color3 u, Color3 v)
        {
            return u.R.Equals(v.R) && u.G.Equals(v.G) && u.B.Equals(v.B);
        }

        public static bool operator !=(Color3 u, Color3 v)
        {
            return !(u == v);
        }
        public override bool Equals(Object obj)
        {
            return obj is Color3 && this == (Color3)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = -839137856;
                hash = hash * -1521134295 + R.GetHashCode();
                hash = hash * -1521134295 + G.GetHashCode();
                hash = hash * -1521134295 + B.GetHashCode();
                return hash;
            }
        }
    }

    public class Color3Helper : IObjectParser
    {
        public String GetParsableText(object instance)
        {
            var color = (Color3) instance;
            return String.Format(CultureInfo.InvariantCulture, "r={0}; g={1}; b={2}", color.R, color.G, color.B);
        }

        public Object ParseObject(String data)
        {
            var parsedString = data.Replace("r=", "").Replace("g=", "").Replace("b=", "")
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            if (parsedString.Length != 3)
            {
                throw new ArgumentException(data + " is not correct Color3");
            }

            return new Color3(float.Parse(parsedString[0], CultureInfo.InvariantCulture),
                               float.Parse(parsedString[1], CultureInfo.InvariantCulture),
                               float.Parse(parsedString[2], CultureInfo.InvariantCulture));
        }

        public byte[] GetBinaryData(object instance)
        {
            var color = (Color3) instance;

            const int fsize = sizeof(float);
            byte[] data = new byte[fsize*3];

            BitConverter.GetBytes(color.R).CopyTo(data, 0);
            BitConverter.GetBytes(color.G).CopyTo(data, fsize);
            BitConverter.GetBytes(color.B).CopyTo(data, fsize*2);
            
            return data;
        }

        public object DecodeObject(Byte[] data)
        {
            const int fsize = sizeof(float);
            if (data.Length != fsize*3)
            {
                throw new ArgumentException("data.length is incorrect");
            }

            return new Color3(BitConverter.ToSingle(data, 0), BitConverter.ToSingle(data, fsize), BitConverter.ToSingle(data, fsize * 2));
        }
    }
}

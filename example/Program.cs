using System;
using System.Globalization;
using System.Linq;
using QUADATO.Harness.MathLib.Algorithms;

namespace QUADATO.Harness.MathLib.Example
{
    /// <summary>
    /// Prints the radius of a bundle of wires, with the wire radii taken from the command line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var radii = new float[args.Length];
            for (var i = 0; i < args.Length; i++)
            {
                if (!float.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out radii[i]) || !(radii[i] > 0))
                    args = new string[0];
            }
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Example.exe RADIUS [RADIUS ...] (positive wire radii)");
                return 1;
            }

            foreach (BundleDiamAlg alg in Enum.GetValues(typeof(BundleDiamAlg)))
                Console.WriteLine("{0}: {1}", alg, BundleDiameter.GetBundleRadius(alg, radii).ToString(CultureInfo.InvariantCulture));
            return 0;
        }
    }
}

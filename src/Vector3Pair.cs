using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;
using System;

namespace QUADATO.Harness.MathLib
{
    /// <summary>
    /// Struktura podává informaci o orientaci primitiva vůči ose x y z (všechny jsou mezi sebou kolmé)
    /// </summary>
    [SerializedClass("vec3pair"), Serializable]
    public struct Vector3Pair : IVector3Pair, IEquatable<IVector3Pair>
    {
        public static readonly Vector3Pair Invalid = new Vector3Pair(Vector3.Invalid, Vector3.Invalid);
        public static readonly Vector3Pair UnitXY = new Vector3Pair(Vector3.UnitX, Vector3.UnitY);
        public static readonly Vector3Pair UnitXZ = new Vector3Pair(Vector3.UnitX, Vector3.UnitZ);
        public static readonly Vector3Pair UnitYX = new Vector3Pair(Vector3.UnitY, Vector3.UnitX);
        public static readonly Vector3Pair UnitYZ = new Vector3Pair(Vector3.UnitY, Vector3.UnitZ);
        public static readonly Vector3Pair UnitYNegZ = new Vector3Pair(Vector3.UnitY, Vector3.NegativeUnitZ);
        public static readonly Vector3Pair UnitZX = new Vector3Pair(Vector3.UnitZ, Vector3.UnitX);
        public static readonly Vector3Pair UnitZY = new Vector3Pair(Vector3.UnitZ, Vector3.UnitY);
        public static readonly Vector3Pair UnitZNegY = new Vector3Pair(Vector3.UnitZ, Vector3.NegativeUnitY);
        public static readonly Vector3Pair UnitNegYZ = new Vector3Pair(Vector3.NegativeUnitY, Vector3.UnitZ);
        public static readonly Vector3Pair UnitNegYNegZ = new Vector3Pair(Vector3.NegativeUnitY, Vector3.NegativeUnitZ);
        public static readonly Vector3Pair Zero = new Vector3Pair(Vector3.Zero, Vector3.Zero);

        /// <summary>
        /// Horizontální orientace primitiva (osa NX v konstruktoru nikdy neposunuty, pouze se s ním otáčí)
        /// </summary>
        [Serialized("v3pD")]
        public Vector3 Direction;

        /// <summary>
        /// Vertikální orientace primitiva, vůči horizontální je vždy kolmá (osa P2)
        /// </summary>
        [Serialized("v3pN")]
        public Vector3 Normal;

        /// <summary>
        /// </summary>
        /// <param name="direction">horizontální orientace primitiva na poznatek lze i v z-rovině</param>
        /// <param name="normal">vertikální orientace primitiva, vůči horizontální je vždy kolmá</param>
        public Vector3Pair(Vector3 direction, Vector3 normal)
        {
            Direction = direction;
            Normal = normal;
        }

        /// <summary>
        /// vrací validitu dat v rámci Vector3Pair
        /// </summary>
        /// <returns>true, pokud Direction a Normal jsou nenulovové vektory a jsou na sebe kolmé</returns>
        public bool IsValid()
        {
            return Direction.IsValid() && Normal.IsValid()
                && Math3D.VectorsPerpendicular(Direction, Normal);
        }
        /// <summary>
        /// vrací true pokud obě složky (Direction a Normal) jsou normalizované
        /// </summary>
        /// <returns>`true` pokud obě složky (Direction a Normal) jsou normalizované</returns>
        public bool IsNormalized()
        {
            return Direction.LengthSquared.EqualsWithEps(1.0f) && Normal.LengthSquared.EqualsWithEps(1.0f);
        }

        /// <summary>
        /// Normalizuje Direction a Normal pokud je nunutné (tzn. pokud separátně nemají jednoelementovou délku)
        /// </summary>
        public void Normalize()
        {
            if (IsNormalized())
                return;
            Direction.Normalize();
            Normal.Normalize();
        }

        /// <summary>
        /// Vrací kolmeli vektor k Direction a Normal
        /// </summary>
        /// <returns>Vrací kolmeli vektor k Direction a Normal</returns>
        public Vector3 GetPerpendicularVector()
        {
            return Direction.CrossProduct(Normal).ToNormalized();
        }

        /// <summary>
        /// Vrací novou instanci Vector3Pair se stejným Direction a Normal s otočeným (inverted) Normal vektorem (ortogonálním k Direction vektoru)
        /// </summary>
        /// <returns></returns>
        public Vector3Pair GetInvertedNormal()
        {
            return new Vector3Pair(Direction, -Normal);
        }

        /// <summary>
        /// Mezipolohy vektorů Direction a Normal
        /// </summary>
        /// <param name="start">Začáteční Vector3Pair</param>
        /// <param name="end">Koncová Vector3Pair</param>
        /// <param name="t">t = &lt; 0.0f : 1.0f &gt;</param>
        /// <returns></returns>
        public static Vector3Pair Interpolate(Vector3Pair start, Vector3Pair end, float t)
        {
            var result = new Vector3Pair(
                Vector3.Slerp(t, start.Direction, end.Direction).ToNormalized(),
                Vector3.Slerp(t, start.Normal, end.Normal).ToNormalized());
            result.Normal = Math3D.ProjectVectorToPlane(result.Normal, result.Direction).ToNormalized();

            return result;
        }

        /// <summary>
        /// Vrací sebe sama, instance třídy Vector3Pair je sama sobě "Orientation"
        /// </summary>
        public Vector3Pair Orientation => this;

        /// <summary>
        /// Aplikace transformační matice na oba vektory (Direction a Normal), tedy novou orientaci
        /// </summary>
        /// <param name="matrix">transformační matice</param>
        /// <param name="vectorPair">vektory Direction a Normal</param>
        /// <returns>transformovaný pár vektorů</returns>
        public static Vector3Pair operator *(Matrix4 matrix, Vector3Pair vectorPair)
        {
            matrix.Translation = Vector3.Zero;
            return new Vector3Pair(matrix * vectorPair.Direction, matrix * vectorPair.Normal);
        }

        /// <summary>
        /// Vynásobení obou vektorů koeficientem
        /// </summary>
        /// <param name="vectorPair">Dvojice vektorů</param>
        /// <param name="coef">Koeficient</param>
        /// <returns>Vektorpair vynásobený koeficientem</returns>
        public static Vector3Pair operator *(Vector3Pair vectorPair, float coef)
        {
            return coef * vectorPair;
        }

        /// <summary>
        /// Vynásobení obou vektorů koeficientem
        /// </summary>
        /// <param name="coef">Koeficient</param>
        /// <param name="vectorPair">Dvojice vektorů</param>
        /// <returns>Vektorpair vynásobený koeficientem</returns>
        public static Vector3Pair operator *(float coef, Vector3Pair vectorPair)
        {
            return new Vector3Pair(
                coef * vectorPair.Direction,
                coef * vectorPair.Normal);
        }

        public static Vector3Pair operator +(Vector3Pair a, Vector3Pair b)
        {
            var result = new Vector3Pair(a.Direction + b.Direction, a.Normal + b.Normal);
            result.Normalize();
            return result;
        }

        /// <summary>
        /// Převede data na string
        /// </summary>
        /// <returns>string s daty</returns>
        public override string ToString()
        {
            return "D: " + Direction + " N:" + Normal + (IsNormalized() ? " Normalized" : "") + (IsValid() ? "" : " INVALID");
        }

        public bool Equals(IVector3Pair other)
        {
			if (other == null)
                return false;

			return Direction.EqualsWithEps(other.Orientation.Direction) && Normal.EqualsWithEps(other.Orientation.Normal);
		}
    }
}

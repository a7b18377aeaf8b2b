/*
 * Supplies three value types used for geometry: a quaternion for 3D rotations, a ray made of a
 * point and a direction, and a 2D vector. The quaternion combines rotations and turns vectors
 * through its multiplication operators. It converts to and from Matrix4, angle and axis, and yaw,
 * pitch and roll, and it interpolates with Slerp, Slerp2, Lerp and Squad. The ray normalizes its
 * direction when it is built, computes the closest-approach segment to another ray with Cramer's
 * rule on Matrix3 determinants, and parses the same text that its ToString writes. The 2D vector
 * provides arithmetic, rotation, tolerance-based equality and an 8-byte binary form through BinSer
 * and BinDeser. NaN-filled Invalid instances are the error value throughout, and each type's
 * IsValid checks for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Utils;
using QUADATO.Harness.MathLib.Extensions;

using QUADATO.Harness.MathLib.Attributes;
using QUADATO.Harness.Common.Persistence.Serialization;

namespace QUADATO.Harness.MathLib
{
	/// <summary>
	/// Quaternion (x, y, z, w)
	/// </summary>
	public struct Quaternion
	{
		/// <summary>
		/// Gets a quaternion which represents an identity transformation (0,0,0,1).
		/// </summary>
		public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);
		/// <summary>
		/// Gets a quaternion which represents no rotation (0,0,0,0).
		/// </summary>
		public static readonly Quaternion Zero = new Quaternion(0, 0, 0, 0);
		/// <summary>
		/// Basis quaternions with a single component set to 1; UnitW has the same components as
		/// Identity.
		/// </summary>
		public static readonly Quaternion UnitX = new Quaternion(1, 0, 0, 0);
		public static readonly Quaternion UnitY = new Quaternion(0, 1, 0, 0);
		public static readonly Quaternion UnitZ = new Quaternion(0, 0, 1, 0);
		public static readonly Quaternion UnitW = new Quaternion(0, 0, 0, 1);
		/// <summary>
		/// The error value that Inverse and ToAngleAxis fall back to, and the starting value in Exp;
		/// because NaN never compares equal, Invalid == Invalid is false.
		/// </summary>
		public static readonly Quaternion Invalid = new Quaternion(float.NaN, float.NaN, float.NaN, float.NaN);

		/// <summary>
		/// The components are public mutable fields with no invariant, so unit length holds only
		/// after Normalize or ToNormalized has been called.
		/// </summary>
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>
		/// Named wrapper that delegates to the quaternion product operator, so both forms give the
		/// same result.
		/// </summary>
		public static Quaternion Multiply(Quaternion left, Quaternion right)

		{

			return left * right;

		}



		/// <summary>
		/// Hamilton product: the result rotates by right first and then by left, so the order
		/// matters. For example, with left = (0,0,0,1) the terms give x = right.x, y = right.y, z =
		/// right.z and w = right.w, so the product returns right unchanged.
		/// </summary>
		public static Quaternion operator *(Quaternion left, Quaternion right)

		{

			return new Quaternion

			{

				x = left.w * right.x + left.x * right.w + left.y * right.z - left.z * right.y,

				y = left.w * right.y + left.y * right.w + left.z * right.x - left.x * right.z,

				z = left.w * right.z + left.z * right.w + left.x * right.y - left.y * right.x,

				w = left.w * right.w - left.x * right.x - left.y * right.y - left.z * right.z

			};

		}



		/// <summary>
		/// Named wrapper that delegates to the quaternion-by-vector operator.
		/// </summary>
		public static Vector3 Multiply(Quaternion quat, Vector3 vector)

		{

			return quat * vector;

		}

		/// <summary>
		/// Rotates a vector by computing v + 2w(q×v) + 2q×(q×v), where q is the vector part. This
		/// gives a correct rotation only for a unit quaternion; a longer quaternion also scales and
		/// distorts the result.
		/// </summary>
		public static Vector3 operator *(Quaternion quat, Vector3 vector)

		{

			Vector3 t1;
			Vector3 t2;

			#region t1 = vector * quat.v
			// The vector part (x, y, z) is used in both cross products below.
			Vector3 v1 = new Vector3(quat.x, quat.y, quat.z);

			t1 = v1.CrossProduct(vector);

			#endregion

			#region t2 = t1 x quat.v
			// This second cross product reuses t1, so t1 must be computed before it is scaled by
			// 2w.
			t2 = v1.CrossProduct(t1);

			#endregion

			// Scaling happens after both cross products. For Identity, w = 1 and the vector part
			// is zero, so t1 and t2 are zero vectors and the input comes back unchanged.
			t1 *= (2f * quat.w);
			t2 *= 2f;

			// Example: a 90° turn about Z is (0, 0, 0.7071, 0.7071). Applied to (1,0,0), it gives
			// t1 = (0,0.7071,0), which becomes (0,1,0) after scaling, and t2 = (-0.5,0,0), which
			// becomes (-1,0,0). The sum is (0,1,0).
			return (vector + t1 + t2);

		}



		/// <summary>
		/// Named wrapper for scalar-times-quaternion.
		/// </summary>
		public static Quaternion Multiply(float scalar, Quaternion right)

		{

			return scalar * right;

		}

		/// <summary>
		/// Scalar mult of quaternion. Not vector product
		/// </summary>
		/// <param name="scalar"></param>
		/// <param name="right"></param>
		/// <returns></returns>
		public static Quaternion operator *(float scalar, Quaternion right)

		{

			// Scales all four components, including w. This is plain component scaling and is not
			// a rotation.
			return new Quaternion(scalar * right.x, scalar * right.y, scalar * right.z, scalar * right.w);

		}

		/// <summary>
		/// Scalar mult of quaternion
		/// </summary>
		/// <param name="left"></param>
		/// <param name="scalar"></param>
		/// <returns></returns>
		public static Quaternion Multiply(Quaternion left, float scalar)

		{

			return left * scalar;

		}

		public static Quaternion operator *(Quaternion left, float scalar)

		{

			// Same component scaling as the scalar-first form, so multiplication by a scalar
			// commutes.
			return new Quaternion(scalar * left.x, scalar * left.y, scalar * left.z, scalar * left.w);

		}



		public static Quaternion operator /(Quaternion left, float scalar)

		{

			// Division is multiplication by the reciprocal, so dividing by zero produces infinite
			// or NaN components and throws no exception.
			return left * (1.0f / scalar);

		}



		public static Quaternion operator /(float scalar, Quaternion right)

		{

			// Scalar times the inverse of right, so 2 / q gives 2 * q⁻¹.
			return scalar * right.Inverse();

		}



		public static Quaternion Add(Quaternion left, Quaternion right)

		{

			return left + right;

		}



		/// <summary>
		/// Component-wise sum, used by Lerp and by the weighted sums in the Slerp methods.
		/// </summary>
		public static Quaternion operator +(Quaternion left, Quaternion right)

		{

			return new Quaternion(left.x + right.x, left.y + right.y, left.z + right.z, left.w + right.w);

		}



		public static Quaternion operator - (Quaternion right)

		{

			// Negates all four components. q and -q describe the same 3D rotation, which is why
			// the Slerp methods may negate one input to take the shorter arc.
			return new Quaternion(-right.x, -right.y, -right.z, -right.w);

		}



		public static Quaternion operator -(Quaternion left, Quaternion right)

		{

			// Subtraction is defined as addition of the negation.
			return left + -right;

		}



		public static bool operator ==(Quaternion left, Quaternion right)

		{

			// Exact float comparison with no tolerance, so values that differ only by rounding are
			// unequal, and any quaternion containing NaN is unequal to everything, itself
			// included.
			return ((left.w == right.w) && (((left.x == right.x) && (left.y == right.y)) && (left.z == right.z)));

		}



		public static bool operator !=(Quaternion left, Quaternion right)

		{

			return !(left == right);

		}

		/// <summary>
		/// Gets the rotational angle of the quaternion.
		/// </summary>
		public float Angle
		{
			get
			{
				float angle;
				Vector3 axis;

				// Runs the full angle-and-axis conversion and keeps only the angle, so invalid
				// input yields NaN.
				ToAngleAxis(out angle, out axis);

				return angle;
			}
		}

		/// <summary>
		/// Gets the axis rotation of the quaternion.
		/// </summary>
		public Vector3 Axis
		{
			get
			{
				float angle;
				Vector3 axis;

				// Runs the full conversion and keeps only the axis; a rotation with no vector part
				// yields (0,0,1).
				ToAngleAxis(out angle, out axis);

				return axis;
			}
		}

		/// <summary>
		/// Gets the length of this quaternion.
		/// </summary>
		/// <returns>sqrt(x2 + y2 + z2 + w2)</returns>
		public float Magnitude
		{
			get
			{
				// Square root of the four-component sum of squares; for a unit quaternion this is
				// 1.
				return MathUtils.Sqrt(this.GetMagnitudeSquared());
			}
		}

		/// <summary>
		/// Gets a Vector3 with 3 radian angles representing the rotation of the Quaternion.
		/// </summary>
		public Vector3 Rotation
		{
			get
			{
				// Reads the rotation by converting to a Matrix4 and taking that matrix's Rotation,
				// so the angle convention is the one Matrix4 uses.
				return Matrix4.FromQuaternion(this).Rotation;
			}
			set
			{
				// The setter replaces all four components with a quaternion built from a rotation
				// matrix, so any non-unit length the old value had is lost.
				this = Quaternion.FromMatrix(
					Matrix4.FromRotation(value));
			}
		}

		/// <summary>
		/// Returns a value that states whether this instance is valid.
		/// </summary>
		/// <returns>True if this instance is valid, false if it is not.</returns>
		public bool IsValid()
		{
			// Only NaN counts as invalid here; infinite components still pass.
			return !this.IsNaN();
		}

		/// <summary>
		/// Returns a value that states whether this instance is NaN.
		/// </summary>
		/// <returns>True if this instance is NaN, false if it is not.</returns>
		public bool IsNaN()
		{
			// A single NaN component is enough for the quaternion to count as NaN.
			return float.IsNaN(x) || float.IsNaN(y) || float.IsNaN(z) || float.IsNaN(w);
		}

		/// <summary>
		/// Gets the sum of squares of the components of this vector. If this quaternion is unit length, this will return 1.
		/// </summary>
		/// <returns></returns>
		public float GetMagnitudeSquared()
		{
			return x * x + y * y + z * z + w * w;
		}

		/// <summary>
		/// Returns the Dot Product of this quaternion and another.
		/// </summary>
		/// <param name="quat">Quaternion to compute the dot product with.</param>
		/// <returns>Dot product</returns>
		public float Dot(Quaternion quat)
		{
			return x * quat.x + y * quat.y + z * quat.z + w * quat.w;
		}

		/// <summary>
		/// Normalizes this instance so the length of this quaternion is 1.0f.
		/// </summary>
		public void Normalize()
		{
			float magnitudeSquared = GetMagnitudeSquared();

			// Returns early when the squared length is already within tolerance of 1, so a
			// quaternion that is nearly unit is left exactly as it is.
			if (RealExtension.EqualsWithEps(magnitudeSquared, 1))
				return;

			// Example: (0,0,0,2) has squared length 4, so scale = 0.5 and the result is (0,0,0,1).
			float scale = 1.0f / (MathUtils.Sqrt(magnitudeSquared));

			this.x *= scale;
			this.y *= scale;
			this.z *= scale;
			this.w *= scale;
		}

		/// <summary>
		/// Returns a quaternion with the same direction but length of 1.0f.
		/// </summary>
		/// <returns></returns>
		public Quaternion ToNormalized()
		{
			// Works on a copy of this struct, so the instance it is called on is not changed.
			Quaternion quat = this;
			quat.Normalize();
			return quat;
		}

		/// <summary>
		/// Returns the inverted quaternion. Warning: the quaternion is not normalized.
		/// </summary>
		/// <returns>Inverted quaternion.</returns>
		public Quaternion Inverse()
		{
			float magnitudeSquared = GetMagnitudeSquared();

			// A zero quaternion has no inverse, so that case returns Invalid.
			if (magnitudeSquared > 0.0)
			{
				float invMagnitudeSquared = 1.0f / magnitudeSquared;
				// Divides the conjugate by the squared length, so this also works for quaternions
				// that are not unit length. Example: (0,0,0,2) has squared length 4 and inverts to
				// (0,0,0,0.5), whose product with the original is Identity.
				return new Quaternion(-x * invMagnitudeSquared, -y * invMagnitudeSquared, -z * invMagnitudeSquared, w * invMagnitudeSquared);
			}
			else
			{
				// return an invalid result to flag the error
				return Invalid;
			}
		}

		/// <summary>
		/// Logarythm of quaternion
		/// </summary>
		/// <returns></returns>
		public Quaternion Log()
		{
			// The logarithm of a unit quaternion has no scalar part. At |w| ≥ 1 the angle is 0 and
			// the vector part is kept as it is, the limit that the small-angle branch below uses.
			Quaternion quat = new Quaternion(x, y, z, 0);

			// ACos is defined only for |w| ≤ 1.
			if (MathUtils.Abs(w) < 1.0)
			{
				float angle = MathUtils.ACos(w);
				float sin = MathUtils.Sin(angle);

				// When sin(angle) is nearly zero, the ratio angle/sin is close to 1, so the vector
				// part is copied instead of being divided by a tiny number.
				if (MathUtils.Abs(sin) >= 0.00001)
				{
					float coeff = angle / sin;
					quat.x = coeff * x;
					quat.y = coeff * y;
					quat.z = coeff * z;

				}
				else
				{
					// Uses the limit angle/sin → 1 for small angles.
					quat.x = x;
					quat.y = y;
					quat.z = z;

				}

			}

			return quat;
		}

		/// <summary>
		/// Exponent of quaternion
		/// </summary>
		/// <returns></returns>
		public Quaternion Exp()
		{
			// The length of the vector part is taken as the rotation angle.
			float fAngle = MathUtils.Sqrt(x * x + y * y + z * z);
			float fSin = MathUtils.Sin(fAngle);

			// Starts from Invalid, but all four components are overwritten below, so Exp always
			// returns finite values for finite input.
			Quaternion quat = Invalid;
			quat.w = MathUtils.Cos(fAngle);

			// Guards the sin/angle ratio. With a zero vector part, fAngle is 0 and the else branch
			// copies the zeros, giving (0,0,0,1).
			if (MathUtils.Abs(fSin) >= 0.00001)
			{
				float coeff = fSin / fAngle;
				quat.x = coeff * x;
				quat.y = coeff * y;
				quat.z = coeff * z;

			}
			else
			{
				// For a tiny angle, sin(angle)/angle is about 1, so the vector part is kept as it
				// is.
				quat.x = x;
				quat.y = y;
				quat.z = z;

			}

			return quat;
		}

		/// <summary>
		/// Converts the Quaternion to an angle and an axis.
		/// </summary>
		/// <param name="angle">Resulting angle.</param>
		/// <param name="axis">Resulting axis.</param>
		public void ToAngleAxis(out float angle, out Vector3 axis)
		{
			// Invalid input gives a NaN angle and Vector3.Invalid instead of throwing.
			if (!IsValid())
			{
				angle = float.NaN;
				axis = Vector3.Invalid;
				return;
			}

			float length = MathUtils.Sqrt(x * x + y * y + z * z);

			// A zero vector part has no defined axis, so the else branch returns a fixed result.
			if (length > 0.0f)
			{
				// Assumes a unit quaternion, so that w is the cosine of half the angle. Example:
				// (0, 0, 0.7071, 0.7071) gives angle 2·acos(0.7071) = π/2 and axis (0,0,1).
				angle = 2.0F * MathUtils.ACos(w);
				axis.x = x / length;
				axis.y = y / length;
				axis.z = z / length;
			}
			else
			{
				// With no rotation, the angle is 0 and the Z axis is returned as the default.
				angle = 0.0F;
				axis.x = 0.0F;
				axis.y = 0.0F;
				axis.z = 1.0F;
			}
		}

		/// <summary>
		/// Gets a 4x4 homogenous matrix representing the Rotation described by this Quaternion.
		/// </summary>
		/// <returns>A matrix.</returns>
		public Matrix4 ToMatrix()
		{
			// Starts from the identity matrix, so only the upper-left 3×3 block is filled in and
			// the rest keeps its identity values.
			Matrix4 matrix = Matrix4.Identity;

			// Doubled components and their pairwise products are computed once and shared by all
			// nine matrix entries. These are the standard terms for a unit quaternion; a non-unit
			// input gives a matrix that is not orthonormal.
			float fTx = 2.0f * this.x;
			float fTy = 2.0f * this.y;
			float fTz = 2.0f * this.z;
			float fTwx = fTx * this.w;
			float fTwy = fTy * this.w;
			float fTwz = fTz * this.w;
			float fTxx = fTx * this.x;
			float fTxy = fTy * this.x;
			float fTxz = fTz * this.x;
			float fTyy = fTy * this.y;
			float fTyz = fTz * this.y;
			float fTzz = fTz * this.z;

			// For Identity, every product is zero, so the diagonal is 1 and the off-diagonal
			// entries are 0.
			matrix.m00 = 1.0f - (fTyy + fTzz);
			matrix.m01 = fTxy - fTwz;
			matrix.m02 = fTxz + fTwy;
			matrix.m10 = fTxy + fTwz;
			matrix.m11 = 1.0f - (fTxx + fTzz);
			matrix.m12 = fTyz - fTwx;
			matrix.m20 = fTxz - fTwy;
			matrix.m21 = fTyz + fTwx;
			matrix.m22 = 1.0f - (fTxx + fTyy);

			return matrix;
		}

		/// <summary>
		/// Creates a quaternion from a rotation matrix.
		/// </summary>
		/// <param name="matrix">orientation matrix.</param>
		/// <returns>A quaternion rotated by matrix.</returns>
		public static unsafe Quaternion FromMatrix(Matrix4 matrix)
		{
			Quaternion result = new Quaternion();

			float sqrt;
			// The trace of the rotation block equals 4w² − 1 for a unit quaternion; when it is
			// positive, w is large enough to divide by safely.
			float sum = matrix.m00 + matrix.m11 + matrix.m22;

			// Example: the identity matrix has trace 3, so sqrt = 2, w = 1, and the differences of
			// the symmetric entries give x = y = z = 0.
			if (sum > 0.0)
			{
				sqrt = (MathUtils.Sqrt(sum + 1.0f));
				result.w = 0.5f * sqrt;
				sqrt = 0.5f / sqrt;
				result.x = (matrix.m21 - matrix.m12) * sqrt;
				result.y = (matrix.m02 - matrix.m20) * sqrt;
				result.z = (matrix.m10 - matrix.m01) * sqrt;

			}
			else
			{
				// Find the largest diagonal element and jump to the appropriate case
				int i = 0;
				// When the trace is not positive, the formula is built on the largest diagonal
				// entry, so the square root taken below is at least 1 and the divisor stays away
				// from zero.
				if (matrix.m11 > matrix.m00) i = 1;
				if (matrix.m22 > matrix[i, i]) i = 2;

				// Cycles the index through 0, 1, 2, so j and k are the other two axes in cyclic
				// order after i.
				int[] next = { 1, 2, 0 };

				int j = next[i];
				int k = next[j];

				sqrt = (MathUtils.Sqrt(matrix[i, i] - matrix[j, j] - matrix[k, k] + 1.0f));
				// Writes x, y and z through a pointer that treats the three fields as a float
				// array, which depends on them being declared next to each other in this order.
				float* fquat = &result.x;
				fquat[i] = 0.5f * sqrt;
				sqrt = 0.5f / sqrt;
				// Example: a 180° turn about X has diagonal (1,-1,-1) and trace -1. That gives i =
				// 0, j = 1 and k = 2, sqrt(1+1+1+1) = 2, x = 1, and w = (m21 − m12)·0.25 = 0.
				result.w = (matrix[k, j] - matrix[j, k]) * sqrt;
				fquat[j] = (matrix[j, i] + matrix[i, j]) * sqrt;
				fquat[k] = (matrix[k, i] + matrix[i, k]) * sqrt;

			}

			return result;
		}

		/// <summary>
		/// Spherical linear interpolation between two quaternions.
		/// </summary>
		/// <param name="time">Controls how much of quatA and quatB are merged. 
		/// A value of 0.0 will just give quatA and value of 1.0 gives quatB.</param>
		/// <param name="quatA">Quaternion A.</param>
		/// <param name="quatB">Quaternion B.</param>
		/// <returns>Spherically merged quaternion.</returns>
		public static Quaternion Slerp(float time, Quaternion quatA, Quaternion quatB)
		{
			return Slerp(time, quatA, quatB, false);
		}

		/// <summary>
		/// Spherical linear interpolation between two quaternions.
		/// </summary>
		/// <param name="time">Controls how much of quatA and quatB are merged. 
		/// A value of 0.0 will just give quatA and value of 1.0 gives quatB.</param>
		/// <param name="quatA">Quaternion A.</param>
		/// <param name="quatB">Quaternion B.</param>
		/// <param name="useShortestPath">Use shortest path, e.g. from 350 deg to 10 deg.</param>
		/// <returns>Spherically merged quaternion.</returns>
		public static Quaternion Slerp(float time, Quaternion quatA, Quaternion quatB, bool useShortestPath)
		{

			// The dot product of two unit quaternions is the cosine of the 4D angle between them.
			float fCos = quatA.Dot(quatB);

			// With a negative dot product, the quaternions lie more than 90° apart in 4D. Negating
			// quatB describes the same rotation and takes the shorter arc. Without the flag, the
			// longer path is kept.
			if ((fCos < 0.0f) & useShortestPath)
			{
				fCos = -fCos;
				quatB = -quatB;

			}

			// calculate angle between them.
			float alpha = MathUtils.ACos(fCos);

			// if |alpha| < 1.0e-05f, the quaternions are very close

			if (MathUtils.Abs(alpha) < Constants.EPSILON)
			{
				// merely return the first quaternion of the two,
				// as they're more or less the same rotation
				return quatA;
			}
			else
			{
				// spherically interpolate between the two quaternions
				// Q is a quaternion on a 4D sphere. The interpolation occurs
				// on the geodesic between the two 4D points of the quaternions.
				float sinAlpha = MathUtils.Sin(alpha);
				// With time 0, the coefficients are sin(alpha)/sin(alpha) = 1 and 0, so the result
				// is quatA; with time 1, they are 0 and 1, so the result is quatB.
				float invSinAlpha = 1.0f / sinAlpha;
				float fCoeff1 = MathUtils.Sin((1.0f - time) * alpha) * invSinAlpha;
				float fCoeff2 = MathUtils.Sin(time * alpha) * invSinAlpha;
				// The weighted sum keeps unit length only if both inputs are unit quaternions; the
				// result is not renormalized.
				return (fCoeff1 * quatA) + (fCoeff2 * quatB);

			}
		}

		//slerp that does not worry about neighborhoods
		public static Quaternion Slerp2(float t, Quaternion q1, Quaternion q2)
		{
			// Clamps time to the endpoints, so values outside [0,1] return an input unchanged
			// rather than extrapolating.
			if (t <= 0)
				return q1;
			if (t >= 1)
				return q2;

			// Works on a copy, so the caller's q2 is never negated.
			Quaternion q3 = q2;

			float dot = q1.Dot(q3);
			if (dot < 0)
			{
				//negate q3 to take shorter 3D arc
				q3 = -q3;
				dot = -dot;
			}
			// With the dot product near 1, sin(angle) is close to 0; normalized linear
			// interpolation avoids dividing by it.
			if (dot.EqualsWithEps(1))
			{
				//quaternions are very close, avoid very small sin() values
				return Lerp(q1, q3, t).ToNormalized();
			}

			float angle = MathUtils.ACos(dot);
			// Standard slerp weights divided by sin(angle). Example: with t = 0.5 and angle = π/2,
			// each weight is sin(π/4)/1 ≈ 0.7071.
			return (MathUtils.Sin((1 - t) * angle) * q1 + MathUtils.Sin(t * angle) * q3) / MathUtils.Sin(angle);
		}

		public static Quaternion Lerp(Quaternion q1, Quaternion q2, float t)
		{
			if (t <= 0)
				return q1;
			if (t >= 1)
				return q2;

			// Plain component interpolation with t clamped to [0,1]. The result is generally not
			// unit length; Slerp2 normalizes it afterwards.
			return q1 + t * (q2 - q1);
		}

		/// <summary>
		/// Spherical cubic interpolation between two quaternions.
		/// Use this function with linear interpolation for smooth spline curves.
		/// </summary>
		/// <param name="t">Controls how much of quatA and quatB are merged. 
		/// A value of 0.0 will just give quatA and value of 1.0 gives quatB.</param>
		/// <param name="p">Quaternion p.</param>
		/// <param name="a">Quaternion a.</param>
		/// <param name="b">Quaternion b.</param>
		/// <param name="q">Quaternion q.</param>
		/// <returns>Spherically merged quaternion.</returns>
		public static Quaternion Squad(float t, Quaternion p, Quaternion a, Quaternion b, Quaternion q)
		{
			return Squad(t, p, a, b, q, false);
		}

		/// <summary>
		/// Spherical cubic interpolation between two quaternions.
		/// Use this function with linear interpolation for smooth spline curves.
		/// </summary>
		/// <param name="t">Controls how much of quatA and quatB are merged. 
		/// A value of 0.0 will just give quatA and value of 1.0 gives quatB.</param>
		/// <param name="p">Quaternion p.</param>
		/// <param name="a">Quaternion a.</param>
		/// <param name="b">Quaternion b.</param>
		/// <param name="q">Quaternion q.</param>
		/// <param name="useShortestPath">Use shortest path, e.g. from 350 deg to 10 deg.</param>
		/// <returns>Spherically merged quaternion.</returns>
		public static Quaternion Squad(float t, Quaternion p, Quaternion a, Quaternion b, Quaternion q, bool useShortestPath)
		{
			// Spherical cubic spline interpolation between four quaternion points.
			float time = 2.0f * t * (1f - t);

			// The outer pair p and q is interpolated with the caller's shortest-path choice.
			Quaternion quat0 = Quaternion.Slerp(t, p, q, useShortestPath);
			// The inner pair a and b always uses Slerp without the shortest-path flip.
			Quaternion quat1 = Quaternion.Slerp(t, a, b);

			// spherically interpolate between the two spherically interpolated quaternions
			// Q is a quaternion on a 4D sphere. The interpolation occurs
			// on the geodesic between the two 4D points of the quaternions.
			return Slerp(time, quat0, quat1);
		}

		/// <summary>
		/// Matrix-to-quaternion conversion with an out parameter, using explicit branches in place
		/// of the indexed loop in FromMatrix. The matrix is passed by ref to avoid a copy and is
		/// not modified.
		/// </summary>
		public static void RotationMatrix(ref Matrix4 matrix, out Quaternion result)
		{
			float sqrt, half;
			float scale = matrix.m00 + matrix.m11 + matrix.m22;

			// A positive trace uses the w-first formula, the same as in FromMatrix.
			if (scale > 0.0f)
			{
				sqrt = MathUtils.Sqrt(scale + 1.0f);
				result.w = sqrt * 0.5f;
				sqrt = 0.5f / sqrt;

				result.x = (matrix.m21 - matrix.m12) * sqrt;
				result.y = (matrix.m02 - matrix.m20) * sqrt;
				result.z = (matrix.m10 - matrix.m01) * sqrt;

			}
			else if (matrix.m00 >= matrix.m11 && matrix.m00 >= matrix.m22)
			{
				// m00 is the largest diagonal entry, so x is computed first from a square root of
				// at least 1.
				sqrt = MathUtils.Sqrt(1.0f + matrix.m00 - matrix.m11 - matrix.m22);
				half = 0.5f / sqrt;

				result.x = 0.5f * sqrt;
				result.y = (matrix.m10 + matrix.m01) * half;
				result.z = (matrix.m20 + matrix.m02) * half;
				result.w = (matrix.m21 - matrix.m12) * half;

			}
			else if (matrix.m11 > matrix.m22)
			{
				// m11 is the largest, so y comes from the square root and the other components
				// from sums and differences with m11's row and column.
				sqrt = MathUtils.Sqrt(1.0f + matrix.m11 - matrix.m00 - matrix.m22);
				half = 0.5f / sqrt;

				result.x = (matrix.m01 + matrix.m10) * half;
				result.y = 0.5f * sqrt;
				result.z = (matrix.m12 + matrix.m21) * half;
				result.w = (matrix.m02 - matrix.m20) * half;

			}
			else
			{
				// m22 is the largest, so z comes from the square root.
				sqrt = MathUtils.Sqrt(1.0f + matrix.m22 - matrix.m00 - matrix.m11);
				half = 0.5f / sqrt;

				result.x = (matrix.m02 + matrix.m20) * half;
				result.y = (matrix.m12 + matrix.m21) * half;
				result.z = 0.5f * sqrt;
				result.w = (matrix.m10 - matrix.m01) * half;
			}
		}

		/// <summary>
		/// Returns a quaternion from yaw pitch roll.
		/// </summary>
		/// <param name="yaw">The angle of rotation in radians about the Y axis</param>
		/// <param name="pitch">The angle of rotation in radians about the X axis</param>
		/// <param name="roll">The angle of rotation in radians about the Z axis</param>
		/// <returns>A quaternion corresponding to yaw, pitch and roll</returns>
		public static Quaternion RotationYawPitchRoll(float yaw, float pitch, float roll)
		{
			Quaternion quaternion;
			// Each angle is halved because a quaternion encodes half the rotation angle. Sine and
			// cosine are computed in double and then narrowed to float.
			float halfRoll = roll * 0.5f;
			float halfPitch = pitch * 0.5f;
			float halfYaw = yaw * 0.5f;
			float sinRoll = (float)System.Math.Sin(halfRoll);
			float cosRoll = (float)System.Math.Cos(halfRoll);
			float sinPitch = (float)System.Math.Sin(halfPitch);
			float cosPitch = (float)System.Math.Cos(halfPitch);
			float sinYaw = (float)System.Math.Sin(halfYaw);
			float cosYaw = (float)System.Math.Cos(halfYaw);
			// Combines yaw about Y, pitch about X and roll about Z. With all three angles zero,
			// every sine is 0 and every cosine is 1, which gives (0,0,0,1).
			quaternion.x = ((cosYaw * sinPitch) * cosRoll) + ((sinYaw * cosPitch) * sinRoll);
			quaternion.y = ((sinYaw * cosPitch) * cosRoll) - ((cosYaw * sinPitch) * sinRoll);
			quaternion.z = ((cosYaw * cosPitch) * sinRoll) - ((sinYaw * sinPitch) * cosRoll);
			quaternion.w = ((cosYaw * cosPitch) * cosRoll) + ((sinYaw * sinPitch) * sinRoll);
			return quaternion;
		}

		public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
		{
			// The axis is not normalized here, so a non-unit axis yields a non-unit quaternion.
			float halfAngle = angle * 0.5f;
			Quaternion result;
			float s = MathUtils.Sin(halfAngle);
			float c = MathUtils.Cos(halfAngle);
			// Example: axis (0,0,1) with angle π gives s = 1 and c ≈ 0, so the quaternion is about
			// (0,0,1,0).
			result.x = axis.X * s;
			result.y = axis.Y * s;
			result.z = axis.Z * s;
			result.w = c;
			return result;
		}

		public override string ToString()
		{
			// An invalid quaternion prints as the word Invalid and not as its NaN components.
			if (!this.IsValid())
				return "Invalid";

			return "x="+x+" y="+y+" z="+z+" w="+w+")";
		}

		public override int GetHashCode()
		{
			// Each component is truncated to an int before the XOR, so every component in (-1,1)
			// contributes 0. For example, any unit quaternion with no component equal to ±1 hashes
			// to 0.
			return (((int)this.x) ^ ((int)this.y) ^ ((int)this.z) ^ ((int)this.w));
		}

		public override bool Equals(object obj)
		{
			// Uses the exact == operator, so a quaternion holding NaN is not equal even to itself.
			return (obj is Quaternion) && (Quaternion)obj == this;
		}
	}

	/// <summary>
	/// A ray is stored as an origin point and a direction vector. The main constructor normalizes
	/// the direction, but the Direction setter and the copy constructor store their vector exactly
	/// as given.
	/// </summary>
	[Serializable]
	public struct Ray: ICloneable
	{
		/// <summary>
		/// _origin and _direction are the only state; both are value types, so copying a Ray copies
		/// them too.
		/// </summary>
		private Point3 _origin;
		private Vector3 _direction;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="origin">Orgin of the ray</param>
		/// <param name="direction">Direction of the ray</param>
		public Ray(Point3 origin, Vector3 direction)
		{
			_origin = origin;
			_direction = direction;
			// The stored direction is normalized, so t in GetPointOnRay and s in Intersects
			// measure distance along the ray in the origin's units.
			_direction.Normalize();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="origin">Orgin of the ray</param>
		/// <param name="directionPt">A point in the direction the ray is heading</param>
		public Ray(Point3 origin, Point3 directionPt) : this(origin, new Vector3(origin, directionPt))
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="ray">Ray instance to copy</param>
		public Ray(Ray ray)
		{
			// Copies both fields directly without normalizing again.
			_origin = ray.Origin;
			_direction = ray.Direction;
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Streaming context</param>
		private Ray(SerializationInfo info, StreamingContext context)
		{
			_origin = (Point3)info.GetValue("Origin", typeof(Vector3));
			_direction = (Vector3)info.GetValue("Direction", typeof(Vector3));
		}

		/// <summary>
		/// Origin of the ray
		/// </summary>
		public Point3 Origin
		{
			get { return _origin; }
			set { _origin = value; }
		}

		/// <summary>
		/// Direction the ray is heading
		/// </summary>
		public Vector3 Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}

		#region ICloneable Support

		/// <summary>
		/// Implements ICloneable
		/// </summary>
		/// <returns></returns>
		object ICloneable.Clone()
		{
			return new Ray(this);
		}

		/// <summary>
		/// Creates a new ray from this instance
		/// </summary>
		/// <returns>A ray</returns>
		public Ray Clone()
		{
			return new Ray(this);
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the ray into serialization information
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming context</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Origin", _origin, typeof(Point3));
			info.AddValue("Direction", _direction, typeof(Vector3));
		}

		#endregion

		#region Convert from String

		/// <summary>
		/// Parses a string into a ray
		/// </summary>
		/// <param name="s">String representation of ray</param>
		/// <returns>The parsed ray</returns>
		public static Ray Parse(string s)
		{
			// Accepts exactly the layout that ToString writes: "Ray(Origin=(…), Direction=(…))".
			// Each part is captured up to its first closing parenthesis, so a nested parenthesis
			// breaks the match.
			Regex regex = new Regex(@"Ray\(Origin=(?<origin>\([^\)]*\)), Direction=(?<direction>\([^\)]*\))\)", RegexOptions.None);
			Match match = regex.Match(s);
			if (match.Success)
			{
				// The direction is passed through the normalizing constructor, so a parsed ray
				// always has a normalized direction, whatever length the text gave.
				return new Ray(Point3.Parse(match.Result("${origin}")), Vector3.Parse(match.Result("${direction}")));
			}
			// Throws when the text does not match, including the string "Invalid" that ToString
			// writes for an invalid ray.
			throw new FormatException("Unsuccessful Match.");
		}

		/// <summary>
		/// Gets a point on the ray t into its direction
		/// </summary>
		/// <param name="t">Position on the ray</param>
		/// <returns>Point on the ray</returns>
		public Point3 GetPointOnRay(float t)
		{
			// Computes origin + t·direction. Because the direction is unit length, t is a
			// distance, and negative t gives points behind the origin.
			return new Point3(_origin.x + _direction.x * t, _origin.y + _direction.y * t, _origin.z + _direction.z * t);
		}

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// The reverted ray never throws an exception.
		/// Only if the Ray does not intersect the other Ray or if both are parallel and not the same Ray Ray.Invalid is returned.
		/// If you want to garuantee a valid point on the ray you are calling, never pass an invalid or parallel ray to this method.
		/// The out parameter constains the distance from the given ray origin to the calling ray origin.
		/// In case Ray.Invalid is returned, the distance is set to NaN.
		/// </summary>
		/// <param name="otherRay">The other ray for intersection</param>
		/// <param name="distance">Output parameter indicating the distance from the <paramref name="otherRay"/>'s origin</param>
		/// <returns>Either Ray.Invalid or one of the rays ray.Orgin and the vector of the intersection to the given ray</returns>
		public Ray Intersects(Ray otherRay, out float distance)
		{
			// The distance stays NaN on every path that returns Invalid.
			distance = float.NaN;

			// make sure we got valid rays
			if (!IsValid() || !otherRay.IsValid() || Direction.AllCloseToZero() || otherRay.Direction.AllCloseToZero())
				return Invalid;

			// check parallel rays
			Vector3 cp1 = Direction.CrossProduct(otherRay.Direction);
			// used to check of both rays are parallel and adjacent 
			Vector3 v1p1p2 = otherRay.Origin - Origin;
			// v1p1p2 runs from this origin to the other origin. Its cross product with this
			// direction is near zero only if the other origin lies on this ray's line.
			Vector3 cp2 = v1p1p2.CrossProduct(Direction);

			// check for init->2 adjacency
			if (v1p1p2.AllCloseToZero())
			{
				// When both origins coincide, the result is a zero-length ray at this origin with
				// distance 0.
				distance = 0;
				return new Ray(Origin, Vector3.Zero);
			}
			// check for 1->2 adjacency
			else if (cp1.AllCloseToZero() && cp2.AllCloseToZero())
			{
				// Parallel directions with the other origin on this line mean the rays overlap, so
				// this ray is returned with distance 0.
				distance = 0;
				return new Ray(Origin, Direction);
			}

			// Solving the two argument linear system by taking matrix determinantes
			// P1 + s*d1 = p2 + t*d2
			// P1 [x] + s*d1[x] = p2 + t*d2[x]
			// P1 [y] + s*d1[y] = p2 + t*d2[y]
			// P1 [z] + s*d1[z] = p2 + t*d2[z]
			// 3 equations 3
			Matrix3 m1 = new Matrix3(Direction, -otherRay.Direction, cp1);
			// Cramer's rule for s·d1 − t·d2 + u·n = v, where n = d1 × d2. m2 replaces the d1 entry
			// with v, so det(m2)/det(m1) gives s. A determinant is unchanged by transposition, so
			// this works whether Matrix3 treats the three vectors as rows or as columns.
			Matrix3 m2 = new Matrix3(v1p1p2, -otherRay.Direction, cp1);
			// m3 replaces the −d2 entry with v, so det(m3)/det(m1) gives t on the other ray.
			Matrix3 m3 = new Matrix3(Direction, v1p1p2, cp1);

			// The denominator equals −|d1 × d2|², so it is near zero exactly when the directions
			// are parallel.
			double denom = m1.Determinant;
			// Parallel rays that are not on the same line have no single closest pair, so Invalid
			// is returned.
			if (denom.IsCloseToZero(Constants.DoubleEpsilon))
			{
				// we could not resolve a solution to the equation, so the rays don't intersect
				return Invalid;
			}

			// Calculate s on the calling ray, describing the position where 
			// the otherRays intersects with the first ray by walking s off first ray in its direction
			// S = |u v n| / |D1 D2 N| (M2 / M1)
			// !! when presenting this formula in a latex table, use the \vmatrix environment and NOT the \left|...\right| attribute !!
			// http://www.codeproject.com/KB/vbnet/rays.aspx
			Point3 intersection = Origin + (float)(m2.Determinant / denom) * Direction;

			// compute the resulting direction vector going from the intersection point to teh other aray
			Vector3 resDir = otherRay.Origin + (float)(m3.Determinant / denom) * otherRay.Direction - intersection;
			// distance is the length of the gap between the two closest points, not a distance
			// along either ray. Example: this ray from (0,0,0) along X and the other from (2,-1,1)
			// along Y give s = 2 and t = 1, closest points (2,0,0) and (2,0,1), and distance 1.
			distance = resDir.Length;

			// returns the intersection point with the resulting direction vector
			return new Ray(intersection, resDir);
		}

		/// <summary>
		/// In contrast to <see cref="Intersects(Ray, out float)">this method</see>,
		/// this method discards calculation of the distance from the passed in
		/// other ray to the calling ray and returns the result of the questioned
		/// computation, the intersection point.
		/// Returns Ray.Invalid in case the unexceptable is met.
		/// </summary>
		public Ray Intersects(Ray otherRay)
		{
			float dummy;
			// The distance is still computed and then discarded.
			return Intersects(otherRay, out dummy);
		}

		/// <summary>
		/// Indicates whether or not this ray is a valid one.
		/// </summary>
		public bool IsValid()
		{
			// Validity depends only on the validity checks of Point3 and Vector3.
			return Origin.IsValid() && Direction.IsValid();
		}
		#endregion


		#region ValueType impementation

		/// <summary>
		/// Returns the hashcode for this instance.
		/// </summary>
		/// <returns>Hashcode of this ray</returns>
		public override int GetHashCode()
		{
			// Combines the component hashes with XOR.
			return _origin.GetHashCode() ^ _direction.GetHashCode();
		}

		/// <summary>
		/// Checks whether this instance is equal to a ray.
		/// </summary>
		/// <param name="obj">Another ray</param>
		/// <returns>True if origin and directions equal, false if not</returns>
		public override bool Equals(object obj)
		{
			if (obj is Ray)
			{
				Ray ray = (Ray)obj;
				// Equality is delegated to the == operators of Point3 and Vector3.
				return _origin == ray.Origin && _direction == ray.Direction;
			}
			return false;
		}

		/// <summary>
		/// Gets a string representation of this instance.
		/// </summary>
		/// <returns>String describing the ray.</returns>
		public override string ToString()
		{
			if (!IsValid())
				return "Invalid";

			// Writes the same layout that Parse reads.
			return $"Ray(Origin={_origin.ToVector3()}, Direction={_direction})";
		}

		static public bool operator ==(Ray a, Ray b)
		{
			// Both operators go through Equals, so they box their arguments.
			return a.Equals(b);
		}

		static public bool operator !=(Ray a, Ray b)
		{
			return !a.Equals(b);
		}
		#endregion

		/// <summary>
		/// These static rays are built with the normalizing constructor, so their directions go
		/// through Vector3.Normalize.
		/// </summary>
		public static readonly Ray Zero = new Ray(Point3.Zero, Vector3.Zero);
		public static readonly Ray UnitX = new Ray(Point3.Zero, Vector3.UnitX);
		public static readonly Ray UnitY = new Ray(Point3.Zero, Vector3.UnitY);
		public static readonly Ray UnitZ = new Ray(Point3.Zero, Vector3.UnitZ);
		/// <summary>
		/// Invalid is the value Intersects returns on failure.
		/// </summary>
		public static readonly Ray Invalid = new Ray(Point3.Invalid, Vector3.Invalid);
	}

	/// <summary>
	/// A 2D vector
	/// </summary>
	[Serializable]
	[BinSer(BinSerAttribute.VECTOR2)]
	public struct Vector2 : IOwnSerialize
	{

		/// <summary>
		/// Vector2 instance representing an invalid vector.
		/// </summary>
		public static readonly Vector2 Invalid = new Vector2(float.NaN, float.NaN);
		/// <summary>
		/// Vector2 instance representing a zeros vector.
		/// </summary>
		public static readonly Vector2 Zeros = new Vector2(0, 0);
		/// <summary>
		/// Vector2 instance representing the unit X vector.
		/// </summary>
		public static readonly Vector2 UnitX = new Vector2(1, 0);
		/// <summary>
		/// Vector2 instance representing the negative unit X vector.
		/// </summary>
		public static readonly Vector2 NegativeUnitX = new Vector2(-1, 0);
		/// <summary>
		/// Vector2 instance representing the unit Y vector.
		/// </summary>
		public static readonly Vector2 UnitY = new Vector2(0, 1);
		/// <summary>
		/// Vector2 instance representing the negative unit Y vector.
		/// </summary>
		public static readonly Vector2 NegativeUnitY = new Vector2(0, -1);
		/// <summary>
		/// Vector2 instance representing all ones.
		/// </summary>
		public static readonly Vector2 Ones = new Vector2(1, 1);

		/// <summary>
		/// Calculates the length of this vector (A)
		/// A² = X² + Y²
		/// </summary>
		public float Length
		{
			// The square root is taken in double and then narrowed to float.
			get { return (float)System.Math.Sqrt(X * X + Y * Y); }
		}

		/// <summary>
		/// Calculates the quadratic length of this vector (A²)
		/// A² = X² + Y²
		/// </summary>
		public float LengthSquared
		{
			get { return X * X + Y * Y; }
		}

		/// <summary>
		/// Only Normalize and BinDeser change these fields after construction; everything else
		/// returns a new vector.
		/// </summary>
		private float _x;
		private float _y;

		public float X
		{
			get { return _x; }
		}

		public float Y
		{
			get { return _y; }
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="source">Instance to copy from</param>
		public Vector2(Vector2 source)
		{
			_x = source.X;
			_y = source.Y;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="source">Instance to copy from</param>
		public Vector2(Vector3 source)
		{
			// Drops the Z component of the Vector3.
			_x = source.X;
			_y = source.Y;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X component of the vector</param>
		/// <param name="y">Y component of the vector</param>
		public Vector2(float x, float y)
		{
			_x = x;
			_y = y;
		}

		/// <summary>
		/// Creates the vector going from one point to another
		/// </summary>
		/// <param name="a">Start point</param>
		/// <param name="b">End point</param>
		public Vector2(Point2 a, Point2 b)
		{
			// The vector from a to b is b − a. For example, from (1,1) to (4,5) it is (3,4).
			_x = b.x - a.x;
			_y = b.y - a.y;
		}

		/// <summary>
		/// Creates the vector going from one point to another (Z is ignored)
		/// </summary>
		/// <param name="a">Start point</param>
		/// <param name="b">End point</param>
		public Vector2(Point3 a, Point3 b)
		{
			// Only the X and Y differences are used, so a difference in Z has no effect.
			_x = b.x - a.x;
			_y = b.y - a.y;
		}

		#region Other Public Members

		/// <summary>
		/// Indicates whether this vector is a valid one.
		/// </summary>
		public bool IsValid()
		{
			// Both NaN and infinite components make a vector invalid.
			return !IsNaN() && !IsInfinity();
		}

		/// <summary>
		/// Indicates whether this vector is "not a number."
		/// </summary>
		private bool IsNaN()
		{
			return float.IsNaN(X) || float.IsNaN(Y);
		}

		/// <summary>
		/// Indicates whether this vector is infinite in either the X or Y component.
		/// </summary>
		private bool IsInfinity()
		{
			return float.IsInfinity(X) || float.IsInfinity(Y);
		}

		/// <summary>
		/// Indicates whether this vector is a zero vector (all components are zero).
		/// </summary>
		public bool IsZero()
		{
			// Goes through the tolerant == operator, so for example (5e-7, 0) counts as zero.
			return this == Vector2.Zeros;
		}

		/// <summary>
		/// Indicates whether this vector is changeably close to zero vector (at least one component is zero).
		/// </summary>
		public bool IsAnyCloseToZero(float epsilon = Constants.EPSILON)
		{
			// True when either component is within epsilon of zero. For example, (0, 5) returns
			// true even though its length is 5.
			return X.EqualsWithEps(0f, epsilon) || Y.EqualsWithEps(0f, epsilon);
		}

		/// <summary>
		/// Indicates whether this vector is changeably close to zero vector (all components are zero).
		/// </summary>
		public bool AllCloseToZero(float epsilon = Constants.EPSILON)
		{
			return X.EqualsWithEps(0f, epsilon) && Y.EqualsWithEps(0f, epsilon);
		}

		/// <summary>
		/// Rotuate the Vector going counter clockwise
		/// </summary>
		/// <param name="angle">angle to be rotated, specified in radians</param>
		/// <returns>A new vector containing the rotated vector</returns>
		public Vector2 GetRotated(double angle)
		{
			float cos = (float)System.Math.Cos(angle);
			float sin = (float)System.Math.Sin(angle);
			// Standard counter-clockwise rotation matrix. Example: UnitX rotated by π/2 gives
			// (cos, sin) ≈ (0, 1).
			return new Vector2((cos * X - sin * Y), (sin * X + cos * Y));
		}

		/// <summary>
		/// Returns this vector inverted in that way that the rotation differs exactly with 180 degree from this vector.
		/// </summary>
		public Vector2 ToOpposite()
		{
			return new Vector2(-1.0f * this.X, -1.0f * this.Y);
		}


		/// <summary>
		/// Returns this vector mirrored in that way that inverts the X value and keeps the Y value.
		/// </summary>
		public Vector2 MirrorHorizontally()
		{
			return new Vector2(-1.0f * this.X, this.Y);
		}

		/// <summary>
		/// Gets the minimal (positive) angle in radians between the other vector and this vector.
		/// Range is between [0, PI]
		/// </summary>
		public float GetMinimalAngleTo(Vector2 other)
		{
			// Compares the two direction angles that AngleUtils computes for each vector.
			return AngleUtils.GetMinimalAngleDifference(AngleUtils.GetAngle(this), AngleUtils.GetAngle(other));
		}

		/// <summary>
		/// Indicates whether this vector is parallel to a vector.
		/// </summary>
		/// <param name="otherVector">Another vector</param>
		public bool IsParallelWith(Vector2 otherVector)
		{
			// The cosine of the angle between the vectors. A zero-length vector makes this 0/0 =
			// NaN, so both comparisons fail and the method returns false.
			double t = DotProduct(otherVector) / (this.Length * otherVector.Length);
			// Accepts the same direction or the opposite one. For example, (1,0) and (-2,0) give t
			// = -2/2 = -1.
			return System.Math.Abs(t - 1) < 1e-6 || System.Math.Abs(t + 1) < 1e-6;
		}

		#endregion


		#region ValueType Members

		/// <summary>
		/// Returns a string that represents this Vector2 instance.
		/// </summary>
		/// <returns>String describing the vector.</returns>
		public override string ToString()
		{
			if (!IsValid())
				return "Invalid";

			// Formats the components as "(x; y)" with a semicolon as the separator.
			return string.Format("({0}; {1})", this.X, this.Y);
		}

		/// <summary>
		/// Returns a string that represents this Vector2 instance.
		/// </summary>
		/// <param name="decimalDigits">Digits after decimal point</param>
		/// <param name="convertToMilimetres">Convert to milimetres</param>
		/// <returns>String describing the vector.</returns>
		public string ToString(int decimalDigits, bool convertToMilimetres)
		{
			// Formatting with decimal places and unit conversion is done by Point2.
			return this.ToPoint2().ToString(decimalDigits, convertToMilimetres);
		}

		/// <summary>
		/// The hashcode for this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Equality is tolerant, so equal vectors may differ in every component bit: one hash for all
			return 0;
		}

		/// <summary>
		/// Checks whether this instance is equal to a vector.
		/// </summary>
		/// <param name="other">Another vector</param>
		/// <returns>True or false</returns>
		public override bool Equals(object other)
		{
			// Uses the tolerant == operator, so two vectors that differ by less than 1e-6 in each
			// component are equal.
			return (other is Vector2) && (this == (Vector2)other);
		}
		#endregion

		#region Operators
		/// <summary>
		/// Adds two vectors.
		/// </summary>
		/// <param name="left">The first vector to add</param>
		/// <param name="right">The second vector to add</param>
		/// <returns>The sum of two vectors</returns>
		public static Vector2 operator +(Vector2 left, Vector2 right)
		{
			return new Vector2(left.X + right.X, left.Y + right.Y);
		}

		/// <summary>
		/// Subtracts two vectors.
		/// </summary>
		/// <param name="left">The first vector</param>
		/// <param name="right">The second vector</param>
		/// <returns>The difference of the two vectors</returns>
		public static Vector2 operator -(Vector2 left, Vector2 right)
		{
			return new Vector2(left.X - right.X, left.Y - right.Y);
		}

		/// <summary>
		/// Returns the new vector whose values are the values of the specified vector multiplied by a specified scalar value.
		/// </summary>
		/// <param name="left">A vector to multiply</param>
		/// <param name="scalar">The scalar value to be multiplied</param>
		/// <returns>The vector multiplied by the scalar.</returns>
		public static Vector2 operator *(Vector2 left, float scalar)
		{
			return new Vector2(left.X * scalar, left.Y * scalar);

		}

		/// <summary>
		/// Returns the new vector whose values are the values of the specified vector multiplied by a specified scalar value.
		/// </summary>
		/// <param name="scalar">The scalar value to be multiplied</param>
		/// <param name="right">A vector to multiply.</param>
		/// <returns>The vector multiplied by the scalar.</returns>
		public static Vector2 operator *(float scalar, Vector2 right)
		{
			return new Vector2(right.X * scalar, right.Y * scalar);
		}

		/// <summary>
		/// Returns the inverted Vector2 (multiplies each component by -1)
		/// </summary>
		/// <param name="left"></param>
		/// <returns></returns>
		public static Vector2 operator -(Vector2 left)
		{
			return new Vector2(-left.X, -left.Y);

		}

		/// <summary>
		/// Returns a value that indicates whether two specified vectors are equal.
		/// </summary>
		/// <param name="left">A vector to compare</param>
		/// <param name="right">A vector to compare</param>
		/// <returns>True if equal, false if not.</returns>
		public static bool operator ==(Vector2 left, Vector2 right)
		{
			// Each component is compared with a tolerance of 1e-6, so this equality is not
			// transitive across chains of nearly equal vectors.
			return  left.X.EqualsWithEps(right.X, Constants.EpsilonEquality) && left.Y.EqualsWithEps(right.Y, Constants.EpsilonEquality);
		}

		/// <summary>
		/// Returns a value that indicates whether two specified vectors are not equal.
		/// </summary>
		/// <param name="left">A vector to compare</param>
		/// <param name="right">A vector to compare</param>
		/// <returns>True if vectors not equal, false if they are equal.</returns>
		public static bool operator !=(Vector2 left, Vector2 right)
		{
			return !(left == right);
		}

		#endregion

		#region Conversions to other vectors

		/// <summary>
		/// Explicit conversion to Point2
		/// </summary>
		/// <returns></returns>
		public Point2 ToPoint2()
		{
			// Copies the components into a point; Z is not involved.
			return new Point2(X, Y);
		}

		/// <summary>
		/// Explicit conversion to Point3
		/// </summary>
		/// <returns>A Point3 based upon this vector (Z is set to zero)</returns>
		public Point3 ToPoint3()
		{
			return new Point3(X, Y, 0);
		}

		/// <summary>
		/// Explicit conversion to Vector3
		/// </summary>
		/// <returns></returns>
		public Vector3 ToVector3()
		{
			return new Vector3(X, Y, 0);
		}

		#endregion

		#region Funcional Methods

		/// <summary>
		/// Gets the scalar product of this vector and another
		/// </summary>
		/// <param name="other">Another vector to be multiplied with</param>
		/// <returns>Scalar product</returns>
		public float DotProduct(Vector2 other)
		{
			// Equal to |a|·|b|·cos(angle). IsParallelWith depends on this value.
			return this.X * other.X + this.Y * other.Y;
		}

		/// <summary>
		/// Returns a new vector that is perpendicular to this vector (-Y, X)
		/// </summary>
		/// <returns></returns>
		public Vector2 Perpendicular()
		{
			// Rotates 90° counter-clockwise. For example, (1,0) becomes (0,1) and (0,1) becomes
			// (-1,0).
			return new Vector2(-this.Y, this.X);
		}

		/// <summary>
		/// Interpolates between 2 vectors. {this + t * (other - this)}
		/// </summary>
		/// <param name="other"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public Vector2 Interpolate(Vector2 other, float t)
		{
			// Example: interpolating from (0,0) to (4,2) with t = 0.5 gives (2,1). t is not
			// clamped, so values outside [0,1] extrapolate.
			return new Vector2(this.X + (other.X - this.X) * t, this.Y + (other.Y - this.Y) * t);
		}

		/// <summary>
		/// Returns a unit vector based on the Normalize()-method on a clone.
		/// </summary>
		/// <returns>Unit vector</returns>
		public Vector2 ToNormalized()
		{
			Vector2 vec = this;
			vec.Normalize();
			return vec;
		}


		/// <summary>
		/// Normalizes this vector. Length = 1.0f
		/// </summary>
		public float Normalize()
		{
			// The copy's fields are changed directly; the X and Y properties are read-only.
			var magnitudeSquared = LengthSquared;

			// Within tolerance of unit length, the vector is left unchanged and 1 is returned.
			if (magnitudeSquared.EqualsWithEps(1f))
				return 1f;

			float length = (float)System.Math.Sqrt(magnitudeSquared);
			// A vector of length 1e-5 or less is left as it is, to avoid a huge scale factor, and
			// its small length is still returned.
			if (length > Constants.EPSILON)
			{
				float scale = 1.0f / length;
				_x *= scale;
				_y *= scale;
			}

			// Returns the length from before normalizing. For example, (3,4) becomes (0.6,0.8) and
			// the method returns 5.
			return length;
		}

		/// <summary>
		/// Normalizes this vector and scales it by a given scale factor
		/// </summary>
		/// <param name="length">Scale factor</param>
		public Vector2 ToVectorWithLength(float length)
		{
			// Example: (3,4) asked for length 10 gets scale 2 and becomes (6,8). A near-zero
			// vector keeps scale 1 and is returned unchanged.
			float scale = (Length > Constants.EPSILON) ? length / Length : 1f;
			return new Vector2(X * scale, Y * scale);
		}

		#endregion

		/// <summary>
		/// Reads the 8-byte form written by BinSer, with X at offset 0 and Y at offset 4.
		/// </summary>
		public void BinDeser(byte[] data)
		{
			int size = sizeof(float);
			// Anything other than exactly two floats' worth of bytes is rejected before any field
			// is changed.
			if (data.Length != size * 2)
				throw new ArgumentException("data.length is incorrect");

			// BitConverter uses the machine's byte order, so the data must come from a machine
			// with the same endianness.
			_x = BitConverter.ToSingle(data, 0 * size);
			_y = BitConverter.ToSingle(data, 1 * size);
		}

		/// <summary>
		/// Writes X then Y as 4-byte floats in the machine's byte order, giving 8 bytes in all.
		/// </summary>
		public byte[] BinSer()
		{
			int size = sizeof(float);
			byte[] result = new byte[2 * size];

			// Each float's bytes go to a fixed offset, matching the positions that BinDeser reads
			// from.
			BitConverter.GetBytes(this.X).CopyTo(result, 0 * size);
			BitConverter.GetBytes(this.Y).CopyTo(result, 1 * size);

			return result;
		}

	}
}

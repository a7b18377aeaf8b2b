using System;
using System.Windows;
using QUADATO.Harness.Common.Persistence;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Utils;
using Point3 = QUADATO.Harness.MathLib.Point3;

namespace QUADATO.Harness.MathLib.DataHolders
{
	[Serializable]
	[SerializedClass("transform")]
	public class Transform
	{
		[Serialized("matrix")]
		protected Matrix4 _matrix = Matrix4.Identity;

		[Serialized("transl")]
		protected Vector3 _translation = Vector3.Zero;

		[Serialized("rotation")]
		protected Vector3 _rotation = Vector3.Zero;

		[Serialized("scale")]
		protected Vector3 _scale = new Vector3(1, 1, 1);

		/// <summary>
		/// Default constructor - empty (identity) transform
		/// </summary>
		public Transform()
		{
		}

		/// <summary>
		/// init the transform to the given matrix
		/// </summary>
		public Transform(Matrix4 m)
		{
			Init(m);
		}

		/// <summary>
		/// Gets / Sets the translation, keeping the rotation and scale as it is
		/// </summary>
		public Vector3 Translation
		{
			get { return _translation; }
			set { Set(value, _rotation, _scale); }
		}

		/// <summary>
		/// Gets / Sets the rotation, keeping the translation and scale as it is
		/// </summary>
		public Vector3 Rotation
		{
			get { return _rotation; }
			set { Set(_translation, value, _scale); }
		}

		/// <summary>
		/// Gets / Sets the scale, keeping the translation and rotation as it is
		/// </summary>
		public Vector3 Scale
		{
			get { return _scale; }
			set { Set(_translation, _rotation, value); }
		}

		/// <summary>
		/// Gets / Sets the complete matrix
		/// </summary>
		public Matrix4 Matrix
		{
			get { return _matrix; }
			set
			{
				Reset();
				TransformBy(value);
			}
		}

		#region method overrides

		protected virtual void OnTransform(Matrix4 m)
		{
		}
		
		#endregion

		/// <summary>
		/// Before this, the matrix will be reset
		/// </summary>
		public void Init()
		{
			Init(Matrix4.Identity);
		}

		/// <summary>
		/// Before this, the matrix and all the fields will be reset to the given matrix
		/// </summary>
		public void Init(Matrix4 m)
		{
			_matrix = m;
			_translation = m.Translation;
			_rotation = m.Rotation;
			_scale = m.Scale;
		}

		/// <summary>
		/// Resets the transform to identity
		/// </summary>
		public virtual void Reset()
		{
			TransformBy(_matrix.Inverse());
		}

		/// <summary>
		/// Sets the translation, rotation and scale
		/// </summary>
		private void Set(Vector3 t, Vector3 r, Vector3 s)
		{
			Reset(); // reset current transformation
			TranslateBy(t);
			ScaleBy(s, t.ToPoint3());
			RotateBy(r, t.ToPoint3());
		}


		public void TranslateBy(Vector3 t)
		{
			var m = Matrix4.FromTranslation(t);
			if (DoTransform(m))
			{
				_translation = _translation + t;
			}
		}

		/// <summary>
		/// NOTE: the rotation may not be recovered well if there is no scale
		/// </summary>
		/// <param name="r"></param>
		public void RotateBy(Vector3 r, Point3 c)
		{
			var m = Matrix4.FromTranslation(c.ToVector3()) * Matrix4.FromRotation(r) * Matrix4.FromTranslation(-c.ToVector3());
			if (DoTransform(m))
			{
				_translation = _matrix.Translation;
				_rotation = _rotation + r;
				_rotation.X %= (float)Math.PI * 2;
				_rotation.Y %= (float)Math.PI * 2;
				_rotation.Z %= (float)Math.PI * 2;
			}
		}

		/// <summary>
		/// NOTE: negative scale factors are not yet supported
		/// </summary>
		/// <param name="s"></param>
		public void ScaleBy(Vector3 s, Point3 c)
		{
			var m = Matrix4.FromTranslation(c.ToVector3()) * Matrix4.FromScale(s) * Matrix4.FromTranslation(-c.ToVector3());
			if (DoTransform(m))
			{
				_translation = _matrix.Translation;
				_scale *= s;
			}
		}

		/// <summary>
		/// Transforms itself with the given matrix
		/// </summary>
		public void TransformBy(Matrix4 m)
		{
			if (DoTransform(m))
			{
				_translation = _matrix.Translation;
				_rotation = _matrix.Rotation;
				_scale = _matrix.Scale;
			}
		}


		private bool DoTransform(Matrix4 m)
		{
			if (!m.IsValid()) // the matrix has to be valid
				return false;
			if (!m.IsIdentity())
			{
				var newMatrix = m * _matrix;
				if (!newMatrix.IsValid())
					return false;
				_matrix = newMatrix;
			}

			OnTransform(m);

			return true;
		}

		public static implicit operator Matrix4Transform(Transform tr)
		{
			return new Matrix4Transform(tr.Matrix, tr.Translation, tr.Rotation, tr.Scale);
		}
	}
}

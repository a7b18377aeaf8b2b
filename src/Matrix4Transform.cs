/*
 * Pairs a 4x4 matrix with the translation, rotation and scale vectors it was built from or read
 * back out of. The component constructor composes the matrix through Matrix4.FromTransform. The
 * matrix-only constructor extracts the components from the matrix and sets FromMatrix. TransformBy
 * keeps the caller's scale vector when the components were supplied and the applied matrix has
 * unit scale. Otherwise it multiplies the matrices and extracts every component again.
 */
using QUADATO.Harness.MathLib.Extensions;

namespace QUADATO.Harness.MathLib
{
    public struct Matrix4Transform
    {
        private readonly Matrix4 _matrix;

        private readonly Vector3 _translation;

        private readonly Vector3 _rotation;

        private readonly Vector3 _scale;

        /// <summary>
        /// True only when the components were extracted from a matrix rather than supplied by the
        /// caller.
        /// </summary>
        private readonly bool _fromMatrix;
        private static readonly Matrix4Transform _invalid = new Matrix4Transform(Matrix4.Invalid, Vector3.Invalid, Vector3.Invalid, Vector3.Invalid);
        private static readonly Matrix4Transform _identity = new Matrix4Transform(Matrix4.Identity, Vector3.Zero, Vector3.Zero, new Vector3(1, 1, 1));

        public Matrix4Transform(Matrix4 matrix)
        {
            _matrix = matrix;
            _translation = matrix.Translation;
            _rotation = matrix.Rotation;
            _scale = matrix.Scale;
            _fromMatrix = true;
        }

        public Matrix4Transform(Vector3 translation, Vector3 rotation, Vector3 scale)

            : this(Matrix4.FromTransform(translation, rotation, scale), translation, rotation, scale)
        {
        }

        /// <summary>
        /// Stores the matrix and components as given without checking that they agree; Identity,
        /// Invalid and the component constructor all go through here.
        /// </summary>
        public Matrix4Transform(Matrix4 matrix, Vector3 translation, Vector3 rotation, Vector3 scale)
        {
            _matrix = matrix;
            _translation = translation;
            _rotation = rotation;
            _scale = scale;
            _fromMatrix = false;
        }

        public Matrix4 Matrix
        {
            get
            {
                return _matrix;
            }
        }

        public Vector3 Translation
        {
            get
            {
                return _translation;
            }
        }

        public Vector3 Rotation
        {
            get
            {
                return _rotation;
            }
        }

        public Vector3 Scale
        {
            get
            {
                return _scale;
            }
        }

        public bool FromMatrix
        {
            get
            {
                return _fromMatrix;
            }
        }

        public static Matrix4Transform Identity
        {
            get
            {
                return _identity;
            }
        }

        public static Matrix4Transform Invalid
        {
            get
            {
                return _invalid;
            }
        }

        public bool IsValid()
        {
            return IsTransformable();
        }

        public bool IsTransformable()
        {
            return _matrix.IsValid();
        }

        /// <summary>
        /// Checks the three component vectors, unlike IsValid, which looks only at the matrix.
        /// </summary>
        public bool AreComponentsValid()
        {
            if (_translation.IsValid())
            {
                if (_rotation.IsValid())
                {
                    return _scale.IsValid();
                }
            }
            return false;
        }

        public Matrix4Transform TransformBy(Matrix4 trans)
        {
            if (!_fromMatrix)
            {
                // Unit scale within EPSILON means composing only translation and rotation loses
                // nothing; for example, scale (1, 1, 1.000005) passes this test, while (1, 1, 2)
                // falls through to the full matrix product.
                if (trans.Scale.IsOnes(Constants.EPSILON))
                {
                    // Scale is left out of this product and the stored _scale is reattached
                    // unchanged on the next line, so the result keeps FromMatrix false.
                    var newTransform = trans * Matrix4.FromTranslation(_translation) * Matrix4.FromRotation(_rotation);
                    return new Matrix4Transform(newTransform.Translation, newTransform.Rotation, _scale);
                }
            }
            // The result is built from the product matrix alone, so its components are extracted
            // again and FromMatrix becomes true.
            return new Matrix4Transform(trans * Matrix);
        }
    }
}

/*
 * Dense double matrix stored column-major in one flat array, so element (row, column) sits at
 * column * RowCount + row. Row, column and submatrix operations copy column runs with Array.Copy.
 * RemoveRow and RemoveColumn replace the array and shrink the counts in place. Determinant expands
 * recursively through minors from GetSubmatrix, and Adjoint and Inverted build on it. Clone<T> and
 * GetSubmatrix<T> create subclass instances by setting fields directly instead of running a sizing
 * constructor.
 */
using System;
using System.Text;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Extensions;

namespace QUADATO.Harness.MathLib.Algebra
{
    public class Matrix
    {
        protected double[] _items;
        protected int _rowCnt, _colCnt;

        public Matrix()
        {
        }

        public Matrix(int rowCount, int colCount)
            : this()
        {
            _rowCnt = rowCount;
            _colCnt = colCount;
            _items = new double[rowCount * colCount];
        }

        internal double[] Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Out-of-range or unallocated reads return NaN, and such writes are ignored. The two-index
        /// indexer checks only the flat index produced by GetIndex.
        /// </summary>
        public double this[int index]
        {
            get
            {
                if (index >= 0 && _items != null && index < _items.Length)
                    return _items[index];
                return double.NaN;
            }
            set
            {
                if (index < 0 || _items == null || index >= _items.Length) return;
                _items[index] = value;
            }
        }

        public double this[int row, int column]
        {
            get { return this[GetIndex(row, column)]; }
            set { this[GetIndex(row, column)] = value; }
        }

        public int ColumnCount
        {
            get { return _colCnt; }
        }


        public int RowCount
        {
            get { return _rowCnt; }
        }

        public double Determinant
        {
            get
            {
                // Non-square and empty matrices report 0.
                if (_rowCnt != _colCnt || _rowCnt < 1)
                {
                    return 0;
                }

                if (_rowCnt == 1)
                {
                    return _items[0];
                }

                if (_rowCnt == 2)
                {
                    return _items[0] * _items[3] - _items[1] * _items[2];
                }

                // Expands down column 0: _items[i] is element (i, 0) in column-major order, and
                // the minor drops row i and column 0. Signs alternate starting from +. Cost grows
                // factorially with size.
                var sum = 0.0;
                for (var i = 0; i < _rowCnt; i++)
                {
                    var submatrix = GetSubmatrix<Matrix>(i, 0);
                    if (i % 2 == 0)
                    {
                        sum = sum + _items[i] * submatrix.Determinant;
                    }
                    else
                    {
                        sum = sum - _items[i] * submatrix.Determinant;
                    }
                }

                return sum;
            }
        }

        public Matrix Clone()
        {
            return Clone<Matrix>();
        }

        /// <summary>
        /// Copies counts and items only, so fields a subclass adds, such as FirstColCnt, keep their
        /// defaults in the copy.
        /// </summary>
        public T Clone<T>() where T : Matrix, new()
        {
            var mat = new T {_rowCnt = _rowCnt, _colCnt = _colCnt};
            mat._items = new double[_items.Length];
            Array.Copy(_items, mat._items, _items.Length);
            return mat;
        }

        public double[] GetRow(int idx)
        {
            if (idx < 0 || idx >= _rowCnt)
                return null;

            var row = new double[_colCnt];

            for (var i = 0; i < _colCnt; i++)
            {
                row[i] = this[idx, i];
            }

            return row;
        }

        public void SetRow(int idx, double[] row)
        {
            if (idx < 0 || idx >= _rowCnt || row == null)
                return;

            var colCnt = Math.Min(row.Length, _colCnt);
            for (var i = 0; i < colCnt; i++)
            {
                this[idx, i] = row[i];
            }
        }

        public void RemoveRow(int idx)
        {
            if (idx < 0 || idx >= _rowCnt)
                return;

            // Each column loses one entry. For 3 rows with row 1 removed, column j's items at
            // 3j..3j+2 move to 2j..2j+1: one item is copied from before idx and one from after.
            var newItems = new double[(_rowCnt - 1) * _colCnt];

            var startIdx = idx + 1;
            var remainingItems = _rowCnt - startIdx; //nach idx

            for (var j = 0; j < _colCnt; j++)
            {
                var startIndexOld = j * _rowCnt;
                var startIndexNew = j * (_rowCnt - 1);

                if (idx > 0)
                {
                    Array.Copy(_items, startIndexOld, newItems, startIndexNew, idx); //alle vor idx
                }

                if (remainingItems > 0)
                {
                    Array.Copy(_items, startIndexOld + startIdx, newItems, startIndexNew + idx, remainingItems); //alle nach idx
                }
            }

            _items = newItems;
            _rowCnt--;
        }

        public double[] GetCol(int idx)
        {
            if (idx < 0 || idx >= _colCnt)
                return null;

            var col = new double[_rowCnt];
            // A column is one contiguous run, so a single copy suffices, whereas GetRow steps
            // across columns.
            var startIdx = idx * _rowCnt;

            Array.Copy(_items, startIdx, col, 0, _rowCnt);
            return col;
        }

        public void SetCol(int idx, double[] col)
        {
            if (idx < 0 || idx >= _colCnt || col == null)
                return;
            var rowCnt = Math.Min(col.Length, _rowCnt);

            Array.Copy(col, 0, _items, idx * _rowCnt, rowCnt);
        }

        public void RemoveColumn(int idx)
        {
            if (idx < 0 || idx >= _colCnt)
                return;
            // Columns are contiguous blocks, so the blocks before and after idx are copied back to
            // back.
            var newItems = new double[(_colCnt - 1) * _rowCnt];


            Array.Copy(_items, 0, newItems, 0, idx * _rowCnt);

            var startIdx = idx * _rowCnt;

            Array.Copy(_items, (idx + 1) * _rowCnt, newItems, startIdx, (newItems.Length - startIdx));

            _items = newItems;

            _colCnt--;
        }

        /// <summary>
        /// Each row prints between bars with up to six decimals, for example " | 1 0.5 |".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            for (var i = 0; i < _rowCnt; i++)
            {
                sb.Append(" |");
                for (var j = 0; j < _colCnt; j++)
                {
                    sb.AppendFormat(" {0:0.######}", this[i, j]);
                }

                sb.Append(" |\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns null for a near-singular matrix; otherwise returns the adjugate divided by the
        /// determinant. Example: [[4,7],[2,6]] has det 10 and inverse [[0.6,-0.7],[-0.2,0.4]].
        /// </summary>
        public Matrix Inverted()
        {
            var det = Determinant;
            if (det.IsCloseToZero(Constants.DoubleEpsilon))
                return null;
            var transMat = Adjoint();
            transMat.Multiply(1.0 / det);
            return transMat;
        }

        public Matrix Adjoint()
        {
            var mat = new Matrix(RowCount, ColumnCount);
            for (var i = 0; i < RowCount; i++)
            {
                for (var j = 0; j < ColumnCount; j++)
                {
                    // Writing to [j, i] transposes the signed cofactors, which yields the
                    // adjugate.
                    mat[j, i] = GetSign(i, j) * GetSubmatrix<Matrix>(i, j).Determinant;
                }
            }

            return mat;
        }

        public void Multiply(double fac)
        {
            for (var i = 0; i < _items.Length; i++)
            {
                _items[i] *= fac;
            }
        }

        private int GetSign(int row, int column)
        {
            return (row + column) % 2 == 1 ? -1 : 1;
        }

        private int GetIndex(int row, int column)
        {
            // In a 3-row matrix, (1, 2) maps to 2*3+1 = 7.
            return column * _rowCnt + row;
        }

        /// <summary>
        /// Returns the minor of (row, col) as a new T and leaves this matrix unchanged.
        /// </summary>
        protected T GetSubmatrix<T>(int row, int col) where T : Matrix, new()
        {
            var mat = Clone<T>();
            mat.RemoveColumn(col);
            mat.RemoveRow(row);
            return mat;
        }

        /// <summary>
        /// Copies rowCnt rows from startRow in each of colCnt columns from startCol. Bounds are not
        /// checked here, so the block is expected to lie inside the matrix.
        /// </summary>
        protected T GetSubmatrix<T>(int startRow, int rowCnt, int startCol, int colCnt) where T : Matrix, new()
        {
            var mat = new T {_rowCnt = rowCnt, _colCnt = colCnt};
            mat._items = new double[rowCnt * colCnt];
            for (var j = 0; j < colCnt; j++)
            {
                Array.Copy(_items, ((startCol + j) * _rowCnt + startRow), mat._items, (mat._rowCnt * j), rowCnt);
            }

            return mat;
        }


        public static explicit operator Matrix(Matrix3 m3)
        {
            var mat = new Matrix(3, 3);
            for (var i = 0; i < 9; ++i)
                mat[i] = m3[i];
            return mat;
        }

        public static explicit operator Matrix(Matrix4 m4)
        {
            var mat = new Matrix(4, 4);
            for (var i = 0; i < 16; ++i)
                mat[i] = m4[i];
            return mat;
        }

        /// <summary>
        /// Copies the first 9 flat values in order, narrowing each to float. A smaller source
        /// yields NaN for missing items through the indexer.
        /// </summary>
        public static explicit operator Matrix3(Matrix m)
        {
            var m3 = Matrix3.Zero;
            for (var i = 0; i < 9; ++i)
                m3[i] = (float) m[i];

            return m3;
        }

        public static explicit operator Matrix4(Matrix m)
        {
            var m4 = Matrix4.Zero;
            for (var i = 0; i < 16; ++i)
                m4[i] = (float) m[i];

            return m4;
        }

        public static Matrix operator *(double fac, Matrix m)
        {
            if (!fac.IsValid() || m == null)
                return null;
            var res = m.Clone<Matrix>();
            res.Multiply(fac);
            return res;
        }

        /// <summary>
        /// Row vector times matrix: each result entry is the dot product with one column. Returns
        /// null on null input or when the vector length differs from RowCount.
        /// </summary>
        public static double[] operator *(double[] vector, Matrix m)
        {
            if (m == null || vector == null || m.RowCount != vector.Length)
                return null;

            var resVec = new double[m.ColumnCount];
            for (var i = 0; i < m.ColumnCount; i++)
            {
                resVec[i] = DotProduct(vector, m.GetCol(i));
            }

            return resVec;
        }

        /// <summary>
        /// Matrix times column vector, one dot product per row; the vector length must equal
        /// ColumnCount.
        /// </summary>
        public static double[] operator *(Matrix m, double[] vector)
        {
            if (m == null || vector == null || m.ColumnCount != vector.Length)
                return null;

            var resVec = new double[m.RowCount];
            for (var i = 0; i < m.RowCount; i++)
            {
                resVec[i] = DotProduct(m.GetRow(i), vector);
            }

            return resVec;
        }

        /// <summary>
        /// Returns 0 rather than failing on null or mismatched vectors.
        /// </summary>
        private static double DotProduct(double[] vectorA, double[] vectorB)
        {
            if (vectorA == null || vectorB == null || vectorA.Length != vectorB.Length)
                return 0;

            var res = 0.0;

            for (var i = 0; i < vectorA.Length; i++)
            {
                res += vectorA[i] * vectorB[i];
            }

            return res;
        }


    }
}

/*
 * Splits a matrix into a left block and a right block, and solves square linear systems stored
 * that way. AugmentedMatrix joins two matrices column by column and records in FirstColCnt where
 * the first one ends. First and Second use that value to slice the blocks back out.
 * LinearSystemMatrix fixes the shape to n rows and n + 1 columns, with the right-hand side in the
 * last column. LinearSystemSolver applies Cramer's rule when the coefficient determinant is
 * nonzero, and otherwise recurses on smaller systems with one variable forced to zero.
 */
using System;
using System.Linq;
using QUADATO.Harness.Common.Extensions;
using QUADATO.Harness.MathLib.Extensions;

namespace QUADATO.Harness.MathLib.Algebra
{
    public class AugmentedMatrix : Matrix
    {
        public int FirstColCnt { get; set; }

        public AugmentedMatrix()
        {
        }

        public AugmentedMatrix(Matrix first, Matrix second)
            : base(Math.Max(first.RowCount, second.RowCount), first.ColumnCount + second.ColumnCount)
        {
            FirstColCnt = first.ColumnCount;
            // Storage is column-major, so copying the first matrix's items and then the second's
            // places the second's columns directly after the first's.
            Array.Copy(first.Items, 0, _items, 0, first.Items.Length);
            Array.Copy(second.Items, 0, _items, first.Items.Length, second.Items.Length);
        }

        public Matrix First
        {
            get { return GetSubmatrix<Matrix>(0, _rowCnt, 0, FirstColCnt); }
        }

        public Matrix Second
        {
            get { return GetSubmatrix<Matrix>(0, _rowCnt, FirstColCnt, (_colCnt - FirstColCnt)); }
        }

        /// <summary>
        /// Solves n*n + n - itemCount = 0 to recover n from the item count of an n by n+1 system.
        /// For 12 items the roots are 3 and -4, and the first root, 3, is returned.
        /// </summary>
        private static int GetVarCount(int itemCount)
        {
            var solutions = QuadraticEquationSolver.Solve(1, 1, -itemCount);
            var solution = Math.Round(solutions.Length != 0 ? solutions.First() : 0);
            return (int) solution;
        }
    }

    public class LinearSystemMatrix : AugmentedMatrix
    {
        public LinearSystemMatrix()
        {
        }

        public LinearSystemMatrix(int varCount)
        {
            FirstColCnt = varCount;
            _rowCnt = varCount;
            _colCnt = varCount + 1;
            _items = new double[_rowCnt * _colCnt];
        }

        /// <summary>
        /// Items are read row by row even though storage is column-major: with varCount 2,
        /// {a,b,c,d,e,f} gives rows a b c and d e f. Extra items are ignored and missing ones stay
        /// zero.
        /// </summary>
        public LinearSystemMatrix(int varCount, params double[] items)
            : this(varCount)
        {
            if (items == null) return;
            var itemCount = Math.Min(varCount * (varCount + 1), items.Length);
            for (var i = 0; i < itemCount; i++)
            {
                this[i / _colCnt, i % _colCnt] = items[i];
            }
        }
    }

    public static class QuadraticEquationSolver
    {
        public static double[] Solve(double a, double b, double c)
        {
            if (a.IsCloseToZero(Constants.DoubleEpsilon))
                return new double[0];

            var dis = b * b - 4 * a * c;

            if (dis < 0 || !dis.IsValid()) return new double[0];

            if (dis.IsCloseToZero(Constants.DoubleEpsilon))
                return new[] {-b / (2 * a)};

            var dst = Math.Sqrt(dis);

            if (!dst.IsValid()) return new double[0];

            // The + root comes first: (1, 1, -6) has discriminant 25 and gives {2, -3}.
            var firstSol = (-b + dst) / (2 * a);
            var secondSol = (-b - dst) / (2 * a);

            if (!firstSol.IsValid() || !secondSol.IsValid()) return new double[0];

            return new[] {firstSol, secondSol};
        }
    }

    public static class LinearSystemSolver
    {
        public static double[] Solve(LinearSystemMatrix system)
        {
            var n = system.RowCount;
            double[] solution = null;

            var coefficientMatrix = system.First;
            var det = coefficientMatrix.Determinant;

            // Each unknown is the determinant of a clone whose column i is replaced by the
            // right-hand side, divided by det. For x+y=3, x-y=1, det is -2 and the replaced
            // determinants are -4 and -2, giving 2 and 1.
            if (det != 0) // Determinante !=0 es unico resultado
            {
                solution = new double[n];
                var column = system.GetCol(n);
                for (var i = 0; i < n; i++)
                {
                    var cr = coefficientMatrix.Clone();
                    cr.SetCol(i, column);
                    solution[i] = cr.Determinant / det;
                }
            }
            else
            {
                if (n == 1)
                    return null;

                // Tries forcing the last variable to zero first, dropping its row and column. The
                // first reduced system that solves wins, and null is returned if none does.
                for (var j = n - 1; j >= 0; j--)
                {
                    var reducedSys = system.Clone<LinearSystemMatrix>();
                    reducedSys.RemoveColumn(j);
                    reducedSys.RemoveRow(j);
                    // Clone copies only counts and items, so the split point is set by hand for
                    // the smaller system.
                    reducedSys.FirstColCnt = system.FirstColCnt - 1;

                    solution = Solve(reducedSys);
                    if (solution == null) continue;
                    // hack solution array into old size
                    var resSol = new double[n];
                    Array.Copy(solution, resSol, solution.Length);
                    solution = resSol;
                    // Moves reduced values above j up one slot and puts the forced zero at j: with
                    // n = 3 and j = 1, [a, b] becomes [a, 0, b].
                    for (var i = n - 1; i > j; i--)
                        solution[i] = solution[i - 1];
                    solution[j] = 0;

                    break;
                }
            }

            return solution;
        }
    }
}

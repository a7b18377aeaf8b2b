/*
 * Builds hatch (fill) lines for a profile outline and returns them as a flat point list in which
 * each consecutive pair of points is one segment. The two older overloads lay parallel lines
 * across a rotated box or across a six-vertex outline. For the outline, they work in a frame where
 * it is axis-aligned, clip each line against it and then rotate the result back. The main overload
 * sweeps lines of a given direction and spacing across a contour made of straight pieces and
 * circular arcs. For each line it collects every crossing in a dictionary sorted by distance along
 * the line, and keeps the line only when the crossings can pair into entering and leaving points;
 * otherwise it shifts the line slightly and tries again. The GetX helpers are chosen once per side
 * through a delegate and write the LineXAbs and LineXArc hits into that shared dictionary, which
 * is cleared before each attempt.
 */
using System;
using System.Collections.Generic;
using QUADATO.Harness.MathLib.Extensions;
using QUADATO.Harness.MathLib.Lists;
using QUADATO.Harness.MathLib.Utils;

using static QUADATO.Harness.MathLib.Utils.Math2D;
using static QUADATO.Harness.MathLib.Utils.MathUtils;

namespace QUADATO.Harness.MathLib.Algorithms
{
	/// <summary>
	///     Класс, реализующий алгоритмы обработки профиля.
	/// </summary>
	public static class Hatching
	{
		/// <summary>
		///     Генерирует точки линий заполнения контура.
		/// </summary>
		/// <param name="start">Центр линий заполнения.</param>
		/// <param name="length">Длина ровной части профиля.</param>
		/// <param name="distances">Расстояния между линиями заполнения.</param>
		/// <param name="angle">Угол линий заполнения.</param>
		[Obsolete]
		public static Point3List GenerateLinePoints ( Point3 start, float length, IEnumerable<float> distances,
			float angle )
		{
			Point3List result = new Point3List();
			List<float> dists = new List<float>( distances );
			// Every local point goes through this combined transform: translation to start and
			// rotation by angle about Z. The local frame has the lines running along X and stacked
			// along Y.
			Matrix4 rot = Matrix4.FromTranslation ( start.ToVector3() ) * Matrix4.FromRotation ( Vector3.UnitZ * angle );
			// All lines span x from -halfL to halfL; the tiny margin makes the ends overshoot the
			// flat length slightly.
			float halfL = (length * 0.5f) + 2e-05f;
			float next = 0.0f;
			int idx = 0;

			// The middle line at y = 0 is added first.
			result.Add( rot * new Point3 ( -halfL, 0.0f, 0.0f ) );
			result.Add( rot * new Point3 ( halfL, 0.0f, 0.0f ) );

			// The loop tests the running sum before adding the next distance, so the last pair may
			// lie beyond halfL. Example: length 10 and distances {2, 3} give halfL ≈ 5.00002 and
			// lines at 0, ±2, ±5 and ±7. The distances need a positive sum, or the loop never
			// ends.
			while ( next < halfL )
			{
				// Distances are reused cyclically; an empty list makes the modulo divide by zero
				// and throw DivideByZeroException.
				next += dists[idx++ % dists.Count];

				// Each step adds the mirrored pair, one line above and one below the middle.
				result.Add( rot * new Point3 ( -halfL, next, 0.0f ) );
				result.Add( rot * new Point3 ( halfL, next, 0.0f ) );
				result.Add( rot * new Point3 ( -halfL, -next, 0.0f ) );
				result.Add( rot * new Point3 ( halfL, -next, 0.0f ) );
			}

			return result;
		}

		/// <summary>
		///     Генерирует точки линий заполнения контура.
		///     При генерации учитывается ровная\закругленная часть профиля.
		/// </summary>
		/// <param name="boundaryPoints">Границы контура.</param>
		/// <param name="center">Центр контура.</param>
		/// <param name="lineDist">Расстояние между линями заполнения.</param>
		/// <param name="hatchAngle">Угол линий заполнения.</param>
		/// <param name="profileAng">Угол контура.</param>
		/// <param name="cross">Генерации перекрестных линий.</param>
		public static Point3List GenerateLinePoints ( Point3List boundaryPoints, Point3 center, float lineDist,
			float hatchAngle, float profileAng, bool cross )
		{
			Point3List result = new Point3List();
			Point3List linePoints = new Point3List();
			// The six boundary points (at least six are read) are turned by -profileAng. All
			// clipping then happens in that frame, and the gathered segments are turned back by
			// +profileAng at the end.
			Matrix4 rot = Matrix4.FromRotation ( Vector3.NegativeUnitZ * profileAng );

			Point3 p1 = rot * boundaryPoints[0];
			Point3 p2 = rot * boundaryPoints[1];
			Point3 p3 = rot * boundaryPoints[2];
			Point3 p4 = rot * boundaryPoints[3];
			Point3 p5 = rot * boundaryPoints[4];
			Point3 p6 = rot * boundaryPoints[5];

			// This mirrors left and right so that p2 lies left of p3; p5/p6 and p1/p4 are swapped
			// with them to keep the vertex order.
			if ( p2.X > p3.X )
			{
				Point3 tmpPt = p2;
				p2 = p3;
				p3 = tmpPt;

				tmpPt = p5;
				p5 = p6;
				p6 = tmpPt;

				tmpPt = p1;
				p1 = p4;
				p4 = tmpPt;
			}

			// This mirrors top and bottom so that p2 and p3 form the bottom edge, p6 and p5 the
			// top edge, and p1 and p4 the left and right middle vertices, in the order p2, p3, p4,
			// p5, p6, p1.
			if ( p3.Y > p5.Y )
			{
				Point3 tmpPt = p2;
				p2 = p6;
				p6 = tmpPt;

				tmpPt = p5;
				p5 = p3;
				p3 = tmpPt;
			}

			// The angle is folded into [0, π), and cross adds 90°. A zero angle means lines
			// parallel to the bottom edge, which cannot be stepped along it, so they go to the
			// else branch.
			float newAng = Mod ( hatchAngle + (cross ? Constants.HALF_PI : 0.0f), Constants.PI );
			if ( !newAng.IsCloseToZero ( Constants.EPSILON ) )
			{
				// xCut is the horizontal run of one line over the outline height, that is
				// height·cot(angle), and dy is the spacing along the bottom edge that gives a
				// perpendicular spacing of lineDist. Example: height 10 at 45° gives xCut = 10,
				// and lineDist 1 gives dy ≈ 1.414.
				float xCut = (p5.Y - p3.Y) * Tan ( Constants.HALF_PI - newAng );
				float dy = lineDist / Sin ( newAng );
				Point3 xVect = new Point3 ( xCut, p5.Y - p3.Y, 0.0f );

				// These are the bottom-edge x positions of lines through the left vertices p2, p1
				// and p6, with p1 shifted by half of xCut. Lines starting between pXMin and pXMax
				// can cross the left edges; lines past pXMDMin can cross the right edges.
				float pXMin = Min ( p2.x, p1.x - (0.5f * xCut), p6.x - xCut );
				float pXMax = Max ( p2.x, p1.x - (0.5f * xCut), p6.x - xCut );
				float pXMDMin = Min ( p3.x, p4.x - (0.5f * xCut), p5.x - xCut );
				float pXMDMax = Max ( p3.x, p4.x - (0.5f * xCut), p5.x - xCut );

				// An empty list is returned when the sweep would need more than a million lines or
				// when the right side lies wholly left of the left side.
				if ( ((pXMDMax - pXMin) / dy) > 1000000.0f || pXMDMax < pXMin )
				{
					return new Point3List();
				}

				SortedDictionary<float, Point3> crossPoints = new SortedDictionary<float, Point3>();
				Point3[] tmpPts;
				List<Point3> tmpList = new List<Point3>();
				Point3 crossPt;
				float qv;
				Vector3 xxVect = xVect.ToVector3();
				float lenSq = xxVect.LengthSquared;
				Point3 cPoint = new Point3 ( pXMin, p2.Y, 0.0f );
				// The first line sits one step right of pXMin, and the sweep stops at pXMDMax.
				cPoint.X += dy;
				while ( cPoint.x < pXMDMax )
				{
					crossPoints.Clear();
					// Keys are positions along xVect: 0 is the bottom end and 1 the top end. The
					// sorted dictionary keeps the crossings in order along the line, and a
					// crossing whose key already exists is skipped.
					crossPoints.Add ( 0.0f, cPoint );
					crossPoints.Add ( 1.0f, cPoint + xVect );
					// Lines that cannot reach a slanted edge run straight from the bottom end to
					// the top end.
					if ( cPoint.x < pXMax || cPoint.x > pXMDMin )
					{
						if ( cPoint.x < pXMax )
						{
							crossPt = GetCrossLinesPoint ( cPoint, crossPoints[1], p2, p1 );
							// The crossing is projected onto xVect and divided by its squared
							// length to get the same 0..1 scale as the ends; a crossing halfway up
							// gets 0.5.
							qv = new Vector3 ( cPoint, crossPt ).DotProduct ( xxVect ) / lenSq;
							if ( !crossPoints.ContainsKey ( qv ) )
							{
								crossPoints.Add ( qv, crossPt );
							}

							crossPt = GetCrossLinesPoint ( cPoint, crossPoints[1], p6, p1 );
							qv = new Vector3 ( cPoint, crossPt ).DotProduct ( xxVect ) / lenSq;
							if ( !crossPoints.ContainsKey ( qv ) )
							{
								crossPoints.Add ( qv, crossPt );
							}
						}

						if ( cPoint.x > pXMDMin )
						{
							crossPt = GetCrossLinesPoint ( cPoint, crossPoints[1], p3, p4 );
							qv = new Vector3 ( cPoint, crossPt ).DotProduct ( xxVect ) / lenSq;
							if ( !crossPoints.ContainsKey ( qv ) )
							{
								crossPoints.Add ( qv, crossPt );
							}

							crossPt = GetCrossLinesPoint ( cPoint, crossPoints[1], p5, p4 );
							qv = new Vector3 ( cPoint, crossPt ).DotProduct ( xxVect ) / lenSq;
							if ( !crossPoints.ContainsKey ( qv ) )
							{
								crossPoints.Add ( qv, crossPt );
							}
						}
					}

					// Crossings are read in key order, and only those whose y passes FloatInRange
					// between p2.y and p6.y are kept, so hits on edge extensions above or below
					// the outline drop out.
					tmpPts = new Point3[crossPoints.Count];
					crossPoints.Values.CopyTo ( tmpPts, 0 );
					tmpList.Clear();
					for ( int i = 0; i < tmpPts.Length; ++i )
					{
						if ( tmpPts[i].y.FloatInRange ( p2.y, p6.y ) )
						{
							tmpList.Add ( tmpPts[i] );
						}
					}

					// Each neighbouring pair of points is kept as a segment only when its midpoint
					// lies inside the hexagon, which trims the parts of the line outside a slanted
					// edge.
					for ( int j = 0; j < tmpList.Count - 1; ++j )
					{
						if ( IsInnerPointHex ( tmpList[j] + (0.5f * (tmpList[j + 1] - tmpList[j])), p2, p3, p4, p5, p6,
							p1 ) )
						{
							linePoints.Add ( tmpList[j] );
							linePoints.Add ( tmpList[j + 1] );
						}
					}

					cPoint.X += dy;
				}
			}
			else
			{
				// For lines parallel to the bottom edge, the steps run along the straight edges
				// p2→p6 and p3→p5, scaled so that y rises by lineDist. Example: p2 = (0,0), p6 =
				// (2,10) and lineDist 1 give step1 = (0.2, 1). The middle vertices p1 and p4 are
				// not consulted here.
				Point3 step1 = p6 - p2;
				step1.X = (step1.X * lineDist) / step1.Y;
				step1.y = lineDist;
				Point3 step2 = p5 - p3;
				step2.X = (step2.X * lineDist) / step2.Y;
				step2.y = lineDist;

				Point3 cPoint1 = p2;
				Point3 cPoint2 = p3;
				// The first line lies one step above the bottom, and the loop stops before a line
				// would reach p6.Y.
				while ( cPoint1.Y + lineDist < p6.Y )
				{
					cPoint1 += step1;
					cPoint2 += step2;

					linePoints.Add ( cPoint1 );
					linePoints.Add ( cPoint2 );
				}
			}

			Matrix4 invertRot = Matrix4.FromRotation ( Vector3.UnitZ * profileAng );
			foreach ( Point3 p in linePoints )
			{
				result.Add ( invertRot * p );
			}

			return result;
		}

		/// <summary>
		///     Определяет, принадлежит ли точка внутренней области шестиугольника.
		/// </summary>
		/// <param name="pX">Точка для проверки.</param>
		/// <param name="p1">Первая вершина.</param>
		/// <param name="p2">Вторая вершина.</param>
		/// <param name="pm23">Середина отрезка, разделяющего правую и левую части шестиугольника.</param>
		/// <param name="p3">Третья вершина.</param>
		/// <param name="p4">Четвертая вершина.</param>
		/// <param name="pm14">Середина отрезка, разделяющего верхнюю и нижнюю части шестиугольника.</param>
		private static bool IsInnerPointHex ( Point3 pX, Point3 p1, Point3 p2, Point3 pm23, Point3 p3, Point3 p4,
			Point3 pm14 )
		{
			// The test is a fan of four triangles that all share pm23. As called above, the fan is
			// around p4 and covers the convex hexagon p2, p3, p4, p5, p6, p1.
			return PointInTriangle ( pX, p1, p2, pm23 )
				|| PointInTriangle ( pX, pm14, p1, pm23 )
				|| PointInTriangle ( pX, p4, pm14, pm23 )
				|| PointInTriangle ( pX, p3, p4, pm23 );
		}

		/// <summary>
		/// The first 3 or 7 APts form the right side and the last 3 or 7 the left side. SPts[0..1]
		/// and radii[0..1] are the right side's arc centres and radii, and [2..3] the left side's.
		/// A cut side is two segments, a bent side is arc, segment, arc, and any other side is arc,
		/// four segments, arc. The result is pairs of points in order along each line.
		/// </summary>
		public static Point3List GenerateLinePoints ( Point3List APts, Point3List SPts, List<float> radii, float ang,
			float dist, bool cutR, bool cutL, bool bendR, bool bendL, float offset = 0.0f )
		{
			// The offset is reduced to less than one spacing; C# % keeps the sign of offset.
			offset %= dist;

			// Number of iterations
			int cnt;

			// Keys are signed distances along the hatch line from the probe point, so the sorted
			// values alternate entry and exit points.
			SortedDictionary<float, Point3> xPts = new SortedDictionary<float, Point3> ( FloatComparer.Instance );
			Point3List result = new Point3List();

			// Choose between bending and flat
			bendR &= !cutR;
			bendL &= !cutL;

			// Choose the function of checking intersection between left, right sides and hatching line
			GetX getXright, getXleft;
			if ( cutR )
			{
				getXright = GetX2;
			}
			else if ( bendR )
			{
				getXright = GetX3;
			}
			else
			{
				getXright = GetX6;
			}

			if ( cutL )
			{
				getXleft = GetX2;
			}
			else if ( bendL )
			{
				getXleft = GetX3;
			}
			else
			{
				getXleft = GetX6;
			}

			// General points of right sides
			Point3[] RsidePts;
			if ( cutR )
			{
				RsidePts = APts.GetRange ( 0, 3 ).ToArray();
			}
			else if ( bendR )
			{
				RsidePts = Get4points ( APts.GetRange ( 0, 7 ) );
			}
			else
			{
				RsidePts = APts.GetRange ( 0, 7 ).ToArray();
			}

			// General points of left sides
			Point3[] LsidePts;
			if ( cutL )
			{
				LsidePts = APts.GetRange ( APts.Count - 3, 3 ).ToArray();
			}
			else if ( bendL )
			{
				LsidePts = Get4points ( APts.GetRange ( APts.Count - 7, 7 ) );
			}
			else
			{
				LsidePts = APts.GetRange ( APts.Count - 7, 7 ).ToArray();
			}

			// The top edge joins the last point of the right side to the first point of the left
			// side; the bottom edge joins APts[0] to the last point.
			Point3[] upsidePts = new Point3[] {
				cutR ? APts[2] : APts[6],
				cutL ? APts[APts.Count - 3] : APts[APts.Count - 7],
			};

			Point3[] downsidePts = new Point3[] {
				APts[0],
				APts[APts.Count - 1],
			};

			// Trim ang
			ang = AngleUtils.AngleWrapTo2Pi ( ang );
			// Hatch lines are undirected, so the angle is folded into [-ε, π); for example, 200°
			// becomes 20°.
			if ( ang > Constants.PI - Constants.EPSILON )
			{
				ang -= Constants.PI;
			}

			if ( !ang.IsCloseToZero ( Constants.EPSILON ) )
			{
				float sin = Sin ( ang );
				float cos = Cos ( ang );

				// Down right point of minimal parallelogram
				Point3 P1 = APts[0];

				float cotg = 1.0f / Tan ( ang );

				foreach ( Point3 p in APts )
				{
					// P1.y ends just below the lowest point, or at APts[0].y when that point is
					// the lowest, giving a baseline that every line crosses.
					if ( P1.y > p.y )
					{
						P1.y = p.y - Constants.EPSILON;
					}
				}

				Point3[] pts;
				// The first line position is the smallest baseline crossing over the left side's
				// points. On a bent side all seven points are used, not only the four arc ends.
				if ( cutL )
				{
					pts = LsidePts;
				}
				else
				{
					pts = APts.GetRange ( APts.Count - 7, 7 ).ToArray();
				}

				// Compute first X-coord of parallelogram
				P1.x = ProjectToLine ( pts[0], P1.y, cotg );
				float newX;
				for ( int i = 1; i < pts.Length; ++i )
				{
					newX = ProjectToLine ( pts[i], P1.y, cotg );
					if ( P1.x > newX )
					{
						P1.x = newX;
					}
				}

				// Up left point of minimal parallelogram
				Point3 P2 = new Point3();
				P2.y = P1.y;

				if ( cutR )
				{
					// The last position is the largest baseline crossing over the right side's
					// points.
					pts = RsidePts;
				}
				else
				{
					pts = APts.GetRange ( 0, 7 ).ToArray();
				}

				// Compute second X-coord of parallelogram
				P2.x = ProjectToLine ( pts[0], P2.y, cotg );
				for ( int i = 1; i < pts.Length; ++i )
				{
					newX = ProjectToLine ( pts[i], P2.y, cotg );
					if ( P2.x < newX )
					{
						P2.x = newX;
					}
				}

				float dx = dist / sin;
				// Example: P1.x = 0, P2.x = 10, dist 1 at 90° give dx = 1 and cnt = 10, so lines
				// are placed at x = 1..9 plus offset.
				cnt = (int) Math.Ceiling ( (P2.x - P1.x) / dx );

				Point3 cPoint = P1;

				for ( int i = 1; i < cnt; ++i )
				{
					cPoint.x = P1.x + offset + (i * dx);
					// Xbound is the next line's position; the retries for this line must stay
					// below it.
					float Xbound = P1.x + offset + ((i + 1) * dx);
					// The line counts as stuck when adding EPSILON no longer changes x at this
					// magnitude. Then only one pass is made, and its points are kept whatever
					// their count.
					bool stuck = cPoint.x + Constants.EPSILON <= cPoint.x;

					bool retry = true;
					while ( retry )
					{
						xPts.Clear();

						// A side returns -1 when the line runs along one of its straight pieces.
						// The return values of the top and bottom tests are not checked.
						int rightCnt = getXright ( ref xPts, RsidePts, SPts[0], SPts[1], radii[0], radii[1], sin, cos, cPoint );
						int leftCnt = getXleft ( ref xPts, LsidePts, SPts[2], SPts[3], radii[2], radii[3], sin, cos, cPoint );
						GetX1 ( ref xPts, upsidePts, Point3.Invalid, Point3.Invalid, float.NaN, float.NaN, sin, cos, cPoint );
						GetX1 ( ref xPts, downsidePts, Point3.Invalid, Point3.Invalid, float.NaN, float.NaN, sin, cos, cPoint );
						// The nudge comes after collecting, so the kept points belong to the
						// position before the nudge.
						cPoint.x += Constants.EPSILON; // Just in case of infinite computation

						// The line is accepted when no straight piece is collinear with it and the
						// crossings pair up evenly.
						if ( leftCnt >= 0 && rightCnt >= 0 && (xPts.Count % 2) == 0 )
						{
							retry = false;
						}

						if ( stuck || cPoint.x >= Xbound )
						{
							retry = false;
						}
					}

					// A line whose retries reached the next line's position is dropped.
					if ( cPoint.x < Xbound )
					{
						result.AddRange ( xPts.Values );
					}
				}
			}
			else
			{
				// This branch handles horizontal lines: direction (1, 0), spacing along y between
				// the lowest and highest points, and only the two sides are intersected.
				float bottomY = APts[0].y;
				float topY = bottomY;

				// Calculating range
				for ( int i = 1; i < APts.Count; ++i )
				{
					if ( APts[i].y < bottomY )
					{
						bottomY = APts[i].y;
					}

					if ( APts[i].y > topY )
					{
						topY = APts[i].y;
					}
				}

				// Example: bottom 0, top 5 and dist 1 give cnt = 5, so lines are placed at y =
				// 1..4.
				cnt = (int) Math.Ceiling ( (topY - bottomY) / dist );

				Point3 vpoint = APts[0];
				vpoint.y = bottomY;
				for ( int i = 1; i < cnt; ++i )
				{
					vpoint.y = bottomY + (i * dist);
					float Ybound = bottomY + ((i + 1) * dist);
					bool stuck = vpoint.y + Constants.EPSILON <= vpoint.y;

					bool retry = true;
					while ( retry )
					{
						xPts.Clear();

						int rightCnt = getXright ( ref xPts, RsidePts, SPts[0], SPts[1], radii[0], radii[1], 0.0f, 1.0f, vpoint );
						int leftCnt = getXleft ( ref xPts, LsidePts, SPts[2], SPts[3], radii[2], radii[3], 0.0f, 1.0f, vpoint );
						vpoint.y += Constants.EPSILON;

						if ( leftCnt >= 0 && rightCnt >= 0 && (xPts.Count % 2) == 0 )
						{
							retry = false;
						}

						if ( stuck || vpoint.y >= Ybound )
						{
							retry = false;
						}
					}

					if ( vpoint.y < Ybound )
					{
						result.AddRange ( xPts.Values );
					}
				}
			}

			return result;
		}

		/// <summary>
		///     Проверяет, является ли точка точкой пересечения отрисовки для плоской стороны
		/// </summary>
		/// <param name="P"> Точка P, относительной которой проводится проверка возможности пересечения, </param>
		/// <param name="cos">Косинус угла между осями Ox и Ov</param>
		/// <param name="sin">Синус угла между осями Ox и Ov</param>
		/// <param name="A"> Начало прямолинейной дуги</param>
		/// <param name="B"> Конец прямолинейной дуги</param>
		/// <param name="T"> Выходная точка пересечения</param>
		/// <param name="qt"> Расстояние от точки P до точки пересечения по оси Ov</param>
		/// Возвращаемое значение:
		/// <br />-1 прямолинейная дуга лежит на оси Ov </br>
		/// 0 нет точек пересечения
		/// 1 есть точка пересечения
		private static int LineXAbs ( Point3 P, float cos, float sin, 
			Point3 A, Point3 B, out Point3 T, out float qt )
		{
			// Point of crossing

			T = Point3.Invalid;
			T.z = 0.0f;

			// Distance of line on hatching axe
			qt = 0.0f;

			float D1, D2;
			D1 = B.x - A.x;
			D2 = B.y - A.y;

			float d1, d2;
			// D = u×AB and d = u×AP, where u = (cos, sin). q = d/D is the hit's position along AB,
			// and qt is the signed distance from P along u. Example: P = (0,0), u = (1,0), A =
			// (2,-1), B = (2,1) give q = 0.5, qt = 2 and T = (2,0).
			float D = cos * D2 - sin * D1;
			d1 = P.x - A.x;
			d2 = P.y - A.y;
			float d = cos * d2 - sin * d1;

			if ( D.IsCloseToZero ( Constants.EPSILON ) )
			{
				if ( d.IsCloseToZero ( Constants.EPSILON ) )
				{
					return -1;
				}

				return 0;
			}

			float q = d / D;
			// Hits up to ε beyond either end are accepted, so a hit at a shared vertex is found by
			// both neighbouring segments.
			if ( q < -Constants.EPSILON || q > (1.0 + Constants.EPSILON) )
			{
				return 0;
			}

			qt = (D1 * d2 - D2 * d1) / D;
			T.x = P.x + qt * cos;
			T.y = P.y + qt * sin;

			return 1;
		}

		/// <summary>
		/// This solves |P + t·u − S|² = r², that is t² + 2·d1·t + |P−S|² − r² = 0, where d is the
		/// quarter discriminant. Example: S = (0,0), r = 1, P = (-2,0), u = (1,0) give d1 = -2 and
		/// d = 1, so qt1 = 3 at (1,0) and qt2 = 1 at (-1,0).
		/// </summary>
		private static int LineXArc ( Point3 P, float cos, float sin,
				 Point3 S, Point3 A, Point3 B, float r,
				 out Point3 T1, out float qt1,
				 out Point3 T2, out float qt2 )
		{
			float k = Constants.EPSILON_SQUARED;
			float D1, D2, d;
			float phiA, phiB, phi;
			bool InA1, InA2;

			T1 = Point3.Invalid;
			T1.z = 0.0f;
			T2 = Point3.Invalid;
			T2.z = 0.0f;
			qt1 = 0.0f;
			qt2 = 0.0f;

			D1 = P.x - S.x;
			D2 = P.y - S.y;
			float d1 = cos * D1 + sin * D2;
			d = d1 * d1 + r * r - D1 * D1 - D2 * D2;
			// A discriminant within EPSILON_SQUARED of zero is treated as a tangent.
			if ( d < -k )
			{
				return 0;
			}

			phiA = ATan2 ( A.y - S.y, A.x - S.x );
			phiB = ATan2 ( B.y - S.y, B.x - S.x );

			if ( d > k )
			{
				d = Sqrt ( d );
				qt1 = -d1 + d;

				T1.x = P.x + qt1 * cos;
				T1.y = P.y + qt1 * sin;

				phi = ATan2 ( T1.y - S.y, T1.x - S.x );
				InA1 = PointInArc ( phiA, phiB, phi );

				qt2 = -d1 - d;

				T2.x = P.x + qt2 * cos;
				T2.y = P.y + qt2 * sin;

				phi = ATan2 ( T2.y - S.y, T2.x - S.x );
				InA2 = PointInArc ( phiA, phiB, phi );

				if ( InA1 )
				{
					if ( InA2 )
					{
						return 2;
					}

					return 1;
				}

				// When only the second hit is on the arc, it is moved into the first slot, so a
				// result of 1 always means T1.
				if ( InA2 )
				{
					T1 = T2;
					T2 = Point3.Invalid;
					qt1 = qt2;
					qt2 = 0.0f;
					return 1;
				}

				return 0;
			}

			// In the tangent case the single root is -d1.
			qt1 = -d1;

			T1.x = P.x + qt1 * cos;
			T1.y = P.y + qt1 * sin;

			phi = ATan2 ( T1.y - S.y, T1.x - S.x );
			if ( PointInArc ( phiA, phiB, phi ) )
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// The arc runs counterclockwise from phiA to phiB and its end angles are excluded. When
		/// phiA is not below phiB, the arc crosses angle 0 and the test is split into two ranges.
		/// </summary>
		private static bool PointInArc ( float phiA, float phiB, float phi )
		{
			phi = AngleUtils.AngleWrapTo2Pi ( phi );
			phiA = AngleUtils.AngleWrapTo2Pi ( phiA );
			phiB = AngleUtils.AngleWrapTo2Pi ( phiB );

			if ( phiA < phiB )
			{
				return phiA < phi && phi < phiB;
			}

			return phiA < phi && phi <= Constants.TWO_PI || 0.0f < phi && phi < phiB;
		}

		#region Calculate Intersection

		/// <summary>
		/// Each GetX returns the number of hits it added, or -1 when the line lies along one of its
		/// straight pieces; the arc tests never give -1.
		/// </summary>
		private delegate int GetX ( ref SortedDictionary<float, Point3> xPts, Point3[] pts,
			Point3 s1, Point3 s2, float r1, float r2,
			float sin, float cos, Point3 p );

		/// <summary>
		/// This tests the single segment pts[0]–pts[1], used for the top and bottom edges; the arc
		/// arguments are not read.
		/// </summary>
		private static int GetX1 ( ref SortedDictionary<float, Point3> xPts, Point3[] pts,
			Point3 s1, Point3 s2, float r1, float r2,
			float sin, float cos, Point3 p )
		{
			Point3 T;
			float qT;
			switch ( LineXAbs ( p, cos, sin, pts[0], pts[1], out T, out qT ) )
			{
				case -1:
					return -1;

				case 0:
					return 0;

				case 1:
					AddToSdict ( ref xPts, qT, T );

					return 1;
			}

			return -1;
		}

		/// <summary>
		/// A cut side is made of two segments, pts[0]–pts[1] and pts[1]–pts[2]. An early -1 leaves
		/// the hits already added, and the caller clears them before the next try.
		/// </summary>
		private static int GetX2 ( ref SortedDictionary<float, Point3> xPts, Point3[] pts,
			Point3 s1, Point3 s2, float r1, float r2,
			float sin, float cos, Point3 p )
		{
			Point3 T;
			float qT;
			int res = 0;

			switch ( LineXAbs ( p, cos, sin, pts[0], pts[1], out T, out qT ) )
			{
				case -1:
					return -1;

				case 1:
					AddToSdict ( ref xPts, qT, T );
					++res;

					break;
			}

			switch ( LineXAbs ( p, cos, sin, pts[1], pts[2], out T, out qT ) )
			{
				case -1:
					return -1;

				case 1:
					AddToSdict ( ref xPts, qT, T );
					++res;

					break;
			}

			return res;
		}

		/// <summary>
		/// A bent side is the arc pts[0]–pts[1] about s1, the segment pts[1]–pts[2], and the arc
		/// pts[2]–pts[3] about s2.
		/// </summary>
		private static int GetX3 ( ref SortedDictionary<float, Point3> xPts, Point3[] pts,
			Point3 s1, Point3 s2, float r1, float r2,
			float sin, float cos, Point3 p )
		{
			Point3 T, T1, T2;
			float qT, qT1, qT2;
			int res = 0;

			switch ( LineXArcSort ( p, cos, sin, s1, pts[0], pts[1], r1, out T, out qT, out T2, out qT2 ) )
			{
				case 1:
					AddToSdict ( ref xPts, qT, T );
					++res;

					break;

				case 2:
					AddToSdict ( ref xPts, qT, T );
					AddToSdict ( ref xPts, qT2, T2 );
					res += 2;

					break;
			}

			switch ( LineXAbs ( p, cos, sin, pts[1], pts[2], out T, out qT1 ) )
			{
				case -1:
					return -1;

				case 1:
					AddToSdict ( ref xPts, qT1, T );
					++res;

					break;
			}

			switch ( LineXArcSort ( p, cos, sin, s2, pts[2], pts[3], r2, out T1, out qT1, out T2, out qT2 ) )
			{
				case 1:
					AddToSdict ( ref xPts, qT1, T1 );
					++res;

					break;

				case 2:
					AddToSdict ( ref xPts, qT1, T1 );
					AddToSdict ( ref xPts, qT2, T2 );
					res += 2;

					break;
			}

			return res;
		}

		/// <summary>
		/// A full side is the arc pts[0]–pts[1] about s1, four segments from pts[1] to pts[5], and
		/// the arc pts[5]–pts[6] about s2.
		/// </summary>
		private static int GetX6 ( ref SortedDictionary<float, Point3> xPts, Point3[] pts,
			Point3 s1, Point3 s2, float r1, float r2,
			float sin, float cos, Point3 p )
		{
			Point3 T, T1, T2;
			float qT, qT1, qT2;
			int res = 0;

			// a
			switch ( LineXArcSort ( p, cos, sin, s1, pts[0], pts[1], r1, out T1, out qT1, out T2, out qT2 ) )
			{
				case 1:
					AddToSdict ( ref xPts, qT1, T1 );
					++res;

					break;

				case 2:
					AddToSdict ( ref xPts, qT1, T1 );
					AddToSdict ( ref xPts, qT2, T2 );
					res += 2;

					break;
			}

			// b
			switch ( LineXAbs ( p, cos, sin, pts[1], pts[2], out T, out qT ) )
			{
				case -1:
					return -1;

				case 1:
					AddToSdict ( ref xPts, qT, T );
					++res;

					break;
			}

			// c
			switch ( LineXAbs ( p, cos, sin, pts[2], pts[3], out T, out qT ) )
			{
				case -1:
					return -1;

				case 1:
					AddToSdict ( ref xPts, qT, T );
					++res;

					break;
			}

			// d
			switch ( LineXAbs ( p, cos, sin, pts[3], pts[4], out T, out qT ) )
			{
				case -1:
					return -1;

				case 1:
					AddToSdict ( ref xPts, qT, T );
					++res;

					break;
			}

			// e
			switch ( LineXAbs ( p, cos, sin, pts[4], pts[5], out T, out qT ) )
			{
				case -1:
					return -1;

				case 1:
					AddToSdict ( ref xPts, qT, T );
					++res;

					break;
			}

			// f
			switch ( LineXArcSort ( p, cos, sin, s2, pts[5], pts[6], r2, out T1, out qT1, out T2, out qT2 ) )
			{
				case 1:
					AddToSdict ( ref xPts, qT1, T1 );
					++res;

					break;

				case 2:
					AddToSdict ( ref xPts, qT1, T1 );
					AddToSdict ( ref xPts, qT2, T2 );
					res += 2;

					break;
			}

			return res;
		}

		private static float ProjectToLine ( Point3 pt, float Ycoord, float cotg )
		{
			return pt.x - (pt.y - Ycoord) * cotg;
		}

		private static void AddToSdict ( ref SortedDictionary<float, Point3> xPts, float q, Point3 t )
		{
			// Keys failing IsValid are dropped, and for an equal key under the dictionary's
			// comparer the first point stays; two hits at a shared vertex thus become one key and
			// leave an odd count.
			if ( q.IsValid() && !xPts.ContainsKey ( q ) )
			{
				xPts.Add ( q, t );
			}
		}

		/// <summary>
		///     Возвращает первую, вторую, шестую и седьмую точки из списка координат
		/// </summary>
		/// <param name="pts"> Список точек </param>
		/// <returns> Первую, вторую, шестую и седьмую точки списка </returns>
		private static Point3[] Get4points ( List<Point3> pts )
		{
			// Points 2 to 4 are skipped, so the straight part of a bent side becomes one segment
			// from point 1 to point 5.
			return new Point3[] { pts[0], pts[1], pts[5], pts[6] };
		}

		/// <summary>
		/// The arc ends are passed with a before b counterclockwise, as PointInArc expects. An arc
		/// of π or more is thereby taken as the shorter arc between the same ends.
		/// </summary>
		private static int LineXArcSort ( Point3 P, float cos, float sin,
			Point3 S, Point3 A, Point3 B, float r,
			out Point3 T1, out float qt1,
			out Point3 T2, out float qt2 )
		{
			/*
             * Проверяем пересечение тонко заполняющей линии ( t ), проходящей через точку p, с совокупностью дуги ( q ) 
             * и отрезка, идущих по порядку начиная от начала и до конца.
             */
			Point3 a, b;

			// Сортировка точек
			// Вычисление условий обработки точек
			// the arc runs anticlockwise from a to b the short way, also across the angle 0
			if ( AngleUtils.AngleWrapTo2Pi ( Math2D.GetAngleFromXAxis ( S, B ) - Math2D.GetAngleFromXAxis ( S, A ) ) < Constants.PI )
			{
				a = A;
				b = B;
			}
			else
			{
				a = B;
				b = A;
			}

			/* Проверка пересечения тонко заполняющей линии ( t ),
             проходящей через точку p, с дугой(A, B) с центром(S) радиуса r */
			return LineXArc (
				P, cos, sin,
				S, a, b, r,
				out T1, out qt1,
				out T2, out qt2 );
		}

		#endregion
	}
}

using QUADATO.Harness.MathLib.Extensions;
using System;

namespace QUADATO.Harness.MathLib.Utils
{
    /// <summary>
    /// třída pro usnadnění převodu úhlů na různé typy vyjádření a zpět
    /// </summary>
    public static class AngleUtils
    {
        /// <summary>
        /// převod triviální
        /// </summary>
        /// <param name="degrees">stupně</param>
        /// <returns>radiány</returns>
        public static float DegreesToRadians(float degrees) =>
            degrees * MathUtils.DegToRad;

        /// <summary>
        /// převod triviální
        /// </summary>
        /// <param name="radians">radiány</param>
        /// <returns>stupně</returns>
        public static float RadiansToDegrees(float radians) =>
            radians * MathUtils.RadToDeg;

        /// <summary>
        /// floatový ekvivalent k metodě AngleWrapTo2Pi
        /// </summary>
        /// <param name="angle">úhel</param>
        public static float AngleWrapTo2Pi(float angle) =>
            MathUtils.Mod(angle, MathUtils.TwoPi);

        /// <summary>
        /// doublový ekvivalent k metodě AngleWrapTo2Pi
        /// </summary>
        /// <param name="angle">úhel</param>
        public static double AngleWrapTo2Pi(double angle) =>
            MathUtils.Mod(angle, 2 * Math.PI);

        /// <summary>
        /// převede počáteční a koncový úhel na velikost sektoru mezi nimi
        /// </summary>
        /// <param name="startAngle">počáteční úhel</param>
        /// <param name="endAngle">koncový úhel</param>
        /// <returns>velikost vrchlíku</returns>
        public static float AngleOfSectorIn2PI(float startAngle, float endAngle)
        {
            var endAngleTmp = endAngle - startAngle;
            if (endAngleTmp < 0)
                endAngleTmp += MathUtils.TwoPi;
            return endAngleTmp;
        }

        /// <summary>
        /// Převádí libovolnou míru úhlu do intervalu &lt;0, 2PI)
        /// </summary>
        public static float ToAngleIn2PI(float angle)
        {
            return (float)(angle - Math.Floor(angle / MathUtils.TwoPi) * MathUtils.TwoPi);
        }

        /// <summary>
        /// převádí jakýkoliv úhel do intervalu &lt;-PI, PI)
        /// </summary>
        /// <param name="angle">úhel</param>
        public static float AngleWrapToPi(float angle)
        {
            angle = AngleWrapTo2Pi(angle);

            return angle < MathUtils.Pi ? angle : angle - MathUtils.TwoPi;
        }

        /// <summary>
        /// vrací nejmenší rozdíl, pod kterým je úhel mohutnice angle2 vidět z angle1
        /// přičemž znamínko udává, jestli ho uvidím pootočení na jednu či druhou stranu
        /// </summary>
        /// <param name="angle1">úhel první</param>
        /// <param name="angle2">úhel druhý</param>
        /// <returns>minimální úhel natočení pod kterým je angle2 vidět z angle1</returns>
        public static float GetMinimalAngleDifference(float angle1, float angle2)
        {
            var angleDiff = angle2 - angle1;
            return float.IsNaN(angleDiff) ? 0 : Math.Sign(Math.Sin(angleDiff)) * Math.Abs(AngleWrapToPi(angleDiff));
        }

        /// <summary>
        /// vrací úhel, který bod svírá s kladnou x poloosou
        /// </summary>
        /// <param name="vector">bod pro který chceme zjistit úhel svírný s kladnou x poloosou</param>
        /// <returns>hodnota v intervalu &lt;-PI, PI&gt;</returns>
        public static float GetAngle(Vector2 vector) => (float)Math.Atan2(vector.Y, vector.X);

        /// <summary>
        /// vrací úhel, který bod svírá s kladnou x poloosou
        /// </summary>
        /// <param name="point">bod pro který chceme zjistit úhel svírný s kladnou x poloosou</param>
        /// <returns>hodnota v intervalu &lt;-PI, PI&gt;</returns>
        public static float GetAngle(Point2 point) => (float)Math.Atan2(point.y, point.x);

        /// <summary>
        /// vrací minimální odklon druhé osy od první
        /// v rozmezí (-PI, PI&gt;
        /// </summary>
        /// <param name="axis">první osa</param>
        /// <param name="angle">druhá osa</param>
        /// <returns></returns>
        public static float MinDiffAngleOrient(float axis, float angle)
        {
            var difference = AngleWrapTo2Pi(angle - axis);
            return difference > Math.PI ? -(MathUtils.TwoPi - difference) : difference;
        }

        /// <summary>
        /// Vrací kvadrant pro daný úhel
        /// </summary>
        /// <param name="angle">Úhel</param>
        /// <returns>Počet kvadrantu pro daný úhel</returns>
        public static int Quadrant(float angle)
        {
            angle = AngleWrapTo2Pi(angle);

            if (angle >= 0 && angle < MathUtils.PiHalf)
                return 1;
            if (angle >= MathUtils.PiHalf && angle < MathUtils.Pi)
                return 2;
            if (angle >= MathUtils.Pi && angle < 3 * MathUtils.PiHalf)
                return 3;

            return 4;
        }

        /// <summary>
        /// Vrací kvadrant pro daný úhel (v uzavreném intervalu)
        /// </summary>
        /// <param name="angle">Úhel</param>
        /// <returns>Počet kvadrantu pro daný úhel</returns>
        public static int QuadrantReverse(float angle)
        {
            angle = AngleWrapTo2Pi(angle);

            if (angle > 0 && angle <= MathUtils.PiHalf)
                return 1;
            if (angle > MathUtils.PiHalf && angle <= MathUtils.Pi)
                return 2;
            if (angle > MathUtils.Pi && angle <= 3 * MathUtils.PiHalf)
                return 3;

            return 4;
        }

        /// <summary>
        /// Spočítá radiány x, y, z os na stupně x, y, z os
        /// </summary>
        /// <param name="radians"></param>
        /// <returns></returns>
        public static Vector3 RadiansToDegrees(Vector3 radians) => radians * MathUtils.RadToDeg;

        /// <summary>
        /// Spočítá orientovaný úhel mezi dvěma vektory v rozmezí &lt;-PI, PI&gt;
        /// </summary>
        /// <param name="a">Vektor a</param>
        /// <param name="b">Vektor b</param>
        /// <param name="n">Normála na rovinu, ve které se ptáme na orientaci úhlu a a b</param>
        /// <returns></returns>
        public static float CalculateSignedAngle(Vector3 a, Vector3 b, Vector3 n)
        {
            a.Normalize();
            b.Normalize();
            n.Normalize();

            var sin = Vector3.Cross(a, b).Length / (a.Length * b.Length);

            var cos = a.DotProduct(b) / (a.Length * b.Length);

            var result = (float)Math.Atan2(sin, cos);
            if (n.DotProduct(Vector3.Cross(a, b)) < 0)
                result = -result;
            return result;
        }
    }
}

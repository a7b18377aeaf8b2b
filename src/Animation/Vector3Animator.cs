/*
 * Moves a vector in a straight line from start to target, with the progress eased by smootherstep.
 */
namespace QUADATO.Harness.MathLib.Animation
{
	public class Vector3Animator : Animator<Vector3>
	{
		protected override Vector3 Interpolate(Vector3 startValue, Vector3 targetValue, float amount)
		{
			return startValue + (targetValue - startValue) * SmootherFactor(amount);
		}
	}
}

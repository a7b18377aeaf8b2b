/*
 * Eases a float from its start to its target value along the smootherstep curve.
 */
namespace QUADATO.Harness.MathLib.Animation
{
	public class FloatAnimator : Animator<float>
	{
		protected override float Interpolate(float startValue, float targetValue, float amount)
		{
			return startValue + (targetValue - startValue) * SmootherFactor(amount);
		}
	}
}

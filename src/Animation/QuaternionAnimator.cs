/*
 * Animates an orientation by spherical interpolation between two quaternions. The base animator's
 * progress is eased by the smootherstep factor before it reaches Slerp.
 */
namespace QUADATO.Harness.MathLib.Animation
{
	public class QuaternionAnimator : Animator<Quaternion>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the Animator.
		/// </summary>
		public QuaternionAnimator() 
			: base()
		{
            // The base constructor leaves default(Quaternion) in these values, so they are
            // replaced with Identity to give Slerp a real starting orientation. Setting Duration
            // also resets the elapsed time.
            this.Duration = 1.0f;
            this.StartValue = Quaternion.Identity;
			this.TargetValue = Quaternion.Identity;
			this.ResultValue = Quaternion.Identity;           
		}

		#endregion

		protected override Quaternion Interpolate(Quaternion startOrientation, Quaternion targetOrientation, float amount)
		{
			return Quaternion.Slerp(SmootherFactor(amount), startOrientation, targetOrientation, true);
		}
	}
}

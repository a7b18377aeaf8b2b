using System;

namespace QUADATO.Harness.MathLib.Animation
{
	public abstract class Animator<TValue>
	{
		#region Fields

		private float duration;

		private float elapsedTime;

		private TValue target;

		#endregion

		#region Protected methods

		/// <summary>
		/// Interpolate expression.
		/// </summary>
		/// <param name="startValue"> The start value.</param>
		/// <param name="targetValue">The target value.</param>
		/// <param name="amount">The amount.</param>
		/// <returns>Interpolated value.</returns>
		protected abstract TValue Interpolate(TValue startValue, TValue targetValue, float amount);

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the Animator.
		/// </summary>
		public Animator()
		{
			Duration = 1.0f;
			StartValue = default(TValue);
			TargetValue = default(TValue);
			ResultValue = default(TValue);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the duration of the animation in seconds.
		/// </summary>
		/// <value>The duration.</value>
		public float Duration
		{
			get { return this.duration; }
			protected set
			{
				this.duration = value;
				this.elapsedTime = 0;
			}
		}



		/// <summary>
		/// Gets the start value.
		/// </summary>
		/// <value>The start value.</value>
		public TValue StartValue { get; protected set; }

		/// <summary>
		/// Gets the target value.
		/// </summary>
		/// <value>The target value.</value>
		public TValue TargetValue {
			get { return this.target; }
			protected set
			{
				this.target = value;
				this.elapsedTime = 0;
			}
		}

		/// <summary>
		/// Gets the result value.
		/// </summary>
		/// <value>The result value.</value>
		public TValue ResultValue { get; protected set; }

		/// <summary>
		/// Gets the current amount.
		/// </summary>
		/// <value>The current amount.</value>
		public float CurrentAmount
		{
			get { return this.Duration > 0 ? this.elapsedTime / this.Duration : 1f; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is animating.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is animating; otherwise, <c>false</c>.
		/// </value>
		public bool IsAnimating { get; private set; }

		#endregion

		#region Main methods

		/// <summary>
		/// Starts the specified animation.
		/// </summary>
		/// <param name="startValue">The start value.</param>
		/// <param name="targetValue">The target value.</param>
		/// <param name="duration">The duration.</param>
		public void Start(TValue startValue, TValue targetValue, float duration)
		{
			this.StartValue = startValue;

			this.TargetValue = targetValue;
			this.Duration = duration;
			this.IsAnimating = true;
		}

		/// <summary>
		/// Stops this instance.
		/// </summary>
		public void Stop()
		{
			this.IsAnimating = false;
		}

		/// <summary>
		/// Updates this instance.
		/// </summary>
		public void Update(float dt)
		{
            if (this.IsAnimating)
			{
				this.elapsedTime += dt;
				
				if (this.elapsedTime > this.Duration)
				{
					this.elapsedTime = this.Duration;
					this.IsAnimating = false;
				}
				this.ResultValue = this.Interpolate(this.StartValue, this.TargetValue, this.CurrentAmount);
			}
		}
		#endregion

		#region Static methods

		protected static float SmootherFactor(float amount)
		{
			return amount * amount * amount * (amount * (6f * amount - 15f) + 10f);
		}

		protected static float SmoothFactor(float amount)
		{
			return amount * amount * (3f - 2f * amount);
		}

		protected static float SinerpFactor(float amount)
		{
			return (float)Math.Sin(amount * Math.PI * 0.5);
		}

		#endregion

	}
}

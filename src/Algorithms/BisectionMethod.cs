using System;

namespace QUADATO.Harness.MathLib.Algorithms
{
	class BisectionMethod
	{
		/// <summary>
		/// Finds the root of a monoton increasing or decreasing function using the bisection method.
		/// The region has to be chossen so that a change of sign occurs between the lower and
		/// the upper endpoint.
		/// </summary>
		/// <param name="Function">The function expressed as a lambda function: x => F(x)</param>
		/// <param name="LowerEndpoint">The lower bound of the parameter</param>
		/// <param name="UpperEndpoint">The upper bound of the parameter</param>
		/// <param name="Epsilon">The epsilon with which the algorithm is finished</param>
		/// <returns></returns>
		public static double SolveFunction(Func<double, double> Function, double LowerEndpoint, double UpperEndpoint, double Epsilon)
		{
			double valueAtLowerEndPoint = Function(LowerEndpoint), valueAtUpperEndpoint = Function(UpperEndpoint);
			if (valueAtLowerEndPoint * valueAtUpperEndpoint >= 0)
				return Double.NaN;

			bool slopeIsIncreasing = false;		// indicates whether the function's slope is decreasing or increasing
			if (valueAtLowerEndPoint < valueAtUpperEndpoint)
				slopeIsIncreasing = true;

			double Region = UpperEndpoint - LowerEndpoint;
			double RegionCenter = LowerEndpoint + 0.5 * Region;

			if (Region < Epsilon)
				return RegionCenter;

			double lastValueAtPrediction = Function(LowerEndpoint), valueAtPrediction = Function(RegionCenter);
			double difference = Math.Abs(lastValueAtPrediction - valueAtPrediction);

			while (Region >= Epsilon)
			{
				if (valueAtPrediction > 0)
				{
					// Positive => take the lower half by using the new value as the upper bound
					// unless the slope of the graph is decreasing, then we have to take the upper half
					if (slopeIsIncreasing)
						UpperEndpoint = RegionCenter;
					else
						LowerEndpoint = RegionCenter;
				}
				else
				{
					// Negative => take the upper half
					// unless the slope of the graph is decreasing, then we have to take the lower half
					if (slopeIsIncreasing)
						LowerEndpoint = RegionCenter;
					else
						UpperEndpoint = RegionCenter;
				}

				Region = UpperEndpoint - LowerEndpoint;
				RegionCenter = LowerEndpoint + 0.5 * Region;

				lastValueAtPrediction = valueAtPrediction;
				valueAtPrediction = Function(RegionCenter);
				difference = Math.Abs(lastValueAtPrediction - valueAtPrediction);
			}

			return RegionCenter;
		}
	}
}

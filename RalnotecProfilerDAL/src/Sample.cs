using System;

namespace Ralnotec.Profiler.DAL
{
	/// <summary>
	/// One measured point; both values are rounded to 4 places when set, for example 0.123456 is
	/// stored as 0.1235.
	/// </summary>
	public class Sample
	{
		const int kPosDecPlaces = 4;
		const int kDisplDecPlaces = 4;
		double _position;
		double _displacement;


		/// <summary>
		/// Create a sample
		/// </summary>
		public Sample(){ }

		/// <summary>
		/// Goes through the setters, so rounding also applies here.
		/// </summary>
		public Sample(double position, double displacement)
		{
			Displacement = displacement;
			Position = position;
		}

		/// <summary>
		/// Gets and sets the position of this sample in the revolution - between 0 and 1.0000 - set to 4 decimal places
		/// </summary>
		public double Position
		{
			get { return _position; }
			set { _position = Math.Round(value, kPosDecPlaces); }
		}


		/// <summary>
		/// Gets and sets the measured displacement of this sample - set to 4 decimal places
		/// </summary>
		public double Displacement
		{
			get { return _displacement; }
			set { _displacement = Math.Round(value, kDisplDecPlaces); }
		}

		/// <summary>
		/// Rise over run between two samples; equal positions give a zero divisor, producing
		/// Infinity or NaN, which is why duplicates are removed elsewhere.
		/// </summary>
		public static double CalculateSlope(Sample startSample, Sample endSample) {
			double slope = (endSample.Displacement - startSample.Displacement) / (endSample.Position - startSample.Position);
			return slope;
		}

	}
}

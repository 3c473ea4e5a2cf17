namespace Ralnotec.Profiler.DAL
{
	/// <summary>
	/// One bar of a bar recording, with its position span and its displacement range.
	/// </summary>
	public class Bar
	{
		public int Sequence;
		private double _minDispl;
		private double _maxDispl;
		public double StartPos;
		public double EndPos;

		/// <summary>
		/// TIR - Minimum Displacement value
		/// </summary>
		public double MinDispl
		{
			get { return _minDispl; }
			set { _minDispl = value; }
		}

		/// <summary>
		/// TIR - Maximum Displacement
		/// </summary>
		public double MaxDispl
		{
			get { return _maxDispl; }
			set { _maxDispl = value; }
		}

		/// <summary>
		/// A bar's displacement is taken as its maximum; every bar-to-bar and TIR figure uses this
		/// value.
		/// </summary>
		public double Displ
		{
			get { return _maxDispl; }
		}
	}
}

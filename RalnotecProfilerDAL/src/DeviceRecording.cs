using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotec.Profiler.DAL
{
	/// <summary>
	/// Device Recording Class
	/// </summary>
	public class DeviceRecording
	{
		public Guid ID;
		public Guid RecordingGroupID = Guid.Empty;
		public string DeviceID;
		public string MachineName;
		public string FolderName;
		public DateTime RecordingDatetimeStart;
		public DateTime RecordingDatetimeEnd;
		public DateTime RecordingDatetimeCreated;
		public DateTime? RecordingDatetimeLastSaved;
		public string RecordingNotes;
		public List<Sample> RecordingSamples = new List<Sample>();
		public List<Bar> Bars = new List<Bar>();
		public eRecordingType RecordingType;
		public int? AutostopBarCount;
		public double? AutostopCircumference;
		public bool MeasuredExactlyOneRevolution;
		public string UserCreatedBy;
		public double MinSensorDisplacement;
		public double MaxSensorDisplacement;

		/// <summary>
		/// Assign a GUID for this new recording when it is created
		/// </summary>
		public DeviceRecording()
		{
			// A new ID and creation time on every construction, including when an instance is
			// built while reading from a file.
			ID = Guid.NewGuid();
			RecordingDatetimeCreated = DateTime.Now;
			RecordingDatetimeLastSaved = null;
			RecordingNotes = "";
			UserCreatedBy = "";
			// Create list of Samples for the recording's samples
			RecordingSamples = new List<Sample>();
		}



		/// <summary>
		/// Gets the MaxBarToBar displacement
		/// </summary>
		public double MaxBarToBar {
			get {
				// Returns 0 for recordings that are not bar recordings.
				if (RecordingType != eRecordingType.Bars) return 0;

				var maxBarToBar = 0.0;

				int startBar;
				int endBar;
				maxBarToBar = GetMaxBarToBarDetails(out startBar, out endBar);
				return maxBarToBar;
			}
		}

		/// <summary>
		/// The last bar wraps to bar 0 only for a full revolution; otherwise it pairs with itself,
		/// which gives 0. Example: Displ 1, 4, 2 on a full revolution gives pairs 3, 2 and 1, so
		/// the result is 3 with bars 0 and 1.
		/// </summary>
		public double GetMaxBarToBarDetails(out int StartBar, out int EndBar) {
			var maxBarToBar = 0.0;
			var startBar = 0;
			var endBar = 0;

			for (int BarCount = Bars.Count, i = 0; i < BarCount; i++) {
				int next = i + 1;

				if (next == BarCount) {
					if (MeasuredExactlyOneRevolution)
						next = next % BarCount;
					else next = i;
				}
				// The strict greater-than keeps the first pair when several pairs tie.
				if (Math.Abs(Bars[i].Displ - Bars[next].Displ) > maxBarToBar) {
					maxBarToBar = Math.Abs(Bars[i].Displ - Bars[next].Displ);
					startBar = i;
					endBar = next % BarCount;
				}
			}
			StartBar = startBar;
			EndBar = endBar;
			return maxBarToBar;
		}


		/// <summary>
		/// Gets the MeanBarToBar displacement
		/// </summary>
		public double MeanBarToBar {
			get {
				var meanBarToBar = 0.0;
				if (RecordingType != eRecordingType.Bars) return 0;

				var barToBarList = new List<double>();
				// Without a full revolution there are Count minus 1 pairs; with one, Count pairs.
				for (int BarCount = Bars.Count, i = 0; i < BarCount; i++) {
					int next = i + 1;
					if (next < BarCount) {
						barToBarList.Add(Math.Abs(Bars[i].Displ - Bars[next].Displ));
					}
					else {
						if (MeasuredExactlyOneRevolution) {
							barToBarList.Add(Math.Abs(Bars[i].Displ - Bars[0].Displ));			// last gets added here. Get first and compare last to first...
						}
					}
				}
				// An empty list, for example with no bars, or one bar on a partial revolution, gives
				// 0 as the max and TIR figures do.
				if (barToBarList.Count > 0) meanBarToBar = barToBarList.Average(i => i);
				return meanBarToBar;
			}
		}


		/// <summary>
		/// Gets the TIR displacement details for the recording.
		/// For sensor readings, this is Min to Max of the displacement of this revolution
		/// For Bars, this is Min to Max recorded on the recordings Bars
		/// </summary>
		public double GetTIRDetailsForBarRecording(out Bar minBar, out Bar maxBar) {
			double TIRDisplacement;
			// Only bar recordings are accepted; other types throw instead of returning 0.
			if (RecordingType != eRecordingType.Bars)
				throw new ApplicationException("GetTIRDetailsForBarRecording(): Not a Bar Recording.");

			// The TIR is calculated on the spot.
			// This is done because we now have the values within each Bar that we can easily look at
			// We do not have to look at all the samples to see which are the min and maxes within here
			if (Bars.Count == 0) {
				minBar = null;
				maxBar = null;
				TIRDisplacement = 0;
			}
			else {
				minBar = GetMinBar();
				maxBar = GetMaxBar();
				if (minBar == null || maxBar == null)
					throw new ApplicationException("GetTIRDetailsForBarRecording(): No Min/Max bars found.");
				// The result is max minus min of Displ, for example 4 minus 1 gives 3; no bars
				// gives 0 with both outs null.
				TIRDisplacement = Math.Abs(minBar.Displ - maxBar.Displ);
			}
			return TIRDisplacement;
		}


		/// <summary>
		/// Gets the minimum displacement of the samples in this recording
		/// </summary>
		public double MinDisplacement {
			get {
				// Find the minimum displacement sample
				var minDisplacement = double.MaxValue;
				// With no samples the result is 0, not MaxValue.
				foreach (var sample in RecordingSamples) {
					if (sample.Displacement < minDisplacement)
						minDisplacement = sample.Displacement;
				}
				// If no minimum value was found, return 0.0 
				return minDisplacement == double.MaxValue ? 0.0 : minDisplacement;
			}
		}


		/// <summary>
		/// Gets the maximum diplacement of the samples in this recording
		/// </summary>
		public double MaxDisplacement {
			get {
				// Find the maximum diplacement sample
				var maxDisplacement = double.MinValue;
				// With no samples the result is 0, not MinValue.
				foreach (var sample in RecordingSamples) {
					if (sample.Displacement > maxDisplacement)
						maxDisplacement = sample.Displacement;
				}
				// If no maximum diplacement was found, return 0.0
				return maxDisplacement == double.MinValue ? 0.0 : maxDisplacement;
			}
		}


		public Bar GetMinBar() {
			// Find the minimum displacement bar
			Bar foundBarSoFar = null;
			foreach (var bar in Bars) {
				// The first bar holding the lowest value wins ties.
				if (foundBarSoFar == null || bar.Displ < foundBarSoFar.Displ) {
					foundBarSoFar = bar;
				}
			}
			// If no minimum diplacement bar was found, return null
			return foundBarSoFar;
		}

		public Bar GetMaxBar() {
			// Find the maximum displacement bar
			Bar foundBarSoFar = null;
			foreach (var bar in Bars) {
				// The first bar holding the highest value wins ties.
				if (foundBarSoFar == null || bar.Displ > foundBarSoFar.Displ) {
					foundBarSoFar = bar;
				}
			}
			// If no maximum diplacement bar was found, return null
			return foundBarSoFar;
		}


		/// <summary>
		/// Returns the position of total distance travelled but assumes no back-slips
		/// </summary>
		public double TotalDistanceTravelled {
			get {
				// Find the maximum Position in the recording
				var totalDistanceTravelled = 0.0;
				// Takes the largest position reached, never below 0.
				foreach (var sample in RecordingSamples) {
					if (sample.Position > totalDistanceTravelled)
						totalDistanceTravelled = sample.Position;
				}
				return totalDistanceTravelled;
			}
		}


		/// <summary>
		/// Returns the position of total distance travelled by adding up all rises and falls in distance
		/// </summary>
		public double TotalDistanceTravelledActual {
			get {
				var totalDistanceTravelled = 0.0;

				// Throws for any recording that has samples, and returns 0 only when there are
				// none.
				for (int i = 0; i < RecordingSamples.Count; i++) {
					throw new NotImplementedException("TotalDistanceTravelledActual() not implemented");
				}
				return totalDistanceTravelled;
			}
		}

		/// <summary>
		/// Of each run of equal positions only the last sample is kept; the return value is the
		/// number removed. Example: positions 0.1, 0.1, 0.2 leave 0.1, 0.2 and return 1.
		/// </summary>
		public int RemoveDuplicatePositions() {
			var t = 0;
			var n = 0;
			// No advance after a removal, so the next sample is compared with the new neighbour at
			// the same index.
			while (t < RecordingSamples.Count - 1) {
				if (RecordingSamples[t].Position == RecordingSamples[t + 1].Position) {
					RecordingSamples.RemoveAt(t);
					n++;
				}
				else {
					t++;
				}
			}
			return n;
		}

		public override string ToString() {
			var returnValue = "";

			if (string.IsNullOrEmpty(MachineName)) {
				// Without a machine name the ID is shown so entries stay distinct.
				returnValue = "<ID " + ID + ">";
			}
			else {
				returnValue = MachineName + " " + RecordingDatetimeCreated.ToShortDateString() + " " + RecordingDatetimeCreated.ToShortTimeString();

				// Shows the autostop count, which may be empty and may differ from the number of
				// Bars.
				if (RecordingType == eRecordingType.Bars) returnValue += " (" + AutostopBarCount + " Bars)";
			}
			return returnValue;
		}
	}
}

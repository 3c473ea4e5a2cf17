/*
 * Keeps a list of notes and returns them, or just their text, ordered by display sequence.
 */
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
	public class DeviceNotesDatastore
	{
		public List<DeviceNote> DeviceNotes;

		public DeviceNotesDatastore() {
			DeviceNotes = new List<DeviceNote>();
		}

		public List<DeviceNote> GetNotesInSequence() {
			// Sorting a copy leaves the stored list in its own order.
			var deviceNotesInSequence = new List<DeviceNote>(DeviceNotes);

			// The sort is unstable, so notes sharing a sequence number, such as the default 0, may
			// come out in either order.
			deviceNotesInSequence.Sort(delegate(DeviceNote x, DeviceNote y) {
				if (x.DisplaySequence < y.DisplaySequence) return -1;
				else if (x.DisplaySequence == y.DisplaySequence) return 0;
				else return 1;
			});

			return deviceNotesInSequence;
		}

		public List<string> GetNotesTextInSequence() {
			var deviceNotesInSequence = GetNotesInSequence();
			var intermediateList = new List<string>();

			foreach (var deviceNote in deviceNotesInSequence)
				intermediateList.Add(deviceNote.Note);
			
			return intermediateList;
		}
	}
}

/*
 * Wraps a list of recordings, which starts out empty.
 */
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
	public class DeviceRecordingDatastore
	{
		public List<DeviceRecording> Recordings;

		public DeviceRecordingDatastore() {
			Recordings = new List<DeviceRecording>();
		}
	}
}

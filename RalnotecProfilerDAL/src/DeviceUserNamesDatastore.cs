/*
 * Keeps a list of users and returns them, or just their names, ordered by display sequence.
 */
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
	public class DeviceUserNamesDatastore
	{
		public List<DeviceUser> DeviceUserNames;

		public DeviceUserNamesDatastore() {
			DeviceUserNames = new List<DeviceUser>();
		}

		public List<DeviceUser> GetDeviceUsersInSequence() {
			// Sorting a copy leaves the stored list in its own order.
			var deviceUserNamesInSequence = new List<DeviceUser>(DeviceUserNames);

			// The sort is unstable, so users sharing a sequence number, such as the default 0, may
			// come out in either order.
			deviceUserNamesInSequence.Sort(delegate(DeviceUser x, DeviceUser y) {
				if (x.DisplaySequence < y.DisplaySequence) return -1;
				else if (x.DisplaySequence == y.DisplaySequence) return 0;
				else return 1;
			});

			return deviceUserNamesInSequence;
		}

		public List<string> GetDeviceUserNamesInSequence() {
			var deviceUsersInSequence = GetDeviceUsersInSequence();
			var userslist = new List<string>();

			foreach (var user in deviceUsersInSequence)
				userslist.Add(user.Name);
			return userslist;
		}
	}
}

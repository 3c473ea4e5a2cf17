/*
 * Keeps a list of machines and lists each folder name they use once.
 */
using System;
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
	public class DeviceMachineDatastore
	{
		public List<DeviceMachine> Machines;

		public DeviceMachineDatastore()
		{
			Machines = new List<DeviceMachine>();
		}

		public List<string> GetFolders()
		{
			var folders = new List<string>();
			// Folders come out in first-seen order, without sorting.
			foreach (var machine in Machines)
				if (!folders.Contains(machine.FolderName))
					folders.Add(machine.FolderName);
			return folders;
		}
	}
}

/*
 * Holds a machine name together with the folder it belongs to.
 */
namespace Ralnotec.Profiler.DAL
{
	public class DeviceMachine
	{
		public string FolderName;
		public string MachineName;

		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceMachine()
		{
		}
	}
}

namespace Ralnotec.Profiler.DAL
{
	/// <summary>
	/// One selectable user name, ordered by DisplaySequence when listed.
	/// </summary>
	public class DeviceUser
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceUser()
		{
		}

		/// <summary>
		/// Override ToString(), returning name
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Returns the name so list controls can display the object directly.
			return Name;
		}

		#region Fields

		public int DeviceUserID = -1;
		public string Name = "";
		public int DisplaySequence = 0;

		#endregion
	}
}

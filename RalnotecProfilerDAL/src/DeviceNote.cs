/*
 * Holds a note's text with an ID and a position used for display ordering.
 */
namespace Ralnotec.Profiler.DAL
{
	public class DeviceNote
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceNote()
		{
		}

		#region Fields

		public int NoteID = -1;
		public string Note = "";
		public int DisplaySequence = 0;

		#endregion
	}
}

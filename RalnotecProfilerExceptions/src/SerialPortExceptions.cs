/*
 * Declares four exception types that carry no state of their own: each derives from
 * System.ApplicationException and passes its message, and optionally a causing exception, straight
 * to the base constructor.
 */
namespace Ralnotec.Profiler.Exceptions
{
	public class BootloaderResponseException : System.ApplicationException
	{
		public BootloaderResponseException(string text) : base(text) { }
		/// <summary>
		/// The two-argument form stores the causing exception as InnerException, so its stack trace
		/// is kept when rethrowing.
		/// </summary>
		public BootloaderResponseException(string text, System.Exception ex) : base(text, ex) { }
	}

	public class NoResponseDataReceivedException : System.ApplicationException
	{
		public NoResponseDataReceivedException(string text) : base(text) { }
		public NoResponseDataReceivedException(string text, System.Exception ex) : base(text, ex) { }
	}

	public class MicroFirmwareResponseException : System.ApplicationException
	{
		public MicroFirmwareResponseException(string text) : base(text) { }
		public MicroFirmwareResponseException(string text, System.Exception ex) : base(text, ex) { }
	}

	public class InsufficientDataReturnedException : System.ApplicationException
	{
		public InsufficientDataReturnedException(string text) : base(text) { }
		public InsufficientDataReturnedException(string text, System.Exception ex) : base(text, ex) { }
	}
}

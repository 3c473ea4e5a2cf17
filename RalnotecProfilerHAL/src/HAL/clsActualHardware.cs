/*
 * Drives a physical sensor module over a serial link through two command managers that share one
 * serial port: one for normal module commands and one for the bootloader. The module's type,
 * firmware version, serial number and hardware revision come from one GetVersion exchange. They
 * are cached until _firmwareVersion is cleared, and the version properties and Supports* tests
 * read through that cache. A firmware update loads a text image, checks the bootloader version,
 * switches the module into bootloader mode, erases flash, writes each line, then jumps back to the
 * application, reporting progress through a callback. Sensor samples are polled in a loop whose
 * decoding depends on the cached firmware version, and power and GPIO pins are driven through
 * native calls in mzapi.dll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Ralnotec.Profiler.Bootloader;
using Ralnotec.Profiler.ByteHelpers;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.Exceptions;
using System.Data;
using System.ComponentModel;
using System.Threading;
using Ralnotec.Profiler.SerialPortHelpers;

namespace Ralnotec.Profiler.HAL
{
    public class clsActualHardware : clsHardwareBase, IHardwareInterface
    {
        #region . imports and defines .
        #region .. ENumerators ..
        public enum OperatingMode { BootloaderMode, MicroCommandMode };

        /// <summary>
        /// One text line of the firmware image; its bytes are derived again on every read of
        /// TextHex rather than stored.
        /// </summary>
        private class HexLine
		{
			public byte[] TextHex
			{
				get
				{
					// Trailing spaces and one leading ':' are removed before conversion, e.g.
					// ":10AB  " becomes "10AB", four characters that pass the even-length check
					// below.
					string hexText = TextASCII.TrimEnd( ' ' );
					if ( hexText.StartsWith( ":" ) ) hexText = hexText.Remove( 0, 1 );

					// Conversion works on character pairs, so an odd count is rejected before any
					// bytes are produced.
					if ( hexText.Length % 2 != 0 )
						throw new ApplicationException( "Firmware Line is invalid (uneven number of characters): " + hexText );

					return ByteHelpers.ByteHelpers.StringToByteArray( hexText );
				}
			}

			/// <summary>
			/// Raw line exactly as read from the file; DoFirmwareUpdate also shows it in progress
			/// and debug text.
			/// </summary>
			public string TextASCII = "";
		}
		#endregion

        /// <summary>
        /// Native power-down used only by HandheldPowerOff; a false return is turned into an
        /// exception there.
        /// </summary>
        [DllImport("mzapi.dll")]
        static extern bool TotalPowerDown(ushort wDelay);

        /// <summary>
        /// Native pin setter; SetGPIOPin turns a false return into a Win32Exception.
        /// </summary>
        [DllImport("mzapi.dll")]
        static extern bool MzioCtrl(ushort pin, ushort state);

        /// <summary>
        /// Native pin reader that writes the pin state into the ref argument; used by GetGPIOPin.
        /// </summary>
        [DllImport("mzapi.dll")]
        static extern bool GetMzioCtrl(ushort pin, ref ushort state);

        #region ..defines..
        /// <summary>
        /// Fixed bounds returned by GetSensorMinDisplacement and GetSensorMaxDisplacement whatever
        /// the module reports.
        /// </summary>
        private const double KMin = -3.3;
        private const double KMax = 3.3;
        #endregion
        #endregion

        #region . Private members .
        // Data Members

        public GetSensorDataReponse SensorDataResponse = new GetSensorDataReponse();
        #endregion

        #region . Ctor .

		/// <summary>
		/// The base class receives the wheel geometry. BootloaderModeOnly starts false, so
		/// bootloader operations switch modes themselves. The bootloader manager is built on the
		/// module manager's serial port, so the module manager must be created first and both talk
		/// over one link.
		/// </summary>
		public clsActualHardware( double sensorWheelDiameter, int wheelSlots ) : base(sensorWheelDiameter, wheelSlots)
        {
			BootloaderModeOnly = false;

			_moduleCommandManager = new ModuleCommandManager();
			_bootloaderCommandManager = new BootloaderCommandManager( _moduleCommandManager.SerialPort );

      }

        #endregion
        #region . Properties .
        #region .. IHardwareInterface methods..

        /// <summary>
        /// Reads version details only if they are not cached yet, then returns a new Version
        /// holding just major.minor.
        /// </summary>
        public Version HardwareVersion
        {
            get
            {
				RefreshModuleVersionDetails();
				return new Version( _moduleHardwareVersion.Major, _moduleHardwareVersion.Minor );
            }
        }
		/// <summary>
		/// Always true for this hardware.
		/// </summary>
		public bool ReadToEndOfBufferOnTerminate
		{
			get { return true; }
		}
		/// <summary>
		/// Getter triggers a GetVersion exchange only while the cache is null. The setter also
		/// copies the value into the module command manager, so direct assignments to
		/// _firmwareVersion elsewhere leave that copy unchanged.
		/// </summary>
		public Version FirmwareVersion
		{
			get
			{
                RefreshModuleVersionDetails();
                return _firmwareVersion;
			}
			set
			{
				_firmwareVersion = value;
				if ( _moduleCommandManager != null )
				{
					_moduleCommandManager.ModuleFirmwareVersion = value;
				}
			}
		}

        /// <summary>
        /// Gates the timing traces in GetSensorData; they stay off while this is false.
        /// </summary>
        bool debugOutput=false;
        
        #endregion
        #endregion

        #region . Methods .

        // Bootloader Mode Support
        void StartBootloaderCommandMode()
        {
            // Sends InitiateFirmwareUpdateMode through the module manager and requires 'A' as the
            // first response byte. Response exceptions are logged and rethrown unchanged; any
            // other failure is logged and wrapped in ApplicationException.
            try
            {
                // current mode is MicroMode, need to switch to Bootloader mode

                List<byte> responseBytes = _moduleCommandManager.SendCommand( ModuleCommandManager.ModuleCommand.InitiateFirmwareUpdateMode, null );

                // expect a "A" in response, indicating OK
                if ( responseBytes.Count < 1 || ( responseBytes[ 0 ] != 'A' ) )
                {
					throw new MicroFirmwareResponseException( "Cannot start bootloader mode - unexpected response: " + ByteHelpers.ByteHelpers.ByteListToString( responseBytes,true ) );
                }

                Debug.WriteLine( "Module Response 'A' received OK" );
                Debug.WriteLine( "** NOW IN BOOTLOADER MODE ** " );
            }
            catch ( MicroFirmwareResponseException ex )
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "StartBootloaderCommandMode", ex );
                throw;
            }
            catch ( Exception ex )
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "StartBootloaderCommandMode", ex );
                throw new ApplicationException( "Cannot start Bootloader mode: " + ex.Message, ex );
            }

        }

		/// <summary>
		/// Puts hardware back into "standard" command mode so Standard commands can be used. EndBootloaderCommandMode() should be called before
		/// normal operation. It is called by the DoFirmwareUpdate method and the BootloaderVersion property.
		/// </summary>
        public void EndBootloaderCommandMode()
        {
            // issue Jump to app
            _bootloaderCommandManager.SendCommand( BootloaderCommandManager.Command.JumpToApp, null );

            // we might get a ACK back when running in this mode. 
            Thread.Sleep( 500 );

            Debug.WriteLine( "** NOW IN MICRO MODE ** " );
        }

        #region .. Bootloader Support Methods ..

        /// <summary>
        /// Errors raised inside the outer try never reach the caller. They are logged and passed to
        /// progressUpdater with Error set and UpdateComplete true. One progress object is reused
        /// and mutated for every callback. Percent runs 1, 2, 3 and 4 through loading, bootloader
        /// check and erase, then follows the line count, then ends at 100.
        /// </summary>
        public void DoFirmwareUpdate( FileInfo firmwareFile, FirmwareProgressUpdaterPointer progressUpdater )
        {
 			string firmwareFileName = firmwareFile.FullName;
			FirmwareUpdateProgress fwUpdateProgress = new FirmwareUpdateProgress();

			try
			{
				List<HexLine> fwHexLines = new List<HexLine>();

				try
				{
					using (Stream ifile = File.OpenRead(firmwareFileName))
					{
						fwUpdateProgress.FirmwareFileName = firmwareFile.Name;
						fwUpdateProgress.Stage = "Loading Firmware Image File...";
						fwUpdateProgress.ProgressPercent = 1;
						progressUpdater(fwUpdateProgress);

						using (StreamReader sr = new StreamReader(ifile))
						{
							string lineText;
							// Reading stops at end of file or at the first empty line, so any
							// lines after a blank line are not written.
							while ((lineText = sr.ReadLine()) != null && !string.IsNullOrEmpty(lineText))
							{
								fwHexLines.Add(new HexLine() { TextASCII = lineText });
							}
						}

						fwUpdateProgress.Stage = "Image File Loaded...";
						fwUpdateProgress.ProgressPercent = 2;
						progressUpdater(fwUpdateProgress);
					}
				}
				catch ( Exception ex )
				{
					throw new ApplicationException( "Unable to read firmware file '" + firmwareFileName + "': " + ex.Message, ex );
				}

				Version BootloaderVer = new Version(0, 0);
				try
				{
					fwUpdateProgress.Stage = "Checking Bootloader Version...";
					fwUpdateProgress.ProgressPercent = 3;
					progressUpdater( fwUpdateProgress );
					// The BootloaderVersion getter enters bootloader mode and leaves it again
					// unless BootloaderModeOnly is set. The module is therefore back in
					// application mode before the erase step switches it again.
					BootloaderVer = BootloaderVersion;
				}
				catch ( Exception ex )
				{
					throw new ApplicationException( "Unable to get Bootloader version: " + ex.Message, ex );
				}

				// Only exactly 1.0 is accepted; e.g. 1.1 or 2.0 aborts here, before anything is
				// erased.
				if ( BootloaderVer.Major != 1 || BootloaderVer.Minor != 0 ) throw new ApplicationException( "Bootloader v1.0 required but v" + BootloaderVer + " found." );

				// 1-based index of the line being written, used for progress and for the failing
				// line in the error message.
				int lineCount = 1;
				int totalLines = fwHexLines.Count;
				string lineText2 = "";
				try
				{
					Debug.WriteLine( "Erasing flash A" );

					fwUpdateProgress.Stage = "Ready to Erase Flash Memory...";
					fwUpdateProgress.ProgressPercent = 4;
					progressUpdater( fwUpdateProgress );

					// With BootloaderModeOnly set, the module is taken to be in bootloader mode
					// already, so the switch is skipped.
					try { if (!BootloaderModeOnly) StartBootloaderCommandMode(); }
					catch ( Exception ex ) { throw new ApplicationException( "Unable to start Bootloader Mode: " + ex.Message, ex ); }

					try
					{
						Debug.WriteLine("Erasing flash B");

						fwUpdateProgress.Stage = "Erasing Flash Memory...";
						fwUpdateProgress.ProgressPercent = 4;
						progressUpdater( fwUpdateProgress );

						// After EraseFlash the code waits one second before reading. ReadResponse
						// times out if nothing arrives, and an empty response is the only success;
						// any returned bytes count as failure.
						_bootloaderCommandManager.SendCommand( BootloaderCommandManager.Command.EraseFlash, null );

						Thread.Sleep(1000);

						List<byte> bootResponse = _bootloaderCommandManager.ReadResponse(); // will generate timeout exception if cannot get response
						if ( bootResponse.Count != 0 )
						{
							throw new BootloaderResponseException( "Unexpected response to EraseFlash: " + ByteHelpers.ByteHelpers.ByteArrayToString( bootResponse.ToArray() ) );
						}
					}
					catch ( Exception ex ) { throw new ApplicationException( "Unable to erase current firmware: " + ex.Message, ex ); }

					Debug.WriteLine( "Starting to write Hex Lines" );
					foreach ( HexLine hexLine in fwHexLines )
					{
						Debug.WriteLine( "Writing Hex Line: " + hexLine.TextASCII );

						// Shows the five characters after the first one. A line shorter than six
						// characters throws here, and the catch below reports it with its
						// lineCount.
						fwUpdateProgress.Stage = "Writing to flash: " + hexLine.TextASCII.Substring( 1, 5 );
						fwUpdateProgress.ProgressPercent = Convert.ToInt32( ( (double)( lineCount ) / totalLines ) * 100 );
						progressUpdater( fwUpdateProgress );

						// TextHex is converted here, line by line, so a malformed line fails at
						// this point with lineCount naming it. Each written line must again return
						// an empty response.
						_bootloaderCommandManager.SendCommand( BootloaderCommandManager.Command.WriteHex, hexLine.TextHex );

						List<byte> bootResponse = _bootloaderCommandManager.ReadResponse(); // will generate timeout exception if cannot get response
						if ( bootResponse.Count != 0 )
						{
							throw new BootloaderResponseException( "Unexpected response to Hex line: " + ByteHelpers.ByteHelpers.ByteArrayToString( bootResponse.ToArray() ) );
						}
						lineCount++;
					}
					Debug.WriteLine( "Completed Hex Lines" );
				}
				catch ( Exception ex )
				{
					throw new ApplicationException( "Error processing firmware file '" + firmwareFileName + "' at line " + lineCount + ": '" + lineText2 + "': " + ex.Message, ex );
				}
				finally
				{
					// Runs on success and failure alike: JumpToApp is always sent, and
					// BootloaderModeOnly is cleared so the next operation switches modes itself.
					Debug.WriteLine( "Jumping to App" );
					this.EndBootloaderCommandMode();
					this.BootloaderModeOnly = false;
				}

				// invalidate stale firmware version reading in bootloader mode
				_firmwareVersion = null;
				// Marks details stale after new firmware is written; clearing _firmwareVersion
				// just above makes the next version read query the module.
				_moduleDetailsStale = true;

				Debug.WriteLine( "Firmware update complete");

				fwUpdateProgress.Stage = "Update Complete";
				fwUpdateProgress.ProgressPercent = 100;
				fwUpdateProgress.Error = null;
				fwUpdateProgress.UpdateComplete = true;
				progressUpdater( fwUpdateProgress );
			}
			catch ( Exception ex )
			{
				// Outer catch: failures are reported through the callback instead of being thrown.
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "DoFirmwareUpdate outer", ex );
				fwUpdateProgress.Error = ex;
				fwUpdateProgress.UpdateComplete = true;
				progressUpdater( fwUpdateProgress );
			}

        }
        #endregion

        #region .. Version 3.00 or later Method support ..
        public double GetSensorMinDisplacement()
        {
            return KMin;
        }
        public double GetSensorMaxDisplacement()
        {
            return KMax;
        }


        /// <summary>
        /// Decodes the first four response bytes as a float in the host's byte order; on a
        /// little-endian host 00 00 80 3F gives 1.0. Any extra bytes are ignored.
        /// </summary>
        public double GetSensorDisplacement()
        {
            double ret = 0;

			List<byte> responseBytes = new List<byte>();
            try
            {
				responseBytes = _moduleCommandManager.SendCommand(ModuleCommandManager.ModuleCommand.GetRawDisplacement, null );

				

                // expecting 4 bytes back
				if ( responseBytes.Count < 4 ) throw new MicroFirmwareResponseException( "Cannot get Sensor Dispalcemen t - unexpected response: " + responseBytes );

				byte[] retbuf = responseBytes.ToArray(); 

				ret = BitConverter.ToSingle( retbuf, 0 );
				
                Debug.WriteLine("GetSensorDisplacement returning " + ret);   // return in mm
                return ret;
            }
			catch ( MicroFirmwareResponseException ex )
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "GetSensorDisplacement", ex );
				throw;
			}
            catch ( Exception ex )
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "GetSensorDisplacement", ex );
				throw new MicroFirmwareResponseException( "Unexpected result from sensor: expecting " + 4 + " bytes, received " + ByteHelpers.ByteHelpers.ByteListToString( responseBytes) + " [GetSensorDisplacement]", ex );
            }
        }


        /// <summary>
        /// A null serial number, or a missing major or minor, falls back to the module's current
        /// values, which the refresh call reads first. If only one of major and minor is given,
        /// both fall back.
        /// </summary>
        public void SetSerialAndHardwareRevision(uint? serialNumber, int? hardwareMajor, int? hardwareMinor)
        {
			List<byte> retList = new List<byte>();
			RefreshModuleVersionDetails();

			List<uint> parAry = new List<uint>();
			// The fallback serial is the cached signed value cast to uint.
			parAry.Add(serialNumber ?? (uint)_moduleSerialNumber);
			// Revision is sent as major*10+minor, the form RefreshModuleVersionDetails decodes;
			// 2.3 is sent as 23. A minor of 10 or more does not round-trip: 1.12 becomes 22, read
			// back as 2.2.
			if ( hardwareMajor != null && hardwareMinor != null )
				parAry.Add((uint)(hardwareMajor.Value * 10 + hardwareMinor.Value));
			else
				parAry.Add((uint)( _moduleHardwareVersion.Major * 10 + _moduleHardwareVersion.Minor ));
			// The third parameter word is always 0.
			parAry.Add(0);

			try
            {
				Stopwatch sw = Stopwatch.StartNew();
				Debug.WriteLine("SetSerialAndHardwareRevision start");

				// Success is 'A' as the first response byte; clearing the cache afterwards forces
				// the next read to fetch the new values.
				retList = _moduleCommandManager.SendCommand( ModuleCommandManager.ModuleCommand.SetSerialAndHardwareRevision, parAry );
                if ( retList.Count < 1 || ( retList[ 0 ] != 'A' ) ) // expecting 1 byte back
                {
                    throw new MicroFirmwareResponseException( "Unexpected response when updating Hardware Serial & Revision: " + ByteHelpers.ByteHelpers.ByteListToString( retList ) );
                }
				// invalidate the cached version details so the next read gets the new values
				_firmwareVersion = null;

                Debug.WriteLine("SetSerialAndHardwareRevision completed OK, elapsed = " + sw.ElapsedMilliseconds + " msec" );
            }
			catch ( MicroFirmwareResponseException ex )
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "SetSerialAndHardwareRevision", ex );
				throw;
			}
            catch ( Exception ex )
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "SetSerialAndHardwareRevision", ex );
				throw new MicroFirmwareResponseException( "Unexpected result from sensor: expecting " + 1 + " bytes, received " + ByteHelpers.ByteHelpers.ByteListToString( retList ) + " [SetSerialAndHardwareRevision]", ex );
            }
        }

        /// <summary>
        /// Sends the seconds as the only parameter and requires 'A' back. Every failure, including
        /// a response exception, is logged and wrapped in a new MicroFirmwareResponseException.
        /// </summary>
        public void SetInactivityTimeoutDelay( ushort seconds )
        {
			List<byte> retList = new List<byte>();
            try
            {
				retList = _moduleCommandManager.SendCommand( ModuleCommandManager.ModuleCommand.SetInactivityTimeout, seconds );
                if ( retList.Count < 1 || ( retList[ 0 ] != 'A' ) ) // expecting A   back
                {
                    throw new MicroFirmwareResponseException( "Unexpected response received when updating Inactivity Timeout: " + ByteHelpers.ByteHelpers.ByteListToString( retList ) );
                }

                Debug.WriteLine( "SetInactivityTimeoutDelay completed OK" );
            }
            catch ( Exception ex )
            {
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "SetInactivityTimeoutDelay", ex );
				throw new MicroFirmwareResponseException( "Unexpected result from sensor: expecting " + 1 + " bytes, received " + ByteHelpers.ByteHelpers.ByteListToString( retList) + " [GetSensorDisplacement]", ex);

            }

        }

		#region .. Supported Method Tests ..

		/// <summary>
		/// Each test reads FirmwareVersion, so the first test may cost a GetVersion exchange. The
		/// 3.0.2 tests accept 3.0.2 and 3.1.0 but reject 3.0.1. A two-part 3.0 would also be
		/// rejected, since its missing build ranks below 2. Versions read from the module always
		/// have three parts.
		/// </summary>
		public bool SupportsFirmwareUpdate 		{ get { return ( FirmwareVersion.Major >= 3 ); } }
		public bool SupportsGetSerialNumber 		{ get { bool ret = false; switch ( FirmwareVersion.CompareTo( new Version( 3, 0, 2 ) ) ) { case 0: case 1: ret = true; break; case -1: ret = false; break; } return ret; } }
		public bool SupportsSensorInactivityTimeout { get { bool ret = false; switch ( FirmwareVersion.CompareTo( new Version( 3, 0, 2 ) ) ) { case 0: case 1: ret = true; break; case -1: ret = false; break; } return ret; } }
		public bool SupportsSetSerialAndHardwareRevision { get { bool ret = false; switch ( FirmwareVersion.CompareTo( new Version( 3, 0, 2 ) ) ) { case 0: case 1: ret = true; break; case -1: ret = false; break; } return ret; } }
		/// <summary>
		/// Major-only tests: 3.0.0 and above qualify.
		/// </summary>
		public bool SupportsGetBootloaderVersion 	{ get { return ( FirmwareVersion.Major >= 3 ); } }
		public bool SupportsGetHardwareRevision 	{ get { return ( FirmwareVersion.Major >= 3 ); } }

		#endregion
		#endregion

		#region .. Version 3.0 hardware Revision, Serial Number and meta data ..

		/// <summary>
		/// -1 before any read; a refresh sets it to 0 and then to the value from the module.
		/// </summary>
		int _moduleSerialNumber = -1;
		string _moduleType = "";
		public int ModuleSerialNumber
		{
			get
			{
				RefreshModuleVersionDetails();
				return _moduleSerialNumber;
			}
		}

		/// <summary>
		/// The cache key is _firmwareVersion: while it is non-null nothing is sent. The 25-byte
		/// reply holds bytes 0–15 module type characters, 16–18 major, minor and change, 19–22
		/// serial as a uint32 in host order, 23 hardware revision as major*10+minor, and 24 the
		/// test status byte.
		/// </summary>
		private void RefreshModuleVersionDetails()
		{

			// Don't refresh if the version details have already been read

			if ( _firmwareVersion != null ) return;

			List<byte> retList = new List<byte>();

			// Invalidate values before reading them again

			_moduleType = "";
			// Fields are cleared before the exchange so a failed read leaves empty values, not old
			// ones. The null version also makes the next access retry.
			_firmwareVersion = null;
			_moduleHardwareVersion = null;
			_moduleSerialNumber = 0;
			_moduleVersionTestStatusByte = 0;

			try
			{
				Debug.WriteLine("RefreshModuleVersionDetails() called"); 

				retList = _moduleCommandManager.SendCommand(ModuleCommandManager.ModuleCommand.GetVersion, null );
				if ( retList.Count < 25 ) // 24 bytes module and hardware ID stuff, 1 byte tester "test complete" flag
					throw new MicroFirmwareResponseException( "Cannot get Firmware Version: " + retList );

				int i = 0;

				byte[] retbuf = retList.ToArray();
				Debug.WriteLine( "Get Module Version returned:" );
				Debug.WriteLine( ByteHelpers.ByteHelpers.ByteArrayToString( retbuf, true ) );

				char[] modTypeChars = new char[retList.Count];
				for ( int n = 0; n < 16; n++ )
				{
					modTypeChars[n] = (char)retList[n];
					i++;
				}
				_moduleType = new string(modTypeChars);

				int maj = retList[ i++ ];
				int min = retList[ i++ ];
				int chg = retList[ i++ ];
				// Set through the property so the module command manager receives the version too.
				FirmwareVersion = new Version(maj,min,chg);

				_moduleSerialNumber = (int)BitConverter.ToUInt32( retbuf, i ); i+=4;

				int hwRev = retList[ i++ ];
				// Example: 23 decodes to 2.3.
				_moduleHardwareVersion = new Version( hwRev/10, hwRev%10 );

				_moduleVersionTestStatusByte = retbuf[ i ];
				i++;
				// Debug builds check that the offsets used exactly the 25 expected bytes.
				Debug.Assert( i == 25 );

				_moduleDetailsStale = false;
				Debug.WriteLine( "RefreshModuleVersionDetails completed OK" );
			}
			catch ( Exception ex )
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "RefreshModuleVersionDetails", ex );
				throw new MicroFirmwareResponseException( "Unexpected result from sensor: expecting " + 25 + " bytes, received " + ByteHelpers.ByteHelpers.ByteListToString( retList) + " [GetSensorDisplacement]", ex );
			}
		}

		#region .. Bootloader Support Methods ..

		private enum SampleAveragingMethod
		{
			MinMax,
			Averaging
		}

		/// <summary>
		/// Byte 24 of the GetVersion reply; 0 until a refresh succeeds.
		/// </summary>
		private int _moduleVersionTestStatusByte = 0;

		#endregion

        #region .. Bootloader Support Methods ..

        /// <summary>
        /// Both managers share one serial port and the module answers only one of them, depending
        /// on its current mode.
        /// </summary>
        private BootloaderCommandManager _bootloaderCommandManager;
        private ModuleCommandManager _moduleCommandManager;

        #region .. properties ..
        /// <summary>
        /// False after a successful refresh, true again after a firmware update.
        /// </summary>
        private bool _moduleDetailsStale = true;


        #endregion

        /// <summary>
        /// Null means not read yet; RefreshModuleVersionDetails uses it as its cache key.
        /// </summary>
        Version _firmwareVersion = null;
		Version _moduleHardwareVersion = null;

        /// <summary>
        /// Switches into bootloader mode unless BootloaderModeOnly, sends GetVersion and takes the
        /// first two reply bytes as major and minor; 01 00 gives 1.0, the only version
        /// DoFirmwareUpdate accepts. Every failure is wrapped in DataException.
        /// </summary>
        public Version BootloaderVersion
        {
            get
            {
                Version ret = new Version(0,0);
                try
                {
                    Debug.WriteLine( "GetBootloaderVersion Starting, in BooloaderModeOnly = " + BootloaderModeOnly );

                    // have to be in bootloader mode to access
                    if (!this.BootloaderModeOnly) StartBootloaderCommandMode();

                    _bootloaderCommandManager.SendCommand( BootloaderCommandManager.Command.GetVersion, null );
                    List<byte> bootResponse = _bootloaderCommandManager.ReadResponse(); // will generate timeout exception if cannot get response
                    if ( bootResponse.Count < 2 )
                    {
						throw new MicroFirmwareResponseException( "Cannot get Firmware Version: " + bootResponse );
                    }

					ret = new Version( bootResponse[ 0 ], bootResponse[ 1 ] );
                    Debug.WriteLine( "GetBootloaderVersion returning v" + ret );

                }
				catch ( Exception ex )
				{
					throw new DataException( "Internal error when getting Bootloader version: " + ex.Message, ex );
				}
                finally
                {
					// JumpToApp is sent even after a failure, so a normal call leaves the module
					// in application mode.
					if ( !BootloaderModeOnly ) EndBootloaderCommandMode();
                }

                return ret;

            }
        }

        #endregion

        #region .. Standard Module Method Support ..
        /// <summary>
        /// Success is 'A' as the first reply byte; response exceptions are rethrown, other failures
        /// wrapped in ApplicationException.
        /// </summary>
        public void ResetPosition()
        {
			List<byte> retList = new List<byte>();
			try
			{
				retList = _moduleCommandManager.SendCommand(ModuleCommandManager.ModuleCommand.ResetDisplacementToZero, null );

				if ( retList.Count == 0 || ( retList[ 0 ] != 'A' ) ) // expecting 1 byte back
				{
					throw new MicroFirmwareResponseException( "Cannot reset Sensor position - unexpected response: " + retList );
				}
				Debug.WriteLine("Reset Position completed OK");
			}
			catch ( MicroFirmwareResponseException ex )
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "ResetPosition", ex );
				throw;
			}
			catch ( Exception ex )
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "ResetPosition", ex );
				throw new ApplicationException( "Cannot reset Sensor position - unexpected response: " + ex.Message, ex );
			}
		}

		/// <summary>
		/// Requires 'A' back; any other reply is decoded as ASCII text for the error message.
		/// </summary>
		public void TerminateRecording()
		{
			List<byte> retList = new List<byte>();
			try
			{
				retList = _moduleCommandManager.SendCommand( ModuleCommandManager.ModuleCommand.TerminateRecording, null );

				if ( retList.Count == 0 || ( retList[ 0 ] != 'A' ) ) // expecting 1 byte back
				{
					System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
					string tempRetString = encoding.GetString( retList.ToArray(), 0, retList.Count );

					throw new MicroFirmwareResponseException( "Cannot Terminate Recording - unexpected response: " + tempRetString );
				}
				Debug.WriteLine( "Recording Terminated OK" );
			}
			catch ( MicroFirmwareResponseException ex )
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "ResetPosition", ex );
				throw;
			}
			catch ( Exception ex )
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "ResetPosition", ex );
				throw new ApplicationException( "Cannot Terminate Recording - unexpected exception : " + ex.Message );
			}
		}

		/// <summary>
		/// Always throws; samples are read through GetSensorData.
		/// </summary>
		public bool GetSensorDataSimple(out double Position, out double Displacement, out int remaining_data)
		{
			throw new NotImplementedException("Error: Should be using GetSensorData");
		}

        /// <summary>
        /// Refills the shared SensorDataResponse object and returns it, replacing its list on every
        /// call. The do-while sends at least one request even when maxSamplesBeforeReturning is 0.
        /// It stops when the module reports no remaining data or when the sample limit is reached.
        /// </summary>
        public GetSensorDataReponse GetSensorData(int maxSamplesBeforeReturning)
        {
            int sampleCount = 0;
            int remainingData = 0;

            this.SensorDataResponse.SensorDataList = new List<SensorSample>(maxSamplesBeforeReturning);

			// Pre-sized to the expected reply length, but replaced by the first reply in the loop.
			List<byte> response = new List<byte>( _moduleCommandManager.GetExpectedCommandResponseLength(ModuleCommandManager.ModuleCommand.GetPositionAndDisplacement) );

            try
            {
                do
                {
                    Stopwatch sw = Stopwatch.StartNew();
					response = _moduleCommandManager.SendGetDataCommand();
                    if ( debugOutput ) Debug.WriteLine("....GetSensorData: Command Sent. Elapsed = " + sw.ElapsedMilliseconds + " msec"); 

					byte[] retbuf = response.ToArray();
					if ( debugOutput ) Debug.WriteLine("GetSensorData: Response converted to Array. Elapsed = " + sw.ElapsedMilliseconds + " msec"); 

					double position = 0;
					float displacement = 0;
                    // FirmwareVersion is read on every pass; after the first read it comes from
                    // the cache.
                    if ( this.FirmwareVersion >= new Version( 4,0,0 ) ) // 4.0 and on
					{
						// 4.0 and later: uint16 count at 0 scaled by PositionSize, float
						// displacement at 2, int16 remaining count at 6. E.g. a count of 100 gives
						// 100 * PositionSize.
						position = BitConverter.ToUInt16( retbuf, 0 ) * PositionSize;
						displacement = BitConverter.ToSingle(retbuf, 2);
						remainingData = BitConverter.ToInt16(retbuf, 6);
					}
					else // Firmware Version < 4.0
					{
						// Older layout: float at 0, divided by 0.5 (so doubled) and scaled by
						// PositionSize; 2.0 gives 4 * PositionSize.
						position = BitConverter.ToSingle(retbuf, 0);		// position as encoded pulses in mm ( pulses ) per second
						position = position / 0.5 * PositionSize;		// convert to encoded	
						displacement = BitConverter.ToSingle( retbuf, 4 );// - displacement in mm

						// these versions also contain an outer sensor result, average the two
						float displacementOuter = BitConverter.ToSingle( retbuf, 8 );
						// Outer and inner readings at offsets 8 and 4 are averaged; 1.0 and 1.2
						// give 1.1.
						displacement = (displacement + displacementOuter)/2;

						remainingData = BitConverter.ToInt16( retbuf, 12 );
					}

					if ( debugOutput ) Debug.WriteLine("....GetSensorData: Formatted results. Elapsed = " + sw.ElapsedMilliseconds + " msec"); 

					// A negative remaining count adds no sample but is still counted, and the loop
					// ends since the count is not above 0.
					if ( remainingData >= 0 )
					{
						SensorSample tempSample = new SensorSample();
						tempSample.Position = position;
						tempSample.Displacement = displacement;
						SensorDataResponse.SensorDataList.Add(tempSample);
					}
					if ( debugOutput ) Debug.WriteLine("....GetSensorData: Loop bottom. Elapsed = " + sw.ElapsedMilliseconds + " msec"); 

                    sampleCount++;

                }
				while ( ( remainingData > 0 ) && ( sampleCount < maxSamplesBeforeReturning ) );

                // Tells the caller whether more samples are waiting on the module.
                SensorDataResponse.RemainingSamples = remainingData;
				if ( debugOutput ) Debug.WriteLine("GetSensorData: Returning " + sampleCount + " samples, remaining count = " + remainingData );
                return SensorDataResponse;
            }
            catch ( Exception ex )
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "GetSensorData", ex );
                throw new DataException( "Unexpected result when getting sensor data:\r\n" + ex.Message + " [GetSensorData(0)]", ex );
			}

        }

        #endregion

		#region .. Public Methods ..

		#region .. Harware Ready Checks, Power On/Off ..

		/// <summary>
		/// Returns at once without waiting.
		/// </summary>
		void WaitForModuleToBeReady(int timeoutSec)
		{
			Debug.WriteLine("WaitForModuleToBeReady - skipping");
		}

		/// <summary>
		/// Power pin first, then reset pin, both driven high; SetGPIOPin throws if either native
		/// call fails.
		/// </summary>
		public void ModulePowerOn()
		{
			SetGPIOPin(EMZIOControlPins.MZIO_MOD_PWR, true);
			SetGPIOPin(EMZIOControlPins.MZIO_RESET, true);
			Debug.WriteLine("Module Power On");

			WaitForModuleToBeReady(10);
		}

		/// <summary>
		/// Static, so it needs no instance. A false native result or any other failure is logged
		/// and rethrown as ApplicationException carrying only the message.
		/// </summary>
		public static void HandheldPowerOff(int delayMsec)
		{
			try
			{
				if ( !TotalPowerDown((ushort)delayMsec ))
					throw new ApplicationException("Total Power Down request did not succeed");
			}
			catch ( Exception ex ) 
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Power Down exception", ex );
				throw new ApplicationException(ex.Message); 
			}
		}

		/// <summary>
		/// Only the power pin is cleared; the reset pin keeps its last state. Failures become
		/// DataException.
		/// </summary>
		public void ModulePowerOff()
		{
			try
			{
				SetGPIOPin( EMZIOControlPins.MZIO_MOD_PWR, false ); 
				Debug.WriteLine( "Module Power Off");
			}
			catch ( Exception ex ) 
			{
				ErrorLogger.ErrorLogger.Instance.WriteLogEntry( "ModulePowerOff", ex );
				throw new DataException("Unexpected response when powering sensor off:\r\n" + ex.Message + "\r\n[ModulePowerOff]"); 
			}

		}

		#endregion
		#endregion

		#region .. Protected Methods ..

		/// <summary>
		/// true maps to 1 and false to 0, and the enum value is passed as the pin number. A false
		/// native result throws Win32Exception with code 1.
		/// </summary>
		protected void SetGPIOPin(EMZIOControlPins Pin, bool State)
		{
			ushort iState = (ushort)( State ? 1 : 0 );
			ushort iPin = (ushort)Pin;

			if ( !MzioCtrl(iPin, iState ) )
			{
				throw new Win32Exception(1, "Internal error: MzioCtrl() failed, Pin = " + Pin + ", State = " + State );
			}
		}

		/// <summary>
		/// Returns true only for a state of exactly 1; any other value reads as false.
		/// </summary>
		protected bool GetGPIOPin(EMZIOControlPins Pin)
		{
			ushort state = 0;
			ushort iPin = (ushort)Pin;

			if ( !GetMzioCtrl(iPin, ref state ) )
			{
				throw new Win32Exception(1, "Internal error: GetMzioCtrl() failed, Pin = " + Pin + ", State = " + state );
			}
			
			Debug.WriteLine("GetGPIOPin result = " + state );

			return (state == 1); // want True if pulled high
		}
		#endregion
		#endregion
	}
        #endregion
}

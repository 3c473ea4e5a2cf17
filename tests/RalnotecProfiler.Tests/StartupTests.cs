/*
 * Drives the start-up firmware check and the exit of the home screen against a ModuleStandIn.
 * Tests call InitialFirmwareCheckTimerExpired directly instead of waiting for its timer, record
 * messages with Dialogs, and read the module power pin through GetMzioCtrl, which SetupTests also
 * uses. Ui.CloseAll ends each test so its timer and forms do not reach the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralnotec.Profiler.HAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    public class StartupTests
    {
        [Fact]
        public void OldModuleIsUpdatedAtStartFromTheImageFileAndAMissingFileIsReported()
        {
            // The module reports 4.0.0 while the program offers 4.1.1, so the start-up check tries
            // an update.
            using (new ModuleStandIn("--firmware 4.0.0 --flashed 4.1.1"))
            {
                frmMain home = Ui.Home();
                // The image the check looks for in the program folder; it is missing for the first
                // run.
                string image = Path.Combine(Ui.ProgramFolder, home.HardwareInterface.LatestImageFilename);
                try
                {
                    using (Dialogs dialogs = new Dialogs())
                    {
                        Ui.Tap(home, "InitialFirmwareCheckTimerExpired");
                        Assert.Equal("Your MMS7000 Sensor Firmware will now be updated to v4.1.1", dialogs.Messages[0]);
                        Assert.EndsWith("PTL_4_1_1.hex' does not exist.", dialogs.Messages[1]);
                    }
                    // Single requires exactly one log file in the Logs folder under the current
                    // folder.
                    string log = Directory.GetFiles(Path.Combine("Storage Card", "Ralnotec", "Logs"), "*.xml").Single();
                    Assert.Contains("PTL_4_1_1.hex' does not exist.", File.ReadAllText(log));

                    // With the image in place the same check succeeds; Messages[0] is again the
                    // announcement.
                    File.WriteAllLines(image, Ui.Image);
                    using (Dialogs dialogs = new Dialogs())
                    {
                        Ui.Tap(home, "InitialFirmwareCheckTimerExpired");
                        Assert.Equal("Firmware Updated OK", dialogs.Messages[1]);
                    }
                    // The module now reports 4.1.1, the --flashed value, so a third check finds it
                    // current and shows nothing.
                    Assert.Equal(new Version(4, 1, 1), home.HardwareInterface.FirmwareVersion);
                    using (Dialogs dialogs = new Dialogs())
                    {
                        Ui.Tap(home, "InitialFirmwareCheckTimerExpired");
                        Assert.Empty(dialogs.Messages);
                    }
                }
                finally
                {
                    File.Delete(image);
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void UpdateProgressHandsBackSuccess()
        {
            using (new ModuleStandIn(""))
            {
                frmMain home = Ui.Home();
                try
                {
                    File.WriteAllLines("image.hex", Ui.Image);
                    using (Dialogs dialogs = new Dialogs())
                    {
                        // The start-up check has had the module first, as for a user.
                        Ui.Tap(home, "InitialFirmwareCheckTimerExpired");
                        // Messages covers both the start-up check and this update, so its one
                        // entry also shows the check raised nothing.
                        Assert.Equal(DialogResult.Yes, new frmFirmwareUpdateProgress(home, new FileInfo("image.hex")).ShowDialog());
                        Assert.Equal(new[] { "Firmware Updated OK" }, dialogs.Messages);
                    }
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void FirmwareCheckOfAModuleThatStoppedAnsweringReportsTheFault()
        {
            using (ModuleStandIn module = new ModuleStandIn(""))
            {
                frmMain home = Ui.Home();
                try
                {
                    // The module goes silent after the start: the pseudo-terminal stays, nothing answers.
                    Ui.Field<Process>(module, "_socat").Kill();
                    using (Dialogs dialogs = new Dialogs())
                    {
                        Ui.Tap(home, "InitialFirmwareCheckTimerExpired");
                        // Assert.Single fails unless exactly one message appeared, and returns it.
                        Assert.StartsWith("Firmware Version Check Failed", Assert.Single(dialogs.Messages));
                    }
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        /// <summary>
        /// Reads the state of a device I/O pin; internal so that SetupTests can check the module
        /// power too.
        /// </summary>
        [DllImport("mzapi.dll")]
        internal static extern bool GetMzioCtrl(ushort pin, ref ushort state);

        [Fact]
        public void ExitSavesTheMachinesPowersTheModuleOffAndCloses()
        {
            using (new ModuleStandIn(""))
            {
                frmMain home = Ui.Home();
                // Starts at 0, so reading 1 proves the home screen powered the module on.
                ushort power = 0;
                GetMzioCtrl((ushort)EMZIOControlPins.MZIO_MOD_PWR, ref power);
                Assert.Equal(1, power);

                // Exit must dispose the home screen, power the module off and write
                // MachineDatastore.xml under the current folder.
                Ui.Tap(home, "pcbExit_Click");
                Assert.True(home.IsDisposed);
                GetMzioCtrl((ushort)EMZIOControlPins.MZIO_MOD_PWR, ref power);
                Assert.Equal(0, power);
                Assert.True(File.Exists(Path.Combine("Storage Card", "Ralnotec", "Settings", "MachineDatastore.xml")));
                // Still needed: Ui.Home registered this form, and its firmware-check timer
                // outlives the disposed form.
                Ui.CloseAll();
            }
        }
    }
}

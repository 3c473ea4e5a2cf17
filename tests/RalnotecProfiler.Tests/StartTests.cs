/*
 * Checks what the home screen does when it is built and how AppExecutionManager tells instances
 * apart. The first test builds a home screen directly inside a ModuleStandIn with BATTERY_PERCENT
 * set, reads its private labels through Field and finds the device ID in DeviceInfo.dat under the
 * current folder. The second test reaches the manager type by name and creates two managers under
 * one name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.HAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    public class StartTests
    {
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void HomeScreenShowsBatteryAndStorageAndKeepsTheDeviceId()
        {
            // Set before the home screen is built, so the battery label shows it.
            Environment.SetEnvironmentVariable("BATTERY_PERCENT", "47");
            using (new ModuleStandIn(""))
            {
                frmMain home = new frmMain(new clsActualHardware(ConfigurationSettings.SensorWheelDiameter, ConfigurationSettings.SensorNumberOfSlots), new SeperateFileDatastore());
                try
                {
                    Assert.Equal("47%", ((Label)Field(home, "lblBatteryPercent")).Text);
                    Assert.Equal(StorageCardHelper.AvailableStorageCardSpacePercent + "%", ((Label)Field(home, "lblStoragePercent")).Text);
                    string deviceInfo = File.ReadAllText(Path.Combine("Storage Card", "Ralnotec", "Settings", "DeviceInfo.dat"));
                    Assert.Contains("<DeviceID>" + frmMain.GetDeviceID() + "</DeviceID>", deviceInfo);
                }
                finally
                {
                    // The form is built here, not by Ui.Home, so its firmware-check timer is
                    // disposed by hand, as Ui.CloseAll does.
                    home.Close();
                    home.Dispose();
                    ((System.Windows.Forms.Timer)Field(home, "_initialFirmwareCheckTimer")).Dispose();
                }
            }
        }

        [Fact]
        public void SecondInstanceIsToldApartWhileTheFirstRuns()
        {
            Type manager = typeof(frmMain).Assembly.GetType("Ralnotec.Profiler.AppExecutionManager");
            PropertyInfo isFirst = manager.GetProperty("IsFirstInstance");
            string name = "StartTests.SecondInstance";
            // Both managers exist at once; the second is made while the first is still held.
            using (IDisposable first = (IDisposable)Activator.CreateInstance(manager, name))
            using (IDisposable second = (IDisposable)Activator.CreateInstance(manager, name))
            {
                Assert.True((bool)isFirst.GetValue(first));
                Assert.False((bool)isFirst.GetValue(second));
            }
        }
    }
}

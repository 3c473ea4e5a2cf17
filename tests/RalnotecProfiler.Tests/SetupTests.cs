/*
 * Drives the setup screen of the home form through its private handlers. Ui reaches private fields
 * and event handlers by reflection and builds home screens, while Dialogs answers the modal
 * keypads, file dialogs and message boxes those handlers open, from a timer whose ticks run inside
 * the modal loop. Each test builds a home screen inside a ModuleStandIn, opens setup with
 * imgSetup_Click and taps handlers in the order a user would. It then checks the shown texts, the
 * configuration, the recorded messages or the buzzer output. A Dialogs must exist before the tap
 * that opens a dialog, and its answers are used in the order the dialogs appear; Ui.CloseAll in
 * each finally keeps timers and forms from reaching the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.HAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// The home screen and its forms as the user drives them: private controls and handlers are
    /// reached by name.
    /// </summary>
    internal static class Ui
    {
        /// <summary>A valid Intel HEX image; Bad has a wrong checksum on its second line.</summary>
        public static readonly string[] Image = { ":020000040000FA", ":10000000000102030405060708090A0B0C0D0E0F78", ":00000001FF" };
        /// <summary>
        /// Keeps all of the data line but its last two characters, the record's checksum field, and
        /// puts 00 in their place, so the line keeps its length and layout but no longer checks.
        /// </summary>
        public static readonly string[] Bad = { Image[0], Image[1].Substring(0, 41) + "00", Image[2] };

        /// <summary>
        /// The folder the assemblies were loaded from; tests find the program's config file here
        /// and put update images here, not in the current folder.
        /// </summary>
        public static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Reads an instance field of the object's runtime type by name and casts it to T; a name
        /// GetField does not find gives null, so GetValue then throws NullReferenceException.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static string Text(object owner, string name)
        {
            return Field<Control>(owner, name).Text;
        }

        /// <summary>
        /// Calls a private handler as its event would, with the owner as sender and
        /// EventArgs.Empty, so the handler must take (object, EventArgs); anything it throws comes
        /// back wrapped in TargetInvocationException.
        /// </summary>
        public static void Tap(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { owner, EventArgs.Empty });
        }

        /// <summary>
        /// Every home screen Home built, kept so CloseAll can stop their firmware-check timers even
        /// after the forms are disposed.
        /// </summary>
        private static readonly List<frmMain> Homes = new List<frmMain>();

        /// <summary>The home screen as the program starts it; a message at start fails the test.</summary>
        public static frmMain Home()
        {
            // With no answers, this records and closes any message box the constructor opens; a
            // keypad or file dialog at start would find the queue empty, and Dequeue would throw.
            using (Dialogs dialogs = new Dialogs())
            {
                frmMain home = new frmMain(new clsActualHardware(ConfigurationSettings.SensorWheelDiameter, ConfigurationSettings.SensorNumberOfSlots), new SeperateFileDatastore());
                Homes.Add(home);
                Assert.Empty(dialogs.Messages);
                return home;
            }
        }

        public static void CloseAll()
        {
            // The start-up firmware check of a home screen, closed or not, would otherwise run later, in another test.
            foreach (frmMain home in Homes) Field<Timer>(home, "_initialFirmwareCheckTimer").Dispose();
            Homes.Clear();
            // Disposing a form removes it from OpenForms, so the collection is copied to a list
            // first.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
        }
    }

    /// <summary>
    /// Answers, from a timer, the modal dialogs the code opens: each keypad and file dialog takes the
    /// next answer (the keys pressed after clearing the box, or the file chosen) and OK; each
    /// message box is recorded in Messages and closed with OK.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// One answer per keypad or file dialog, in the order they open; message boxes take none.
        /// </summary>
        private readonly Queue<string> _answers;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, and the ShowDialog loop dispatches its
        /// ticks, so answers reach a dialog while the test's tap is still blocked inside it.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 50 };
        public readonly List<string> Messages = new List<string>();

        public Dialogs(params string[] answers)
        {
            _answers = new Queue<string>(answers);
            _timer.Tick += delegate
            {
                // A snapshot, because answering closes forms. The check skips hidden forms and
                // dialogs that already have a result but have not yet closed, so no dialog is
                // answered twice on a later tick.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    if (form.Visible && form.DialogResult == DialogResult.None) Answer(form);
            };
            _timer.Start();
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // Yields every descendant, each parent before its children, so buttons inside panels
            // are found too.
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        private void Answer(Form form)
        {
            if (form is Messagebox.Messagebox)
            {
                Messages.Add(Ui.Text(form, "lblMessage"));
                form.DialogResult = DialogResult.OK;
            }
            else if (form is frmKeyboardNumericInput)
            {
                // A key that is not shown cannot be pressed.
                string keys = new string('<', Ui.Text(form, "txtValue").Length) + _answers.Dequeue();
                // One '<' per character already in the box clears it before typing: a box showing
                // 2.5 with answer 25.4 gives the keys <<<25.4, and an empty answer only clears the
                // box.
                foreach (char key in keys)
                    All(form).OfType<Button>().First(button => button.Text == (key == '<' ? "<-" : key.ToString())).PerformClick();
                Ui.Tap(form, "imgOK_Click");
            }
            else if (form is FileDialog.OpenFileDialog)
            {
                // The answer has to equal a list item, as the bare file names the tests pass do.
                Ui.Field<ListBox>(form, "lstFiles").SelectedItem = _answers.Dequeue();
                Ui.Tap(form, "btnOK_Click");
            }
        }

        public void Dispose()
        {
            // Stops the answering; any dialog opened after this stays open.
            _timer.Dispose();
        }
    }

    public class SetupTests
    {
        [Fact]
        public void OkWritesTheSettingsToTheConfigAndARestartShowsThemAgain()
        {
            string config = Path.Combine(Ui.ProgramFolder, "RalnotecProfiler.exe.config");
            // OK rewrites the config file, so its bytes are kept and written back in the finally.
            byte[] original = File.ReadAllBytes(config);
            using (new ModuleStandIn("--serial 123456 --revision 2.3"))
            {
                try
                {
                    frmMain home = Ui.Home();
                    frmOptionsTab options = home.FrmOptionsTab;
                    Ui.Tap(home, "imgSetup_Click");
                    // In order: serial, revision with a v, the sensor firmware version on its
                    // button, the device ID and the program's assembly version.
                    Assert.Equal(new[] { "123456", "v2.3", "v4.1.1", frmMain.GetDeviceID(), "v" + typeof(frmMain).Assembly.GetName().Version },
                        new[] { "txtModuleSerialNumber", "txtHardwareVersion", "btnSensorFirmwareUpdate", "txtDeviceID", "txtSoftwareVersion" }.Select(name => Ui.Text(options, name)));

                    // Set directly; OK is what must write them to the config.
                    Ui.Field<RadioButton>(options, "rdoImperial").Checked = true;
                    Ui.Field<CheckBox>(options, "chkBeepOnScreenTap").Checked = false;
                    // Used in order: 25.4 goes to the wheel-diameter keypad, 120 to the
                    // inactivity-timer keypad.
                    using (new Dialogs("25.4", "120"))
                    {
                        Ui.Tap(options, "btnWheelDiameter_Click");
                        Ui.Tap(options, "btnSensorInactivityTimer_Click");
                    }
                    Ui.Tap(options, "imgOK_Click");
                    Assert.False(options.Visible);
                    // As Back does, OK powers off the module that the setup screen powered on.
                    ushort power = 1;
                    // power starts at 1, so reading 0 shows the call wrote the pin state;
                    // GetMzioCtrl is the mzapi import declared in StartupTests.
                    StartupTests.GetMzioCtrl((ushort)EMZIOControlPins.MZIO_MOD_PWR, ref power);
                    Assert.Equal(0, power);

                    // A restart reads the file again.
                    typeof(ConfigurationSettings).TypeInitializer.Invoke(null, null);
                    Ui.Tap(home, "imgSetup_Click");
                    Assert.True(Ui.Field<RadioButton>(options, "rdoImperial").Checked);
                    Assert.False(Ui.Field<CheckBox>(options, "chkBeepOnScreenTap").Checked);
                    // The diameter typed as 25.4 with imperial units chosen reads back as 1.0000;
                    // the timer reads back as typed.
                    Assert.Equal("1.0000", Ui.Text(options, "btnWheelDiameter"));
                    Assert.Equal("120", Ui.Text(options, "btnSensorInactivityTimeout"));
                }
                finally
                {
                    // Runs whether or not the asserts passed, so later tests reload the saved
                    // configuration.
                    File.WriteAllBytes(config, original);
                    typeof(ConfigurationSettings).TypeInitializer.Invoke(null, null);
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void EmptyKeypadEntriesLeaveTheWheelSettingsAsTheyWere()
        {
            using (new ModuleStandIn(""))
            {
                try
                {
                    frmMain home = Ui.Home();
                    frmOptionsTab options = home.FrmOptionsTab;
                    Ui.Tap(home, "imgSetup_Click");
                    string[] names = { "btnWheelDiameter", "btnNumberOfSlots" };
                    string[] shown = names.Select(name => Ui.Text(options, name)).ToArray();
                    double diameter = ConfigurationSettings.SensorWheelDiameter;
                    // Both keypads get an empty answer, which only clears the box; the button
                    // texts and the stored diameter must then stay as read before.
                    using (new Dialogs("", ""))
                    {
                        Ui.Tap(options, "btnWheelDiameter_Click");
                        Ui.Tap(options, "bntNumberOfSlots_Click");
                    }
                    Assert.Equal(shown, names.Select(name => Ui.Text(options, name)));
                    Assert.Equal(diameter, ConfigurationSettings.SensorWheelDiameter);
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void FirmwareUpdateFromTheFileDialogChangesTheShownVersion()
        {
            // Both images go next to the program, under the names the file dialog answers below
            // select.
            string good = Path.Combine(Ui.ProgramFolder, "setup-test-good.hex"), bad = Path.Combine(Ui.ProgramFolder, "setup-test-bad.hex");
            File.WriteAllLines(good, Ui.Image);
            File.WriteAllLines(bad, Ui.Bad);
            using (new ModuleStandIn("--flashed 4.2.0"))
            {
                try
                {
                    frmMain home = Ui.Home();
                    Ui.Tap(home, "imgSetup_Click");
                    // The first update gets the bad image and fails, the second the good one; each
                    // opens the file dialog once, and the messages follow the same order.
                    using (Dialogs dialogs = new Dialogs("setup-test-bad.hex", "setup-test-good.hex"))
                    {
                        Ui.Tap(home.FrmOptionsTab, "btnSensorFirmwareUpdate_Click");
                        Ui.Tap(home.FrmOptionsTab, "btnSensorFirmwareUpdate_Click");
                        Assert.Equal(new[] { "Firmware Update Failed", "Firmware Updated OK" }, dialogs.Messages);
                    }
                    Ui.Tap(home, "imgSetup_Click");
                    Assert.Equal("v4.2.0", Ui.Text(home.FrmOptionsTab, "btnSensorFirmwareUpdate"));
                }
                finally
                {
                    File.Delete(good);
                    File.Delete(bad);
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void NewSerialNumberAndRevisionAreShownAndABadOneIsRefused()
        {
            using (new ModuleStandIn("--serial 1001 --revision 1.0"))
            {
                try
                {
                    frmMain home = Ui.Home();
                    frmOptionsTab options = home.FrmOptionsTab;
                    Ui.Tap(home, "imgSetup_Click");
                    // The first double-click gets an empty serial, refused as Messages[1]; the
                    // second gets 424242 and then 3. as revision, refused as Messages[3].
                    using (Dialogs dialogs = new Dialogs("", "424242", "3."))
                    {
                        Ui.Tap(options, "btnSetSerial_DoubleClick");
                        Ui.Tap(options, "btnSetSerial_DoubleClick");
                        Assert.Equal("Not a valid Serial Number", dialogs.Messages[1]);
                        Assert.StartsWith("Hardware Version should be", dialogs.Messages[3]);
                    }
                    // Both values are valid here, so one double-click takes the serial and then
                    // the revision.
                    using (new Dialogs("424242", "3.4")) Ui.Tap(options, "btnSetSerial_DoubleClick");
                    Assert.Equal("424242", Ui.Text(options, "txtModuleSerialNumber"));
                    Assert.Equal("3.4", Ui.Text(options, "txtHardwareVersion"));
                    // The shown revision is also parsed into the hardware interface, as Version
                    // 3.4.
                    Assert.Equal(new Version(3, 4), home.HardwareInterface.HardwareVersion);
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        /// <summary>
        /// Raw libc descriptor calls, which Buzzer uses to point file descriptor 2 at a file.
        /// </summary>
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern int creat(string path, int mode);

        /// <summary>What the buzzer (the mzapi stand-in, on standard error) plays during a tap.</summary>
        private static string Buzzer(Action tap)
        {
            // saved keeps the real standard error under a new descriptor; creat makes or truncates
            // stderr.txt in the current folder, so each call starts from an empty file.
            int saved = dup(2), file = creat("stderr.txt", 420);
            // Redirecting the descriptor, not Console.Error, also catches what native code writes
            // to standard error.
            dup2(file, 2);
            // Descriptor 2 now refers to the file, so the one creat returned can go.
            close(file);
            try { tap(); }
            finally { dup2(saved, 2); close(saved); }
            // Read only once standard error is restored, when nothing more is written to the file.
            return File.ReadAllText("stderr.txt");
        }

        [Fact]
        public void TapsSoundOnlyWhileTheBeepSettingIsOn()
        {
            // A shared static setting, so it is restored in the finally.
            bool beep = ConfigurationSettings.BeepOnEachScreenTap;
            using (new ModuleStandIn(""))
            {
                try
                {
                    frmMain home = Ui.Home();
                    ConfigurationSettings.BeepOnEachScreenTap = true;
                    Assert.Contains("SoundPlay: 33 Hz", Buzzer(() => Ui.Tap(home, "imgClose_Click")));
                    ConfigurationSettings.BeepOnEachScreenTap = false;
                    // With beeping off, the same tap must write nothing at all to standard error.
                    Assert.Equal("", Buzzer(() => Ui.Tap(home, "imgClose_Click")));
                }
                finally
                {
                    ConfigurationSettings.BeepOnEachScreenTap = beep;
                    Ui.CloseAll();
                }
            }
        }
    }
}

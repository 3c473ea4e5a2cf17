using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.quinncurtis.chart2dnetcf;
using Ralnotec.Profiler.DAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// Review, save and the Files list as the user drives them from the home screen built as
    /// Program builds it, against the module stand-in (helpers Ui and Dialogs in SetupTests.cs).
    /// </summary>
    public class ReviewTests
    {
        /// <summary>
        /// Answers, from a timer, each message box with the given button (recording its text) and
        /// each text keypad with the next text, the "add note" tick and OK.
        /// </summary>
        private sealed class Answers : IDisposable
        {
            /// <summary>
            /// A forms timer ticks on the UI thread, including inside a modal dialog's message
            /// loop, which lets it answer dialogs opened by the code under test.
            /// </summary>
            private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 50 };
            public readonly List<string> Messages = new List<string>();

            public Answers(DialogResult button, params string[] texts)
            {
                // Each keypad takes the next text in order; a keypad that appears after the queue
                // is empty makes Dequeue throw.
                Queue<string> answers = new Queue<string>(texts);
                _timer.Tick += delegate
                {
                    // Copied to a list because answering a dialog can close forms and change
                    // OpenForms while it is being walked; forms already given a result are
                    // skipped, so each is answered once.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.DialogResult == DialogResult.None).ToList())
                    {
                        if (form is Messagebox.Messagebox)
                        {
                            Messages.Add(Ui.Text(form, "lblMessage"));
                            // Setting DialogResult on a modal form closes it with that button.
                            form.DialogResult = button;
                        }
                        else if (form is frmKeyboardTextInput)
                        {
                            Ui.Field<TextBox>(form, "txtValue").Text = answers.Dequeue();
                            // The add-note box is ticked exactly when it is shown.
                            Ui.Field<CheckBox>(form, "chkAddNote").Checked = Ui.Field<CheckBox>(form, "chkAddNote").Visible;
                            Ui.Tap(form, "btnOK_Click");
                        }
                    }
                };
                _timer.Start();
            }

            public void Dispose()
            {
                _timer.Dispose();
            }
        }

        private static readonly string Config = Path.Combine(Ui.ProgramFolder, "RalnotecProfiler.exe.config");

        /// <summary>The home screen with the recordings of earlier runs loaded by its start-up loader.</summary>
        private static frmMain Home()
        {
            // Pumps messages for up to 20 s until DatabaseHasBeenLoaded turns true.
            frmMain home = Ui.Home();
            Stopwatch clock = Stopwatch.StartNew();
            while (!home.DatabaseHasBeenLoaded)
            {
                Assert.True(clock.ElapsedMilliseconds < 20000, "The recordings were not loaded");
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return home;
        }

        /// <summary>Restores the settings file that the keypads and the user choice rewrite.</summary>
        private static void Close(byte[] config)
        {
            // The original bytes go back first, then the static initialiser of
            // ConfigurationSettings runs again so its values are read from the restored file.
            File.WriteAllBytes(Config, config);
            typeof(ConfigurationSettings).TypeInitializer.Invoke(null, null);
            Ui.CloseAll();
        }

        /// <summary>A bar recording over one revolution with bars of the given heights (mm).</summary>
        private static DeviceRecording Recording(params double[] heights)
        {
            DeviceRecording recording = new DeviceRecording { RecordingType = eRecordingType.Bars, MeasuredExactlyOneRevolution = true, FolderName = "Rotors", MachineName = "R1", RecordingNotes = "worn" };
            for (int i = 0; i < heights.Length; i++)
            {
                // Bar i spans 10i to 10i + 8 mm, with its lowest displacement 0.01 below its
                // height.
                recording.Bars.Add(new DAL.Bar { Sequence = i, StartPos = 10 * i, EndPos = 10 * i + 8, MinDispl = heights[i] - 0.01, MaxDispl = heights[i] });
                recording.RecordingSamples.Add(new Sample(10 * i, heights[i]));
                // A -1.5 sample 9 mm into each bar's 10 mm pitch marks the gap after the bar; six
                // heights give twelve samples from 0 to 59 mm.
                recording.RecordingSamples.Add(new Sample(10 * i + 9, -1.5));
            }
            return recording;
        }

        private static void Press(frmMeasureReview review, Keys key)
        {
            // Raises the review's private KeyUp handler directly, as a key press would.
            typeof(frmMeasureReview).GetMethod("frmMeasureReview_KeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(review, new object[] { review, new KeyEventArgs(key) });
        }

        private static int[] Shown(frmMeasureReview review)
        {
            // The first and last visible bar, zero-based.
            return new[] { Ui.Field<int>(review, "firstBar"), Ui.Field<int>(review, "lastBar") };
        }

        [Fact]
        public void ReviewShowsTheFiguresCyclesItsViewsZoomsAndHomeNoDiscards()
        {
            byte[] config = File.ReadAllBytes(Config);
            using (new ModuleStandIn(""))
            {
                try
                {
                    frmMain home = Home();
                    frmMeasureReview review = home.FrmMeasureReview;
                    // Bar heights 0.10, 0.30, 0.45, 0.40, 0.05 and 0.25 mm, chosen so each figure
                    // below can be worked out.
                    DeviceRecording recording = Recording(0.10, 0.30, 0.45, 0.40, 0.05, 0.25);
                    // Added to the in-memory store only, so declining to save can be checked by
                    // looking it up later.
                    home.DatabaseInterface.AddRecording(recording);
                    home.Hide();
                    review.ShowRecording(recording, home.FrmPositionSensor);

                    UserControl basic = Ui.Field<UserControl>(review, "pnlBasicInfo");
                    // Circumference is the bar count, 6. Runout is 0.45 - 0.05 = 400 µm between
                    // bars 5 and 3. The largest step is 0.40 to 0.05 = 350 µm at bars 4-5. The
                    // mean step includes the wrap from bar 6 to bar 1: (0.20 + 0.15 + 0.05 + 0.35
                    // + 0.20 + 0.15) / 6 = 183 µm.
                    Assert.Equal(new[] { "Rotors", "R1", "6", "400µm@5-3", "350µm@4-5", "183µm", "worn" },
                        new[] { "txtFolder", "txtMachine", "txtCircumference", "txtTIR", "txtMBTB", "txtMeanBTB", "txtNotes" }.Select(name => Ui.Text(basic, name)));

                    // Advanced: bar groups of 3 by the keypad, over the seam of the revolution; an
                    // empty entry keeps the size.
                    Ui.Tap(review, "imgGraphOrText_Click");
                    UserControl advanced = Ui.Field<UserControl>(review, "pnlAdvancedInfo");
                    // The first keypad answer sets the group size to 3; the empty second answer
                    // must leave it at 3.
                    using (new Dialogs("3", ""))
                    {
                        Ui.Tap(advanced, "btnBarGroupSize_Click");
                        Ui.Tap(advanced, "btnBarGroupSize_Click");
                    }
                    Assert.Equal("3", Ui.Text(advanced, "btnBarGroupSize"));
                    // Mean step within each group of three: bars 4-6 step 0.35 and 0.20, averaging
                    // 275 µm, the largest. Groups that wrap past bar 6 average only 175 µm.
                    Assert.Equal("275µm@4-6", Ui.Text(advanced, "txtMeanBTBMax"));
                    // Largest span within a group of three: bars 3-5 run from 0.45 to 0.05, 400
                    // µm.
                    Assert.Equal("400µm@3-5", Ui.Text(advanced, "txtRunoutMax"));

                    // Any message box from here on is answered No.
                    using (Answers answers = new Answers(DialogResult.No))
                    {
                        // Chart: the line at the recording's highest displacement is in the chart's units.
                        Ui.Tap(review, "imgGraphOrText_Click");
                        ChartView chart = Ui.Field<ChartView>(review, "chartView");
                        // The marker at the highest displacement, 0.45 mm, must sit at 450, the
                        // chart's micrometre units.
                        Assert.Contains(450.0, Ui.Field<List<GraphObj>>(chart, "_objects").OfType<Marker>().Select(marker => Ui.Field<double>(marker, "_y")));
                        Press(review, Keys.Up);
                        // Up narrows the view by one bar at each end, from 0-5 to 1-4.
                        Assert.Equal(new[] { 1, 4 }, Shown(review));
                        Press(review, Keys.Right);
                        // Right moves the whole window one bar on, keeping its width.
                        Assert.Equal(new[] { 2, 5 }, Shown(review));
                        Press(review, Keys.Enter);
                        // Enter returns to all six bars.
                        Assert.Equal(new[] { 0, 5 }, Shown(review));

                        // Radial, then back to the text; a bar recording with no bars draws no error.
                        Ui.Tap(review, "imgGraphOrText_Click");
                        Ui.Tap(review, "imgGraphOrText_Click");
                        Assert.True(basic.Visible);
                        // Bar type with no bars and a single sample, to walk every view of a
                        // recording that has nothing to draw.
                        DeviceRecording noBars = Recording();
                        noBars.RecordingSamples.Add(new Sample(0, 0.1));
                        review.ShowRecording(noBars, null);
                        Ui.Tap(review, "imgGraphOrText_Click");
                        Ui.Tap(review, "imgGraphOrText_Click");
                        Ui.Tap(review, "imgGraphOrText_Click");
                        Assert.Empty(answers.Messages);
                        // Nothing is written before the user saves.
                        Assert.Empty(Directory.GetFiles(SeperateFileDatastore.RootDataFolder));

                        review.ShowRecording(recording, null);
                        // Home on an unsaved recording asks to save; the No given here discards
                        // it.
                        Ui.Tap(review, "imgHome_Click");
                        Assert.Equal(new[] { "Do you want to save this Recording?" }, answers.Messages);
                    }
                    // After the No the recording is gone from the in-memory store and the home
                    // screen is shown again.
                    Assert.Null(home.DatabaseInterface.FindRecording(recording.ID));
                    Assert.True(home.Visible);
                }
                finally
                {
                    Close(config);
                }
            }
        }

        [Fact]
        public void SaveRefusesEmptyFieldsThenWritesTheFileTheMachineAndTheNoteAndReturnsToTheReview()
        {
            byte[] config = File.ReadAllBytes(Config);
            using (new ModuleStandIn(""))
            {
                try
                {
                    frmMain home = Home();
                    frmSaveMeasurement save = home.FrmSaveMeasurement;
                    DeviceRecording recording = Recording(0.1, 0.2, 0.3);
                    home.FrmMeasureReview.ShowRecording(recording, home.FrmPositionSensor);
                    Ui.Tap(home.FrmMeasureReview, "imSave_Click");
                    Assert.True(save.Visible);

                    // Every message box gets OK; the two texts go to the machine keypad and then
                    // the notes keypad, in that order.
                    using (Answers answers = new Answers(DialogResult.OK, "Press 9", "rough face"))
                    {
                        Ui.Tap(save, "imgOK_Click");
                        // OK with nothing chosen shows a single message listing each missing field
                        // on its own line.
                        Assert.Equal(new[] { "Please select a User\r\nPlease select a Folder\r\nPlease select a Machine\r\n" }, answers.Messages);

                        Ui.Field<ComboBox>(save, "cboUser").SelectedIndex = 0;
                        Ui.Field<ComboBox>(save, "cboFolder").SelectedItem = "Sliprings";
                        // Choosing a folder moves focus on to the machine box, so the next keypad
                        // fills the machine.
                        Assert.True(Ui.Field<ComboBox>(save, "cboMachine").Focused);
                        Ui.Tap(save, "imgKeyboard_Click");
                        Ui.Field<TextBox>(save, "txtNotes").Focus();
                        // With the notes box focused the keypad fills the note and takes the
                        // second queued text.
                        Ui.Tap(save, "imgKeyboard_Click");
                        Ui.Tap(save, "imgOK_Click");
                        // Still the single earlier message: the filled-in save raises no new one.
                        Assert.Single(answers.Messages);
                    }

                    // File name is folder, machine and creation time joined by "!", with the space
                    // in the machine name written as an underscore.
                    string file = Path.Combine("Storage Card", "Ralnotec", "Data", "Sliprings!Press_9!" + recording.RecordingDatetimeCreated.ToString("dd-MMM-yy_HH-mm-ss") + ".ptr");
                    // Each line of the file holds a field name and its value separated by a comma.
                    Assert.Contains("RecordingNotes,rough face", File.ReadAllLines(file));
                    // The typed machine and note are added to the store's lists as well as to the
                    // recording.
                    Assert.Contains(home.DatabaseInterface.GetMasterMachineList("Sliprings"), machine => machine.MachineName == "Press 9");
                    Assert.Contains(home.DatabaseInterface.GetNotesList(), note => note.Note == "rough face");
                    Assert.Equal(new[] { "Sliprings", "Press 9", "rough face" },
                        new[] { "txtFolder", "txtMachine", "txtNotes" }.Select(name => Ui.Text(Ui.Field<UserControl>(home.FrmMeasureReview, "pnlBasicInfo"), name)));
                    Assert.StartsWith("Recorded", home.FrmMeasureReview.Text);
                }
                finally
                {
                    Close(config);
                }
            }
        }

        [Fact]
        public void FilesListsRecordingsOfEarlierRunsViewOpensOneAndDeleteRemovesItsFile()
        {
            using (new ModuleStandIn(""))
            {
                try
                {
                    DeviceRecording earlier = Recording(0.1, 0.2, 0.3);
                    // Saved straight to disk before the home screen exists, so only the start-up
                    // loader can bring it into the list.
                    earlier.RecordingDatetimeLastSaved = DateTime.Now;
                    new SeperateFileDatastore().SaveRecording(earlier);
                    string file = Directory.GetFiles(SeperateFileDatastore.RootDataFolder).Single();

                    frmMain home = Home();
                    frmMeasurementList files = home.FrmMeasurementTree;
                    Ui.Tap(home, "imgFiles_Click");
                    DataTable table = Ui.Field<DataTable>(files, "table");
                    Assert.Equal(earlier.ID.ToString(), table.Rows.Cast<DataRow>().Single()["ID"]);
                    // Title shows the free space as a whole percentage in brackets.
                    Assert.Matches(@"^Measurements +\(\d+% free\)$", files.Text);

                    Ui.Tap(files, "imView_Click");
                    // Compared by ID, since the review may hold a loaded copy rather than the
                    // saved instance.
                    Assert.Equal(earlier.ID, Ui.Field<DeviceRecording>(home.FrmMeasureReview, "_deviceRecording").ID);

                    using (Answers answers = new Answers(DialogResult.Yes))
                    {
                        // Delete asks once; Yes removes both the file and the row.
                        Ui.Tap(files, "imgDelete_Click");
                        Assert.Single(answers.Messages);
                    }
                    Assert.False(File.Exists(file));
                    Assert.Empty(Ui.Field<DataTable>(files, "table").Rows);
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }
    }
}

/*
 * Shows stored recordings in a read-only grid and lets the user open one for review or delete one.
 * ShowForm brings the form forward and calls RefreshList, which reloads the table from
 * _frmMain.DatabaseInterface, rebuilds the grid's column style and writes the free storage-card
 * percentage into the title. Viewing and deleting both resolve the selected recording through
 * GetSelectedRecordID, which maps the grid's current row to the table's ID column. Each tap
 * handler plays a sound through _frmMain before it acts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ralnotec.Profiler.DAL;
using System.Xml.Serialization;
using Ralnotec.Profiler.Messagebox;
using Ralnotec.Profiler.Sound;
using Ralnotec.Profiler.FileDialog;
using System.Data;

namespace Ralnotec.Profiler
{
    public partial class frmMeasurementList : System.Windows.Forms.Form, IShowForm
    {
        private PictureBox imView;
        private PictureBox imgDelete;
        private PictureBox imgBack;
       
        private frmMain _frmMain;

        /// <summary>
        /// Last table loaded by LoadRecordingList; DeleteRecord and ShowSelectedRecording return
        /// early while it is null (before the first refresh) or has no rows.
        /// </summary>
        private DataTable table;
        private System.Windows.Forms.DataGrid dgList;

        public frmMeasurementList(frmMain FrmMain)
        {
            this.InitializeComponent();
            this._frmMain = FrmMain;
        }

        public  void RefreshList()
        {
            LoadRecordingList();
            int? freePercent = StorageCardHelper.AvailableStorageCardSpacePercent;
            // A null percentage gives the title "Measurements   (Unknown% free)"; a value of 42
            // gives "Measurements   (42% free)".
            this.Text = "Measurements   (" + (freePercent.HasValue ? freePercent.Value.ToString() : "Unknown") + "% free)";
        }
       
        private void LoadRecordingList()
        {
            // The grid is unbound while the table and its styles are replaced, and is bound to the
            // new table only after the style is added.
            dgList.DataSource = null;
            table = _frmMain.DatabaseInterface.GetRecordingDataTable();

            dgList.TableStyles.Clear();
            DataGridTableStyle dTableStyle = new DataGridTableStyle();
            // The grid applies this style only to a source whose table name matches this mapping
            // name.
            dTableStyle.MappingName = table.TableName;
       
            foreach (DataColumn dc in table.Columns)
            {

                DataGridTextBoxColumn col = new DataGridTextBoxColumn();
                switch (dc.ColumnName)
                {

                    case "Date":
                        col.Width = 60;
                        break;
                    case "Folder":
                        col.Width = 60;
                        break;
                    case "Machine":
                        col.Width = 80;
                        break;
                    case "ID":
                        // A zero width hides the ID column while keeping it in the table, where
                        // GetSelectedRecordID reads it.
                        col.Width = 0;
                        break;
                    default:
                          // Any column other than these four throws, so a new column returned by
                          // GetRecordingDataTable needs its own case here.
                          throw new Exception("Column Name missing");
                }
                col.MappingName = dc.ColumnName;
                col.HeaderText = dc.ColumnName;

                dTableStyle.GridColumnStyles.Add(col);
            }


            dgList.TableStyles.Add(dTableStyle);
            dgList.DataSource = table;
        }

        private void imgBack_Click(object sender, EventArgs e)
        {
            _frmMain.PlayBackSound();
            _frmMain.ShowForm();
        }

        private void imgDelete_Click(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();
            DeleteRecord();
        }

   

        private void DeleteRecord()
        {
            if ((table == null) || (table.Rows.Count == 0)) return;

            Guid id = GetSelectedRecordID();

            DeviceRecording rec = _frmMain.DatabaseInterface.FindRecording(id);
            // Only a Yes answer deletes; the prompt uses the machine name and creation date of the
            // recording found by ID.
            if (DialogResult.Yes == Messagebox.Messagebox.Show("Delete DeviceRecording for " + rec.MachineName + " taken on " + rec.RecordingDatetimeCreated.ToShortDateString() + "?", "Are you sure?", MessageBoxButtons.YesNo))
            {
                _frmMain.DatabaseInterface.DeleteRecording(id);
                // Reloading afterwards removes the deleted row from the grid and updates the
                // free-space figure in the title.
                RefreshList();
            }

        }

        private void ShowSelectedRecording()
        {
            if ((table == null) || (table.Rows.Count == 0)) return;

            Guid id = GetSelectedRecordID();
            if (id == Guid.Empty) return;

            DeviceRecording dr = _frmMain.DatabaseInterface.FindRecording(id);

            _frmMain.FrmMeasureReview.ShowRecording(dr, this);
        }

        /// <summary>
        /// The ID column of the grid's current row; Guid.Empty when no row is current.
        /// </summary>
        public Guid GetSelectedRecordID()
        {
            int row = dgList.CurrentRowIndex;
            // A current row outside the table's range, such as -1, yields Guid.Empty, which
            // ShowSelectedRecording treats as no selection.
            if (row < 0 || row >= table.Rows.Count) return Guid.Empty;

            // The ID cell is turned into text and parsed back into a Guid.
            return new Guid(table.Rows[row]["ID"].ToString());
        }

        private void imView_Click(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();
            ShowSelectedRecording();
        }

        private void dgList_DoubleClick(object sender, EventArgs e)
        {
            _frmMain.PlayTapSound();
            ShowSelectedRecording();
        }

        public void ShowForm()
        {
            this.Show();
            this.BringToFront();
            // The list is reloaded on every show, so deletions or additions made elsewhere appear
            // without extra calls.
            RefreshList();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMeasurementList));
            this.imView = new System.Windows.Forms.PictureBox();
            this.imgDelete = new System.Windows.Forms.PictureBox();
            this.imgBack = new System.Windows.Forms.PictureBox();
            this.dgList = new System.Windows.Forms.DataGrid();
            this.SuspendLayout();
            // 
            // imView
            // 
            this.imView.Image = ((System.Drawing.Image)(resources.GetObject("imView.Image")));
            this.imView.Location = new System.Drawing.Point(120, 245);
            this.imView.Name = "imView";
            this.imView.Size = new System.Drawing.Size(120, 50);
            this.imView.Click += new System.EventHandler(this.imView_Click);
            // 
            // imgDelete
            // 
            this.imgDelete.Image = ((System.Drawing.Image)(resources.GetObject("imgDelete.Image")));
            this.imgDelete.Location = new System.Drawing.Point(60, 245);
            this.imgDelete.Name = "imgDelete";
            this.imgDelete.Size = new System.Drawing.Size(60, 50);
            this.imgDelete.Click += new System.EventHandler(this.imgDelete_Click);
            // 
            // imgBack
            // 
            this.imgBack.Image = ((System.Drawing.Image)(resources.GetObject("imgBack.Image")));
            this.imgBack.Location = new System.Drawing.Point(0, 245);
            this.imgBack.Name = "imgBack";
            this.imgBack.Size = new System.Drawing.Size(60, 50);
            this.imgBack.Click += new System.EventHandler(this.imgBack_Click);
            // 
            // dgList
            // 
            this.dgList.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.dgList.Font = new System.Drawing.Font("Arial Black", 8F, System.Drawing.FontStyle.Regular);
            this.dgList.Location = new System.Drawing.Point(0, 0);
            this.dgList.Name = "dgList";
            this.dgList.ReadOnly = true;
            this.dgList.Size = new System.Drawing.Size(238, 244);
            this.dgList.TabIndex = 8;
            this.dgList.DoubleClick += new System.EventHandler(this.dgList_DoubleClick);
            // 
            // frmMeasurementList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.dgList);
            this.Controls.Add(this.imView);
            this.Controls.Add(this.imgDelete);
            this.Controls.Add(this.imgBack);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMeasurementList";
            this.Text = "Measurements";
            this.ResumeLayout(false);

        }

        #endregion
    }

}

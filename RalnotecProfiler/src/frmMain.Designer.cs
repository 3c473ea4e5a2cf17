using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.DatabaseHelpers;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.Exceptions;
using Ralnotec.Profiler.FileDialog;
using Ralnotec.Profiler.HAL;
using Ralnotec.Profiler.Messagebox;
using Ralnotec.Profiler.OnscreenKeyboard;
using Ralnotec.Profiler.Sound;


namespace Ralnotec.Profiler
{
	partial class frmMain
	{
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.imgSetup = new System.Windows.Forms.PictureBox();
            this.imgFiles = new System.Windows.Forms.PictureBox();
            this.imgMeasure = new System.Windows.Forms.PictureBox();
            this.imgClose = new System.Windows.Forms.PictureBox();
            this.lblBatteryPercent = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblStoragePercent = new System.Windows.Forms.Label();
            this.pnlExitMenu = new System.Windows.Forms.Panel();
            this.pcbExit = new System.Windows.Forms.PictureBox();
            this.pcbShutdown = new System.Windows.Forms.PictureBox();
            this.pnlExitMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgSetup
            // 
            this.imgSetup.Image = ((System.Drawing.Image)(resources.GetObject("imgSetup.Image")));
            this.imgSetup.Location = new System.Drawing.Point(0, 220);
            this.imgSetup.Name = "imgSetup";
            this.imgSetup.Size = new System.Drawing.Size(240, 100);
            this.imgSetup.Click += new System.EventHandler(this.imgSetup_Click);
            // 
            // imgFiles
            // 
            this.imgFiles.Image = ((System.Drawing.Image)(resources.GetObject("imgFiles.Image")));
            this.imgFiles.Location = new System.Drawing.Point(0, 110);
            this.imgFiles.Name = "imgFiles";
            this.imgFiles.Size = new System.Drawing.Size(240, 110);
            this.imgFiles.Click += new System.EventHandler(this.imgFiles_Click);
            // 
            // imgMeasure
            // 
            this.imgMeasure.Image = ((System.Drawing.Image)(resources.GetObject("imgMeasure.Image")));
            this.imgMeasure.Location = new System.Drawing.Point(0, 0);
            this.imgMeasure.Name = "imgMeasure";
            this.imgMeasure.Size = new System.Drawing.Size(240, 110);
            this.imgMeasure.Click += new System.EventHandler(this.imgMeasure_Click);
            // 
            // imgClose
            // 
            this.imgClose.Image = ((System.Drawing.Image)(resources.GetObject("imgClose.Image")));
            this.imgClose.Location = new System.Drawing.Point(0, 0);
            this.imgClose.Name = "imgClose";
            this.imgClose.Size = new System.Drawing.Size(30, 30);
            this.imgClose.Click += new System.EventHandler(this.imgClose_Click);
            // 
            // lblBatteryPercent
            // 
            this.lblBatteryPercent.BackColor = System.Drawing.Color.White;
            this.lblBatteryPercent.ForeColor = System.Drawing.Color.Black;
            this.lblBatteryPercent.Location = new System.Drawing.Point(6, 294);
            this.lblBatteryPercent.Name = "lblBatteryPercent";
            this.lblBatteryPercent.Size = new System.Drawing.Size(34, 19);
            this.lblBatteryPercent.Text = "50%";
            this.lblBatteryPercent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 287);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(49, 33);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(189, 287);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(51, 33);
            // 
            // lblStoragePercent
            // 
            this.lblStoragePercent.BackColor = System.Drawing.Color.White;
            this.lblStoragePercent.ForeColor = System.Drawing.Color.Black;
            this.lblStoragePercent.Location = new System.Drawing.Point(198, 294);
            this.lblStoragePercent.Name = "lblStoragePercent";
            this.lblStoragePercent.Size = new System.Drawing.Size(34, 19);
            this.lblStoragePercent.Text = "50%";
            this.lblStoragePercent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlExitMenu
            // 
            this.pnlExitMenu.BackColor = System.Drawing.Color.Red;
            this.pnlExitMenu.Controls.Add(this.pcbExit);
            this.pnlExitMenu.Controls.Add(this.pcbShutdown);
            this.pnlExitMenu.Location = new System.Drawing.Point(0, 30);
            this.pnlExitMenu.Name = "pnlExitMenu";
            this.pnlExitMenu.Size = new System.Drawing.Size(136, 68);
            this.pnlExitMenu.Visible = false;
            this.pnlExitMenu.LostFocus += new System.EventHandler(this.pnlExitMenu_LostFocus);
            // 
            // pcbExit
            // 
            this.pcbExit.Image = ((System.Drawing.Image)(resources.GetObject("pcbExit.Image")));
            this.pcbExit.Location = new System.Drawing.Point(0, 2);
            this.pcbExit.Name = "pcbExit";
            this.pcbExit.Size = new System.Drawing.Size(135, 30);
            this.pcbExit.Click += new System.EventHandler(this.pcbExit_Click);
            // 
            // pcbShutdown
            // 
            this.pcbShutdown.Image = ((System.Drawing.Image)(resources.GetObject("pcbShutdown.Image")));
            this.pcbShutdown.Location = new System.Drawing.Point(0, 35);
            this.pcbShutdown.Name = "pcbShutdown";
            this.pcbShutdown.Size = new System.Drawing.Size(135, 30);
            this.pcbShutdown.Click += new System.EventHandler(this.pcbShutdown_Click);
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.pnlExitMenu);
            this.Controls.Add(this.lblStoragePercent);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.lblBatteryPercent);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.imgClose);
            this.Controls.Add(this.imgMeasure);
            this.Controls.Add(this.imgFiles);
            this.Controls.Add(this.imgSetup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.Text = "Profiler Tech Home";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.LostFocus += new System.EventHandler(this.frmMain_LostFocus);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            this.pnlExitMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox imgSetup;
        private System.Windows.Forms.PictureBox imgFiles;
        private System.Windows.Forms.PictureBox imgMeasure;
	    private System.Windows.Forms.PictureBox imgClose;
        private System.Windows.Forms.Label lblBatteryPercent;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblStoragePercent;
        private System.Windows.Forms.Panel pnlExitMenu;
        private System.Windows.Forms.PictureBox pcbExit;
        private System.Windows.Forms.PictureBox pcbShutdown;
    }
}

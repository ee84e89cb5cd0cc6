/*
 * Shows a fixed-size about dialog. The constructor first builds the designer layout, then replaces
 * the version label, the title and the description with localized text from MainForm.localizer. On
 * load, the first link of the link label is given its target, and the click handler later reads
 * that target back to open it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace App
{
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label_version;
	  /// <summary>
	  /// Required designer variable.
	  /// </summary>
	  private System.ComponentModel.Container components = null;

		public AboutForm(Point version){
			this.InitializeComponent();
			// The version comes in as a Point: X goes before the dot and Y after it, padded to two
			// digits. So Point(1, 5) shows as the localized prefix followed by 1.05.
			this.label_version.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Version)		+		version.X.ToString() + "." + version.Y.ToString("00");
			this.Text = "AVI-MET - " + MainForm.localizer.GetText(LocalizedStrings.StringKey.Information);
			this.label5.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.ProgramDescription);
		} //AboutForm
		
	  protected override void Dispose( bool disposing ) {
		  if( disposing ){
			  if(components != null){
			    components.Dispose();
			  }
		  }
		  base.Dispose( disposing );
	  } //Dispose

	  /// <summary>
	  /// Required method for Designer support - do not modify
	  /// the contents of this method with the code editor.
	  /// </summary>
	  private void InitializeComponent() {
		  System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
		this.button_OK = new System.Windows.Forms.Button();
		this.linkLabel1 = new System.Windows.Forms.LinkLabel();
		this.pictureBox1 = new System.Windows.Forms.PictureBox();
		this.label2 = new System.Windows.Forms.Label();
		this.label3 = new System.Windows.Forms.Label();
		this.label4 = new System.Windows.Forms.Label();
		this.label5 = new System.Windows.Forms.Label();
		this.pictureBox3 = new System.Windows.Forms.PictureBox();
		this.groupBox1 = new System.Windows.Forms.GroupBox();
		this.label_version = new System.Windows.Forms.Label();
		this.groupBox2 = new System.Windows.Forms.GroupBox();
		this.groupBox1.SuspendLayout();
		this.groupBox2.SuspendLayout();
		this.SuspendLayout();
		// 
		// button1
		// 
		this.button_OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.button_OK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.button_OK.Location = new System.Drawing.Point(112, 384);
		this.button_OK.Name = "OK";
		this.button_OK.Size = new System.Drawing.Size(72, 24);
		this.button_OK.TabIndex = 0;
		this.button_OK.Text = "OK";
		// 
		// linkLabel1
		// 
		this.linkLabel1.AccessibleRole = System.Windows.Forms.AccessibleRole.Row;
		this.linkLabel1.LinkArea = new System.Windows.Forms.LinkArea(0, 15);
		this.linkLabel1.Location = new System.Drawing.Point(104, 128);
		this.linkLabel1.Name = "linkLabel1";
		this.linkLabel1.Size = new System.Drawing.Size(96, 16);
		this.linkLabel1.TabIndex = 1;
		this.linkLabel1.TabStop = true;
		this.linkLabel1.Text = "www.vendor.example";
		this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
		// 
		// pictureBox1
		// 
		this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
		this.pictureBox1.Location = new System.Drawing.Point(72, 16);
		this.pictureBox1.Name = "pictureBox1";
		this.pictureBox1.Size = new System.Drawing.Size(152, 56);
		this.pictureBox1.TabIndex = 2;
		this.pictureBox1.TabStop = false;
		// 
		// label2
		// 
		this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.label2.Location = new System.Drawing.Point(72, 72);
		this.label2.Name = "label1";
		this.label2.Size = new System.Drawing.Size(168, 16);
		this.label2.TabIndex = 3;
		this.label2.Text = "Adam i Marek Kowalczyk";
		// 
		// label3
		// 
		this.label3.Location = new System.Drawing.Point(64, 88);
		this.label3.Name = "label2";
		this.label3.Size = new System.Drawing.Size(192, 16);
		this.label3.TabIndex = 4;
		this.label3.Text = "00-000 Miasto Przykładowa 1 ";
		// 
		// label4
		// 
		this.label4.Location = new System.Drawing.Point(56, 104);
		this.label4.Name = "label3";
		this.label4.Size = new System.Drawing.Size(192, 16);
		this.label4.TabIndex = 5;
		this.label4.Text = "tel. 000 000 00 00  fax 000 000 00 00";
		// 
		// label5
		// 
		this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.label5.Location = new System.Drawing.Point(24, 16);
		this.label5.Name = "label4";
		this.label5.Size = new System.Drawing.Size(248, 72);
		this.label5.TabIndex = 6;
		this.label5.Text = "Program graficznej prezentacji danych meteorologicznych przeznaczony do współprac" +
			"y z urządzeniem AVI-2001";
		this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		// 
		// pictureBox3
		// 
		this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
		this.pictureBox3.Location = new System.Drawing.Point(24, 104);
		this.pictureBox3.Name = "pictureBox3";
		this.pictureBox3.Size = new System.Drawing.Size(248, 80);
		this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.pictureBox3.TabIndex = 8;
		this.pictureBox3.TabStop = false;
		// 
		// groupBox1
		// 
		this.groupBox1.Controls.Add(this.label_version);
		this.groupBox1.Controls.Add(this.pictureBox3);
		this.groupBox1.Controls.Add(this.label5);
		this.groupBox1.Location = new System.Drawing.Point(8, 8);
		this.groupBox1.Name = "groupBox1";
		this.groupBox1.Size = new System.Drawing.Size(296, 200);
		this.groupBox1.TabIndex = 9;
		this.groupBox1.TabStop = false;
		// 
		// label6
		// 
		this.label_version.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.label_version.Location = new System.Drawing.Point(32, 168);
		this.label_version.Name = "label_version";
		this.label_version.Size = new System.Drawing.Size(168, 24);
		this.label_version.TabIndex = 9;
		this.label_version.Text = "Version";
		// 
		// groupBox2
		// 
		this.groupBox2.Controls.Add(this.label4);
		this.groupBox2.Controls.Add(this.label3);
		this.groupBox2.Controls.Add(this.linkLabel1);
		this.groupBox2.Controls.Add(this.label2);
		this.groupBox2.Controls.Add(this.pictureBox1);
		this.groupBox2.Location = new System.Drawing.Point(8, 216);
		this.groupBox2.Name = "groupBox2";
		this.groupBox2.Size = new System.Drawing.Size(296, 160);
		this.groupBox2.TabIndex = 10;
		this.groupBox2.TabStop = false;
		// 
		// Form_About
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.button_OK;
		this.ClientSize = new System.Drawing.Size(314, 416);
		this.Controls.Add(this.groupBox2);
		this.Controls.Add(this.groupBox1);
		this.Controls.Add(this.button_OK);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "Form_About";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "AVI-MET - informacje";
		this.Load += new System.EventHandler(this.AboutForm_Load);
		this.groupBox1.ResumeLayout(false);
		this.groupBox2.ResumeLayout(false);
		this.ResumeLayout(false);

	}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e){
        linkLabel1.Links[linkLabel1.Links.IndexOf(e.Link)].Visited = true;
        string target = (string) e.Link.LinkData;
        if ((target != null) && target.StartsWith("www"))
            System.Diagnostics.Process.Start(target);
    }

    /// <summary>
    /// Gives the first link its data. Without this, LinkData stays null and a click only marks the
    /// link as visited.
    /// </summary>
    private void AboutForm_Load(object sender, EventArgs e){
		linkLabel1.Links[0].LinkData = "www.vendor.example";
	}

	} //AboutForm
}//namespace

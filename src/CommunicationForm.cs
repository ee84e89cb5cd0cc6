/*
 * Top-most progress window shown while the device is being contacted. It keeps a reference to the
 * owning MainForm so that its abort button can reach that form's communicator. Progress is public
 * so that outside code can move the bar.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace App
{
	public class		CommunicationForm : System.Windows.Forms.Form
	{
	  // ZASOBY OBIEKTÓW DESIGNERA
	  public System.Windows.Forms.ProgressBar Progress;
	  private System.Windows.Forms.PictureBox pictureBox2;
	  private System.Windows.Forms.Button button_Przerwij;

	  /// zasób obiektu designera
	  private System.ComponentModel.Container components = null;
		private MainForm mainForm;

		
		public CommunicationForm( MainForm owner ) {
		  InitializeComponent();
			mainForm					= owner;
		}

	  /// zwalnianie użytych zasobów
	  protected override void Dispose( bool disposing )
	  {
		  if( disposing )
		  {
			  if(components != null)
			  {
			    components.Dispose();
			  }
		  }
		  base.Dispose( disposing );
	  }


	  /// INICJALIZACJA OBIEKTÓW DESINGERA - NIE ZMIENIAĆ
	  private void InitializeComponent()
	  {
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CommunicationForm));
		this.pictureBox2 = new System.Windows.Forms.PictureBox();
		this.Progress = new System.Windows.Forms.ProgressBar();
		this.button_Przerwij = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// pictureBox2
		// 
		this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
		this.pictureBox2.Location = new System.Drawing.Point(48, 32);
		this.pictureBox2.Name = "pictureBox1";
		this.pictureBox2.Size = new System.Drawing.Size(272, 64);
		this.pictureBox2.TabIndex = 1;
		this.pictureBox2.TabStop = false;
		// 
		// progressBar1
		// 
		this.Progress.Location = new System.Drawing.Point(24, 136);
		this.Progress.Name = "progressBar_Communication";
		this.Progress.Step = 1;
		this.Progress.Size = new System.Drawing.Size(304, 16);
		this.Progress.TabIndex = 3;
		// 
		// button1
		// 
		this.button_Przerwij.Location = new System.Drawing.Point(144, 160);
		this.button_Przerwij.Name = "button_Przerwij";
		this.button_Przerwij.Size = new System.Drawing.Size(72, 24);
		this.button_Przerwij.TabIndex = 4;
		this.button_Przerwij.Text = "Przerwij";
		this.button_Przerwij.Click += new System.EventHandler(this.button_Przerwij_Click);
		// 
		// Form_Communication
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CausesValidation = false;
		this.ClientSize = new System.Drawing.Size(354, 199);
		this.ControlBox = false;
		this.Controls.Add(this.button_Przerwij);
		this.Controls.Add(this.Progress);
		this.Controls.Add(this.pictureBox2);
		this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "Form_Communication";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Komunikacja";
		this.TopMost = true;
		this.Load += new System.EventHandler(this.CommunicationForm_Load);
		this.ResumeLayout(false);
	}
		
		/// <summary>
		/// Each time the form loads, the bar is reset to its minimum and the Polish designer
		/// captions are replaced with localized text.
		/// </summary>
		private void CommunicationForm_Load( object sender , EventArgs e ){
			this.Progress.Value	= this.Progress.Minimum;
			this.Text								= MainForm.localizer.GetText(LocalizedStrings.StringKey.Communication);
			this.button_Przerwij.Text				= MainForm.localizer.GetText(LocalizedStrings.StringKey.Abort);
		}
		
		/// <summary>
		/// Queues a Cancel command for the communication worker and only hides the window. The
		/// instance and its Progress bar stay alive for later use.
		/// </summary>
		private void button_Przerwij_Click( object sender , EventArgs e ){
			mainForm.communicator.Send( ProtocolHost.ProtocolCommand.Cancel );
			this.Hide();
		}
	} //klasa CommunicationForm
}// namespace

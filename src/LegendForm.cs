/*
 * Shows a small always-on-top tool window of checkboxes and two radio buttons that choose which
 * series the main form's chart draws. On load it puts localized labels on the controls and copies
 * the current flags from MainForm.settings into them. Only after that does it attach the change
 * handlers, so the initial values do not trigger writes or redraws. Each handler pushes its
 * control's state into mainForm.graphController, copies that value back into the shared settings,
 * and redraws mainForm.chart. The Infections checkbox enables or disables the two model radios,
 * and the AVI-MET radio, while enabled and checked, enables the infection percent checkbox.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



namespace App
{
	public class LegendForm : Form
	{
		private CheckBox checkBoxTemperature;
		private CheckBox checkBoxHumidity;
		private CheckBox checkBoxWet;
		private CheckBox checkBoxInfectionPercent;
		private CheckBox checkBoxInfections;
		private CheckBox checkBoxRain;
		private GroupBox groupBox1;
		private RadioButton radioButtonInfectionsAviMet;
		private RadioButton radioButtonInfectionsAvi2001;
		private GroupBox groupBoxInfections;
		private CheckBox checkBoxSpray;
		private CheckBox checkBoxDewPoint;
		private CheckBox checkBoxAdditionalTemperature;
		/// <summary>
		/// The owning form, reached per instance for graphController and chart, while settings and
		/// localizer are reached statically through MainForm.
		/// </summary>
		private MainForm mainForm;
		/// <summary>
		/// Never assigned here, so the null check in Dispose skips it and only base disposal runs.
		/// </summary>
		private Container components = null;

        /// <summary>
        /// Handlers dereference mainForm without a null check, so passing null only fails once a
        /// control is toggled.
        /// </summary>
        public LegendForm( MainForm mainForm )
		{
			InitializeComponent();
			this.mainForm = mainForm;
		}


        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer-style layout: every checkbox starts checked, both radios start unchecked, and
		/// the Polish texts are defaults that LegendForm_Load overwrites. Only Load is wired here;
		/// the change handlers are attached later.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new GroupBox();
			this.checkBoxAdditionalTemperature = new CheckBox();
			this.checkBoxDewPoint = new CheckBox();
			this.checkBoxSpray = new CheckBox();
            this.groupBoxInfections = new GroupBox();
			this.radioButtonInfectionsAviMet = new RadioButton();
			this.checkBoxInfectionPercent = new CheckBox();
			this.radioButtonInfectionsAvi2001 = new RadioButton();
			this.checkBoxRain = new CheckBox();
			this.checkBoxInfections = new CheckBox();
			this.checkBoxWet = new CheckBox();
			this.checkBoxHumidity = new CheckBox();
			this.checkBoxTemperature = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBoxInfections.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add( this.checkBoxAdditionalTemperature );
            this.groupBox1.Controls.Add( this.checkBoxDewPoint );
            this.groupBox1.Controls.Add( this.checkBoxSpray );
            this.groupBox1.Controls.Add( this.groupBoxInfections );
            this.groupBox1.Controls.Add( this.checkBoxRain );
            this.groupBox1.Controls.Add( this.checkBoxInfections );
            this.groupBox1.Controls.Add( this.checkBoxWet );
            this.groupBox1.Controls.Add( this.checkBoxHumidity );
            this.groupBox1.Controls.Add( this.checkBoxTemperature );
            this.groupBox1.Location = new System.Drawing.Point( 8, 8 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 152, 368 );
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // checkBox_Additional_Temperature
            // 
            this.checkBoxAdditionalTemperature.Checked = true;
            this.checkBoxAdditionalTemperature.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAdditionalTemperature.ForeColor = System.Drawing.Color.DarkCyan;
            this.checkBoxAdditionalTemperature.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxAdditionalTemperature.Location = new System.Drawing.Point( 8, 328 );
            this.checkBoxAdditionalTemperature.Name = "checkBox_Additional_Temperature";
            this.checkBoxAdditionalTemperature.Size = new System.Drawing.Size( 128, 32 );
            this.checkBoxAdditionalTemperature.TabIndex = 38;
            this.checkBoxAdditionalTemperature.Text = "Temperatura dodatkowa";
            // 
            // checkBox_Dew_Point
            // 
            this.checkBoxDewPoint.Checked = true;
            this.checkBoxDewPoint.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDewPoint.ForeColor = System.Drawing.Color.Black;
            this.checkBoxDewPoint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDewPoint.Location = new System.Drawing.Point( 8, 296 );
            this.checkBoxDewPoint.Name = "checkBox_Dew_Point";
            this.checkBoxDewPoint.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxDewPoint.TabIndex = 37;
            this.checkBoxDewPoint.Text = "Punkt rosy";
            // 
            // checkBox_Sprink
            // 
            this.checkBoxSpray.Checked = true;
            this.checkBoxSpray.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSpray.ForeColor = System.Drawing.Color.Maroon;
            this.checkBoxSpray.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxSpray.Location = new System.Drawing.Point( 8, 264 );
            this.checkBoxSpray.Name = "checkBox_Sprink";
            this.checkBoxSpray.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxSpray.TabIndex = 36;
            this.checkBoxSpray.Text = "Oprysk";
            // 
            // groupBox_Infections
            // 
            this.groupBoxInfections.Controls.Add( this.radioButtonInfectionsAviMet );
            this.groupBoxInfections.Controls.Add( this.checkBoxInfectionPercent );
            this.groupBoxInfections.Controls.Add( this.radioButtonInfectionsAvi2001 );
            this.groupBoxInfections.Location = new System.Drawing.Point( 8, 136 );
            this.groupBoxInfections.Name = "groupBox_Infections";
            this.groupBoxInfections.Size = new System.Drawing.Size( 136, 88 );
            this.groupBoxInfections.TabIndex = 35;
            this.groupBoxInfections.TabStop = false;
            // 
            // radioButton_InfectionsAVIMET
            // 
            this.radioButtonInfectionsAviMet.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonInfectionsAviMet.Location = new System.Drawing.Point( 8, 8 );
            this.radioButtonInfectionsAviMet.Name = "radioButton_InfectionsAVIMET";
            this.radioButtonInfectionsAviMet.Size = new System.Drawing.Size( 96, 24 );
            this.radioButtonInfectionsAviMet.TabIndex = 33;
            this.radioButtonInfectionsAviMet.Text = "AVI-MET";
            // 
            // checkBox_InfectionPercent
            // 
            this.checkBoxInfectionPercent.Checked = true;
            this.checkBoxInfectionPercent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInfectionPercent.ForeColor = System.Drawing.Color.Purple;
            this.checkBoxInfectionPercent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxInfectionPercent.Location = new System.Drawing.Point( 16, 32 );
            this.checkBoxInfectionPercent.Name = "checkBox_InfectionPercent";
            this.checkBoxInfectionPercent.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxInfectionPercent.TabIndex = 29;
            this.checkBoxInfectionPercent.Text = "Procent infekcji";
            // 
            // radioButton_InfectionsAVI2001
            // 
            this.radioButtonInfectionsAvi2001.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.radioButtonInfectionsAvi2001.Location = new System.Drawing.Point( 8, 56 );
            this.radioButtonInfectionsAvi2001.Name = "radioButton_InfectionsAVI2001";
            this.radioButtonInfectionsAvi2001.Size = new System.Drawing.Size( 96, 24 );
            this.radioButtonInfectionsAvi2001.TabIndex = 34;
            this.radioButtonInfectionsAvi2001.Text = "AVI-2001";
            // 
            // checkBox_Rain
            // 
            this.checkBoxRain.Checked = true;
            this.checkBoxRain.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRain.ForeColor = System.Drawing.Color.BlueViolet;
            this.checkBoxRain.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxRain.Location = new System.Drawing.Point( 8, 232 );
            this.checkBoxRain.Name = "checkBox_Rain";
            this.checkBoxRain.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxRain.TabIndex = 31;
            this.checkBoxRain.Text = "Opad";
            // 
            // checkBox_Infections
            // 
            this.checkBoxInfections.Checked = true;
            this.checkBoxInfections.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInfections.ForeColor = System.Drawing.Color.Red;
            this.checkBoxInfections.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxInfections.Location = new System.Drawing.Point( 8, 120 );
            this.checkBoxInfections.Name = "checkBox_Infections";
            this.checkBoxInfections.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxInfections.TabIndex = 30;
            this.checkBoxInfections.Text = "Infekcje";
            // 
            // checkBox_Wet
            // 
            this.checkBoxWet.Checked = true;
            this.checkBoxWet.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWet.ForeColor = System.Drawing.Color.MidnightBlue;
            this.checkBoxWet.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxWet.Location = new System.Drawing.Point( 8, 88 );
            this.checkBoxWet.Name = "checkBox_Wet";
            this.checkBoxWet.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxWet.TabIndex = 28;
            this.checkBoxWet.Text = "Zwilżenie";
            // 
            // checkBox_Humidity
            // 
            this.checkBoxHumidity.Checked = true;
            this.checkBoxHumidity.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxHumidity.ForeColor = System.Drawing.Color.Blue;
            this.checkBoxHumidity.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxHumidity.Location = new System.Drawing.Point( 8, 56 );
            this.checkBoxHumidity.Name = "checkBox_Humidity";
            this.checkBoxHumidity.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxHumidity.TabIndex = 6;
            this.checkBoxHumidity.Text = "Wilgotność";
            // 
            // checkBox_Temperature
            // 
            this.checkBoxTemperature.Checked = true;
            this.checkBoxTemperature.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTemperature.ForeColor = System.Drawing.Color.Red;
            this.checkBoxTemperature.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxTemperature.Location = new System.Drawing.Point( 8, 24 );
            this.checkBoxTemperature.Name = "checkBox_Temperature";
            this.checkBoxTemperature.Size = new System.Drawing.Size( 112, 16 );
            this.checkBoxTemperature.TabIndex = 5;
            this.checkBoxTemperature.Text = "Temperatura";
            // 
            // Form_Legend
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
            this.ClientSize = new System.Drawing.Size( 168, 384 );
            this.Controls.Add( this.groupBox1 );
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Form_Legend";
            this.ShowInTaskbar = false;
            this.Text = "Legenda";
            this.TopMost = true;
            this.Load += new System.EventHandler( this.LegendForm_Load );
            this.groupBox1.ResumeLayout( false );
            this.groupBoxInfections.ResumeLayout( false );
            this.ResumeLayout( false );

        }

        /// <summary>
        /// Runs once when the form first loads, in three phases: labels, then state from settings,
        /// then handler wiring. Their order matters.
        /// </summary>
        private void LegendForm_Load( object sender, System.EventArgs e )
        {
			// The designer strings stay visible only if Load never runs.
			Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Legend );
			checkBoxHumidity.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Humidity );
			checkBoxTemperature.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Temperature );
			checkBoxAdditionalTemperature.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.AdditionalTemperature );
			checkBoxWet.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.LeafWetness );
			checkBoxInfectionPercent.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.InfectionPercent );
			checkBoxInfections.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Infections );
			checkBoxRain.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Precipitation );
			checkBoxSpray.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Spray );
			checkBoxDewPoint.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.DewPoint );

			// These assignments raise no handler yet, because CheckedChanged is attached only at
			// the end of this method.
			checkBoxTemperature.Checked = MainForm.settings.ShowTemperature;
			checkBoxAdditionalTemperature.Checked = MainForm.settings.ShowAdditionalTemperature;
			checkBoxHumidity.Checked = MainForm.settings.ShowHumidity;
			checkBoxWet.Checked = MainForm.settings.ShowLeafWetness;
			checkBoxInfectionPercent.Checked = MainForm.settings.ShowInfectionPercent;
			checkBoxInfections.Checked = MainForm.settings.ShowInfections;
			checkBoxRain.Checked = MainForm.settings.ShowPrecipitation;
			checkBoxSpray.Checked = MainForm.settings.ShowSprays;
			checkBoxDewPoint.Checked = MainForm.settings.ShowDewPoint;

			// The two radios are set from the same flag: settings.UseDeviceModel true selects the
			// device model, false the PC model.
			radioButtonInfectionsAviMet.Checked = !MainForm.settings.UseDeviceModel;
			radioButtonInfectionsAvi2001.Checked = MainForm.settings.UseDeviceModel;
			// The radios can be used only while infections are shown.
			radioButtonInfectionsAviMet.Enabled = radioButtonInfectionsAvi2001.Enabled = checkBoxInfections.Checked;
			// For example, ShowInfections true with UseDeviceModel true selects AVI-2001, so the
			// percent box is disabled even though it may stay checked.
			checkBoxInfectionPercent.Enabled = checkBoxInfections.Checked && radioButtonInfectionsAviMet.Checked;

			// Attaching after the initial state is set keeps Load from writing settings back and
			// redrawing once per control. EnabledChanged is likewise attached after the Enabled
			// assignment above, so that assignment does not fire it.
			this.checkBoxDewPoint.CheckedChanged += new System.EventHandler(this.checkBoxDewPoint_CheckedChanged);
			this.checkBoxSpray.CheckedChanged += new System.EventHandler(this.checkBoxSpray_CheckedChanged);
			this.radioButtonInfectionsAviMet.CheckedChanged += new System.EventHandler(this.radioButtonInfectionsAviMet_CheckedChanged);
			this.radioButtonInfectionsAviMet.EnabledChanged += new System.EventHandler(this.radioButtonInfectionsAviMet_EnabledChanged);
			this.checkBoxInfectionPercent.CheckedChanged += new System.EventHandler(this.checkBoxInfectionPercent_CheckedChanged);
			this.radioButtonInfectionsAvi2001.CheckedChanged += new System.EventHandler(this.radioButtonInfectionsAvi2001_CheckedChanged);
			this.checkBoxRain.CheckedChanged += new System.EventHandler(this.checkBoxRain_CheckedChanged);
			this.checkBoxInfections.CheckedChanged += new System.EventHandler(this.checkBoxInfections_CheckedChanged);
			this.checkBoxWet.CheckedChanged += new System.EventHandler(this.checkBoxWet_CheckedChanged);
			this.checkBoxHumidity.CheckedChanged += new System.EventHandler(this.checkBoxHumidity_CheckedChanged);
			this.checkBoxTemperature.CheckedChanged += new System.EventHandler(this.checkBoxTemperature_CheckedChanged);
			this.checkBoxAdditionalTemperature.CheckedChanged += new System.EventHandler(this.checkBoxAdditionalTemperature_CheckedChanged);
        }


        /// <summary>
        /// Every checkbox handler follows this pattern: set the controller flag, read it back into
        /// settings, then redraw. Settings therefore mirror whatever the controller accepted.
        /// </summary>
        private void checkBoxTemperature_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowTemperature = this.checkBoxTemperature.Checked;
            MainForm.settings.ShowTemperature = mainForm.graphController.ShowTemperature;
            mainForm.chart.Redraw();
        }

        private void checkBoxAdditionalTemperature_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowAdditionalTemperature = this.checkBoxAdditionalTemperature.Checked;
            MainForm.settings.ShowAdditionalTemperature = mainForm.graphController.ShowAdditionalTemperature;
            mainForm.chart.Redraw();
        }

        private void checkBoxHumidity_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowHumidity = this.checkBoxHumidity.Checked;
            MainForm.settings.ShowHumidity = mainForm.graphController.ShowHumidity;
            mainForm.chart.Redraw();
        }

        private void checkBoxWet_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowLeafWetness = this.checkBoxWet.Checked;
            MainForm.settings.ShowLeafWetness = mainForm.graphController.ShowLeafWetness;
            mainForm.chart.Redraw();
        }

        private void checkBoxInfectionPercent_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowInfectionPercent = this.checkBoxInfectionPercent.Checked;
            MainForm.settings.ShowInfectionPercent = mainForm.graphController.ShowInfectionPercent;
            mainForm.chart.Redraw();
        }

        /// <summary>
        /// Besides toggling the series, this gates the model radios.
        /// </summary>
        private void checkBoxInfections_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowInfections = this.checkBoxInfections.Checked;
            MainForm.settings.ShowInfections = mainForm.graphController.ShowInfections;
            // When this changes the radio's Enabled value,
            // radioButtonInfectionsAviMet_EnabledChanged runs and recomputes whether the percent
            // box is enabled.
            this.radioButtonInfectionsAviMet.Enabled = this.checkBoxInfections.Checked;
            this.radioButtonInfectionsAvi2001.Enabled = this.checkBoxInfections.Checked;
            mainForm.chart.Redraw();
        }

        private void checkBoxRain_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowPrecipitation = this.checkBoxRain.Checked;
            MainForm.settings.ShowPrecipitation = mainForm.graphController.ShowPrecipitation;
            mainForm.chart.Redraw();
        }

        private void checkBoxSpray_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowSprays = this.checkBoxSpray.Checked;
            MainForm.settings.ShowSprays = mainForm.graphController.ShowSprays;
            mainForm.chart.Redraw();
        }


        /// <summary>
        /// Keeps the infection percent checkbox's Enabled state in step with the AVI-MET radio's
        /// Enabled state, while that radio is checked. This way, hiding infections also greys out
        /// the percent option, and showing them again leaves it greyed out under the other model.
        /// </summary>
        private void radioButtonInfectionsAviMet_EnabledChanged( object sender, System.EventArgs e )
        {
            // Example: unchecking Infections disables the radio, so this sets percent to disabled.
            // Rechecking it with AVI-2001 selected leaves Checked false, so percent stays
            // disabled.
            if( this.radioButtonInfectionsAviMet.Enabled == true && this.radioButtonInfectionsAviMet.Checked )
            {
                this.checkBoxInfectionPercent.Enabled = true;
            }
            else
            {
                this.checkBoxInfectionPercent.Enabled = false;
            }
            return;
        }

        /// <summary>
        /// Switching models fires this handler and the device model's one. Both write the same flag,
        /// UseDeviceModel = !(PC model checked) = (device model checked), so whichever runs last
        /// leaves it consistent.
        /// </summary>
        private void radioButtonInfectionsAviMet_CheckedChanged( object sender, System.EventArgs e )
        {
            // The AVI-MET radio being unchecked means the device model is in use.
            mainForm.graphController.UseDeviceModel = !this.radioButtonInfectionsAviMet.Checked;
            MainForm.settings.UseDeviceModel = mainForm.graphController.UseDeviceModel;
            // The radios can only be clicked while enabled, so this yields the same result as the
            // EnabledChanged rule.
            this.checkBoxInfectionPercent.Enabled = this.radioButtonInfectionsAviMet.Checked;
            mainForm.chart.Redraw();
        }

        private void radioButtonInfectionsAvi2001_CheckedChanged( object sender, System.EventArgs e )
        {
            // Writes the same flag as the AVI-MET handler, from the opposite radio.
            mainForm.graphController.UseDeviceModel = this.radioButtonInfectionsAvi2001.Checked;
            MainForm.settings.UseDeviceModel = mainForm.graphController.UseDeviceModel;
            // This tests AVI-MET's state, not AVI-2001's, so both radio handlers enable the
            // percent box under one rule.
            this.checkBoxInfectionPercent.Enabled = this.radioButtonInfectionsAviMet.Checked;
            mainForm.chart.Redraw();
        }

        /// <summary>
        /// Same pattern as the other checkbox handlers, for the dew point series.
        /// </summary>
        private void checkBoxDewPoint_CheckedChanged( object sender, System.EventArgs e )
        {
            mainForm.graphController.ShowDewPoint = this.checkBoxDewPoint.Checked;
            MainForm.settings.ShowDewPoint = mainForm.graphController.ShowDewPoint;
            mainForm.chart.Redraw();
        }
    }
}

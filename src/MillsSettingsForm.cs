/*
 * Edits the Mills algorithm settings held in the shared MainForm.settings object through read-only
 * spin lists. OnFormLoad localizes the captions, fills each list with its allowed values and
 * selects the current setting. OnSaveClick parses the chosen texts back into the settings and
 * closes the form, while cancel closes it without writing anything. The three time settings are
 * stored as counts of 12-minute steps and shown as HH:MM text, so the load and save paths must
 * keep the same format and step.
 */
using System;
using System.Windows.Forms;
namespace App
{
    public class MillsSettingsForm : Form
    {
        private Label minWetTimeLabel;
        private Label maxBreakTimeLabel;
        private Label leafDryingTimeLabel;
        private Label humidityThresholdLabel;
        /// <summary>
        /// Read-only, so a value can only be picked from the items built in OnFormLoad, which keeps
        /// the text in the HH:MM shape that OnSaveClick slices by position.
        /// </summary>
        private DomainUpDown minWetTimeUpDown;
        private DomainUpDown maxBreakTimeUpDown;
        private Splitter splitter;
        private DomainUpDown leafDryingTimeUpDown;
        private DomainUpDown humidityThresholdUpDown;
        private Button saveButton;
        private Button cancelButton;
        private System.ComponentModel.Container components = null;
        
        public MillsSettingsForm()
        {
            InitializeComponent();
        }
        
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
                if ( components != null )
                    components.Dispose();
            base.Dispose( disposing );
        }
        
        private void InitializeComponent()
        {
            minWetTimeLabel = new Label();
            maxBreakTimeLabel = new Label();
            leafDryingTimeLabel = new Label();
            humidityThresholdLabel = new Label();
            minWetTimeUpDown = new DomainUpDown();
            maxBreakTimeUpDown = new DomainUpDown();
            splitter = new Splitter();
            leafDryingTimeUpDown = new DomainUpDown();
            humidityThresholdUpDown = new DomainUpDown();
            saveButton = new Button();
            cancelButton = new Button();
            SuspendLayout();
            this.minWetTimeLabel.Location = new System.Drawing.Point( 32 , 32 );
            this.minWetTimeLabel.Name = "label1";
            this.minWetTimeLabel.Size = new System.Drawing.Size( 128 , 16 );
            this.minWetTimeLabel.TabIndex = 3;
            this.minWetTimeLabel.Text = "Minimalny czas opadu";
            this.maxBreakTimeLabel.Location = new System.Drawing.Point( 32 , 64 );
            this.maxBreakTimeLabel.Name = "label2";
            this.maxBreakTimeLabel.Size = new System.Drawing.Size( 136 , 16 );
            this.maxBreakTimeLabel.TabIndex = 4;
            this.maxBreakTimeLabel.Text = "Maksymalny czas przerwy";
            this.leafDryingTimeLabel.Location = new System.Drawing.Point( 32 , 104 );
            this.leafDryingTimeLabel.Name = "label3";
            this.leafDryingTimeLabel.Size = new System.Drawing.Size( 127 , 16 );
            this.leafDryingTimeLabel.TabIndex = 5;
            this.leafDryingTimeLabel.Text = "Czas wysychania liścia";
            this.humidityThresholdLabel.Location = new System.Drawing.Point( 32 , 136 );
            this.humidityThresholdLabel.Name = "label4";
            this.humidityThresholdLabel.Size = new System.Drawing.Size( 112 , 16 );
            this.humidityThresholdLabel.TabIndex = 6;
            this.humidityThresholdLabel.Text = "Próg wilgotności";
            this.minWetTimeUpDown.ImeMode = ImeMode.NoControl;
            this.minWetTimeUpDown.Location = new System.Drawing.Point( 224 , 32 );
            this.minWetTimeUpDown.Name = "domainUpDown_MinimalnyCzasOpadu";
            this.minWetTimeUpDown.ReadOnly = true;
            this.minWetTimeUpDown.Size = new System.Drawing.Size( 48 , 20 );
            this.minWetTimeUpDown.TabIndex = 8;
            this.minWetTimeUpDown.Text = "0";
            this.maxBreakTimeUpDown.ImeMode = ImeMode.NoControl;
            this.maxBreakTimeUpDown.Location = new System.Drawing.Point( 224 , 64 );
            this.maxBreakTimeUpDown.Name = "domainUpDown_MaksymalnyCzasPrzerwy";
            this.maxBreakTimeUpDown.ReadOnly = true;
            this.maxBreakTimeUpDown.Size = new System.Drawing.Size( 48 , 20 );
            this.maxBreakTimeUpDown.TabIndex = 9;
            this.maxBreakTimeUpDown.Text = "0";
            this.splitter.Location = new System.Drawing.Point( 0 , 0 );
            this.splitter.Name = "splitter1";
            this.splitter.Size = new System.Drawing.Size( 3 , 208 );
            this.splitter.TabIndex = 11;
            this.splitter.TabStop = false;
            this.leafDryingTimeUpDown.ImeMode = ImeMode.NoControl;
            this.leafDryingTimeUpDown.Location = new System.Drawing.Point( 224 , 96 );
            this.leafDryingTimeUpDown.Name = "domainUpDown_CzasWysychaniaLiscia";
            this.leafDryingTimeUpDown.ReadOnly = true;
            this.leafDryingTimeUpDown.Size = new System.Drawing.Size( 48 , 20 );
            this.leafDryingTimeUpDown.TabIndex = 12;
            this.leafDryingTimeUpDown.Text = "0";
            this.humidityThresholdUpDown.ImeMode = ImeMode.NoControl;
            this.humidityThresholdUpDown.Location = new System.Drawing.Point( 224 , 128 );
            this.humidityThresholdUpDown.Name = "domainUpDown_ProgWilgotnosci";
            this.humidityThresholdUpDown.ReadOnly = true;
            this.humidityThresholdUpDown.Size = new System.Drawing.Size( 48 , 20 );
            this.humidityThresholdUpDown.TabIndex = 13;
            this.humidityThresholdUpDown.Text = "0";
            this.saveButton.DialogResult = DialogResult.Yes;
            this.saveButton.Location = new System.Drawing.Point( 176 , 168 );
            this.saveButton.Name = "button_Zapisz";
            this.saveButton.Size = new System.Drawing.Size( 64 , 24 );
            this.saveButton.TabIndex = 14;
            this.saveButton.Text = "Zapisz";
            this.saveButton.Click += new System.EventHandler( this.OnSaveClick );
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point( 88 , 168 );
            this.cancelButton.Name = "button_Anuluj";
            this.cancelButton.Size = new System.Drawing.Size( 72 , 24 );
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = "Anuluj";
            this.cancelButton.Click += new System.EventHandler( this.OnCancelClick );
            this.AutoScaleBaseSize = new System.Drawing.Size( 5 , 13 );
            this.ClientSize = new System.Drawing.Size( 338 , 208 );
            this.Controls.Add( cancelButton );
            this.Controls.Add( saveButton );
            this.Controls.Add( humidityThresholdUpDown );
            this.Controls.Add( leafDryingTimeUpDown );
            this.Controls.Add( splitter );
            this.Controls.Add( maxBreakTimeUpDown );
            this.Controls.Add( minWetTimeUpDown );
            this.Controls.Add( humidityThresholdLabel );
            this.Controls.Add( leafDryingTimeLabel );
            this.Controls.Add( maxBreakTimeLabel );
            this.Controls.Add( minWetTimeLabel );
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "Form_MillsSettings";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Form_MillsSettings";
            this.Load += new System.EventHandler( this.OnFormLoad );
            this.ResumeLayout( false );
        }
        
        private void OnFormLoad( object sender, EventArgs e )
        {
            int n = 0;
            int hours = 0;
            int minutes = 0;
            this.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.MillsAlgorithmSettings );
            saveButton.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Save );
            cancelButton.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.Cancel );
            // Lists 05:00 down to 03:00 in 12-minute steps, 11 items; for example, n = 288 becomes
            // 04:48.
            n = 300;
            while ( n >= 180 )
                {
                    hours = n / 60;
                    minutes = n % 60;
                    minWetTimeUpDown.Items.Add( hours.ToString( "00" ) + ":" + minutes.ToString( "00" ) );
                    n -= 12;
                }
            // Converts stored steps to minutes, so a stored 20 gives 240 minutes and the text
            // 04:00, which is compared with the item texts to pick the selection.
            n = MainForm.settings.MinWetTime * 12;
            hours = n / 60;
            minutes = ( n % 60 );
            minWetTimeUpDown.SelectedItem = hours.ToString( "00" ) + ":" + minutes.ToString( "00" );
            minWetTimeLabel.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.MinWetTime );
            // Lists 08:00 down to 06:00 in 12-minute steps, 11 items.
            n = 480;
            while ( n >= 360 )
                {
                    hours = n / 60;
                    minutes = n % 60;
                    maxBreakTimeUpDown.Items.Add( hours.ToString( "00" ) + ":" + minutes.ToString( "00" ) );
                    n -= 12;
                }
            n = MainForm.settings.MaxBreakTime * 12;
            hours = n / 60;
            minutes = ( n % 60 );
            maxBreakTimeUpDown.SelectedItem = hours.ToString( "00" ) + ":" + minutes.ToString( "00" );
            maxBreakTimeLabel.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.MaxBreakTime );
            // Lists 05:00 down to 00:00 in 12-minute steps, 26 items.
            n = 300;
            while ( n >= 0 )
                {
                    hours = n / 60;
                    minutes = n % 60;
                    leafDryingTimeUpDown.Items.Add( hours.ToString( "00" ) + ":" + minutes.ToString( "00" ) );
                    n -= 12;
                }
            n = MainForm.settings.LeafDryingTime * 12;
            hours = n / 60;
            minutes = ( n % 60 );
            leafDryingTimeUpDown.SelectedItem = hours.ToString( "00" ) + ":" + minutes.ToString( "00" );
            leafDryingTimeLabel.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.LeafDryingTime );
            // Humidity uses plain two-digit values from 99 down to 70, with no time conversion.
            n = 99;
            while ( n >= 70 )
                {
                    humidityThresholdUpDown.Items.Add( n.ToString( "00" ) );
                    n--;
                }
            humidityThresholdUpDown.SelectedItem = MainForm.settings.HumidityThreshold.ToString( "00" );
            humidityThresholdLabel.Text = MainForm.localizer.GetText( LocalizedStrings.StringKey.HumidityThreshold );
        }
        
        private void OnSaveClick( object sender, EventArgs e )
        {
            int n = 0;
            // Reads the hours from the first two characters and the minutes from the two after the
            // colon; for example, 04:48 gives 4 * 60 + 48 = 288 minutes.
            n = ( int.Parse( minWetTimeUpDown.Text.Substring( 0 , 2 ) ) * 60 ) + int.Parse( minWetTimeUpDown.Text.Substring( 3 , 2 ) );
            // Integer division turns minutes back into 12-minute steps, so 288 is stored as 24.
            // Every list item is a multiple of 12, so no remainder is lost.
            MainForm.settings.MinWetTime = ( byte )( n / 12 );
            n = ( int.Parse( maxBreakTimeUpDown.Text.Substring( 0 , 2 ) ) * 60 ) + int.Parse( maxBreakTimeUpDown.Text.Substring( 3 , 2 ) );
            MainForm.settings.MaxBreakTime = ( byte ) ( n / 12 );
            n = ( int.Parse( leafDryingTimeUpDown.Text.Substring( 0 , 2 ) ) * 60 ) + int.Parse( leafDryingTimeUpDown.Text.Substring( 3 , 2 ) );
            MainForm.settings.LeafDryingTime = ( byte )( n / 12 );
            // The humidity text is parsed directly as the stored byte.
            MainForm.settings.HumidityThreshold = byte.Parse( humidityThresholdUpDown.Text );
            this.Close();
        }
        
        private void OnCancelClick( object sender, EventArgs e )
        {
            this.Close();
        }
    }
}

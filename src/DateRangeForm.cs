/*
 * Lets the user pick a start and end date for the data shown. On load, both pickers are bounded by
 * the days of the first and last entries in records. Every ValueChanged writes the picked value
 * straight into the MainForm.DateRange passed to the constructor, so the range follows the user's
 * edits before OK or Cancel is pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace App
{
	public class DateRangeForm : System.Windows.Forms.Form
	{
	  // ZASOBY OBIEKTÓW DESIGNERA
		private System.Windows.Forms.Button button_Anuluj;
		private System.Windows.Forms.Button button_Zatwierdz;
		private System.Windows.Forms.Label label_DataPoczatku;
		private System.Windows.Forms.Label label_DataKonca;
		private System.Windows.Forms.DateTimePicker dateTimePicker_Min;
		private System.Windows.Forms.DateTimePicker dateTimePicker_Max;

		/// <summary>
		/// Written by both ValueChanged handlers; this form never reads it back.
		/// </summary>
		private MainForm.DateRange range;
		
		private TimeSeriesList								 records = null;
	  // ZASOBY OBIEKTÓW DESIGNERA
		private System.ComponentModel.Container components = null;
		

		public		DateRangeForm						( TimeSeriesList records , MainForm.DateRange range ){
			InitializeComponent();
			this.records					= records;
			this.range					= range;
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


	  private void InitializeComponent()
	  {
			this.button_Anuluj					= new System.Windows.Forms.Button();
			this.button_Zatwierdz				= new System.Windows.Forms.Button();
			this.label_DataPoczatku				= new System.Windows.Forms.Label();
			this.label_DataKonca				= new System.Windows.Forms.Label();
			this.dateTimePicker_Min				= new System.Windows.Forms.DateTimePicker();
			this.dateTimePicker_Max				= new System.Windows.Forms.DateTimePicker();
			this.SuspendLayout();
			// 
			// button_Anuluj
			// 
			this.button_Anuluj.DialogResult		= System.Windows.Forms.DialogResult.Cancel;
			this.button_Anuluj.Location			= new System.Drawing.Point(88, 104);
			this.button_Anuluj.Name				= "button_Anuluj";
			this.button_Anuluj.Size				= new System.Drawing.Size(72, 24);
			this.button_Anuluj.TabIndex			= 0;
			this.button_Anuluj.Text				= "Anuluj";
			this.button_Anuluj.Click			+= new System.EventHandler(this.button_Anuluj_Click);
			//
			// button_Zatwierdz
			//
			this.button_Zatwierdz.DialogResult					= System.Windows.Forms.DialogResult.OK;
			this.button_Zatwierdz.Location						= new System.Drawing.Point(176, 104);
			this.button_Zatwierdz.Name							= "button_Zatwierdz";
			this.button_Zatwierdz.Size							= new System.Drawing.Size(64, 24);
			this.button_Zatwierdz.TabIndex						= 1;
			this.button_Zatwierdz.Text							= "Zatwierdź";
			//
			// label_DataPoczatku
			//
			this.label_DataPoczatku.Location				= new System.Drawing.Point(32, 16);
			this.label_DataPoczatku.Name					= "label_DataPoczatku";
			this.label_DataPoczatku.Size					= new System.Drawing.Size(128, 24);
			this.label_DataPoczatku.TabIndex				= 4;
			this.label_DataPoczatku.Text					= "Data początku";
			this.label_DataPoczatku.TextAlign				= System.Drawing.ContentAlignment.TopCenter;
			//
			// label_DataKonca
			//
			this.label_DataKonca.Location					= new System.Drawing.Point(176, 16);
			this.label_DataKonca.Name						= "label_DataKonca";
			this.label_DataKonca.Size						= new System.Drawing.Size(128, 24);
			this.label_DataKonca.TabIndex					= 5;
			this.label_DataKonca.Text						= "Data końca";
			this.label_DataKonca.TextAlign					= System.Drawing.ContentAlignment.TopCenter;
			//
			// dateTimePicker_Min
			//
			this.dateTimePicker_Min.Format				= System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePicker_Min.Location			= new System.Drawing.Point(24, 56);
			this.dateTimePicker_Min.Name				= "dateTimePicker_Min";
			this.dateTimePicker_Min.Size				= new System.Drawing.Size(136, 20);
			this.dateTimePicker_Min.TabIndex			= 6;
			this.dateTimePicker_Min.ValueChanged		+= new System.EventHandler(this.dateTimePicker_Min_ValueChanged);
			//
			// dateTimePicker_Max
			//
			this.dateTimePicker_Max.Format				= System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePicker_Max.Location			= new System.Drawing.Point(176, 56);
			this.dateTimePicker_Max.Name				= "dateTimePicker_Max";
			this.dateTimePicker_Max.Size				= new System.Drawing.Size(136, 20);
			this.dateTimePicker_Max.TabIndex			= 7;
			this.dateTimePicker_Max.ValueChanged		+= new System.EventHandler(this.dateTimePicker_Max_ValueChanged);
			//
			// Form_DataPresentationRange
			//
			this.AutoScaleBaseSize						= new System.Drawing.Size(5, 13);
			this.CancelButton							= this.button_Anuluj;
			this.ClientSize								= new System.Drawing.Size(338, 144);
			this.Controls.Add(this.dateTimePicker_Max);
			this.Controls.Add(this.dateTimePicker_Min);
			this.Controls.Add(this.label_DataKonca);
			this.Controls.Add(this.label_DataPoczatku);
			this.Controls.Add(this.button_Zatwierdz);
			this.Controls.Add(this.button_Anuluj);
			this.FormBorderStyle						= System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name									= "Form_DataPresentationRange";
			this.ShowInTaskbar							= false;
			this.StartPosition							= System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text									= "Form_DataPresentationRange";
			this.Load									+= new System.EventHandler(this.DateRangeForm_Load);
			this.ResumeLayout(false);
	}
		
		private void DateRangeForm_Load( object sender , EventArgs e ){
			// Both pickers first get the widest bounds. If records is empty, these stay the only
			// limits and the pickers keep their current values.
			dateTimePicker_Min.MinDate			= new DateTime( 1753 , 01 , 01 );
			dateTimePicker_Min.MaxDate			= new DateTime( 9998 , 12 , 31 );

			dateTimePicker_Max.MinDate			= new DateTime( 1753 , 01 , 01 );
			dateTimePicker_Max.MaxDate			= new DateTime( 9998 , 12 , 31 );
			if ( records.Count > 0 )
			{
				// The first entry sets the earliest day that can be picked, cut back to midnight.
				// A first sample taken at 14:20 gives 00:00 of that day as both the start value
				// and the lower bound.
				Sample sample			= (Sample)records[0];
				DateTime date	= new DateTime( sample.Timestamp.Year
												, sample.Timestamp.Month
												, sample.Timestamp.Day
												, 0
												, 0
												, 0 );
				// Value is set before MinDate. When the value changes, the assignment raises
				// ValueChanged, which copies the date into range.FromDate.
				dateTimePicker_Min.Value			= date;
				dateTimePicker_Min.MinDate			= date;

				// The last entry sets the latest selectable moment to 23:48 of its day, and the
				// same event passes it into range.ToDate.
				sample				= (Sample)records[records.Count - 1];
				date				= new DateTime( sample.Timestamp.Year
													, sample.Timestamp.Month
													, sample.Timestamp.Day
													, 23
													, 48
													, 0 );

				dateTimePicker_Max.Value			= date;
				dateTimePicker_Max.MaxDate			= date;
			}
			this.Text								= MainForm.localizer.GetText(LocalizedStrings.StringKey.DateRange);
			this.label_DataPoczatku.Text			= MainForm.localizer.GetText(LocalizedStrings.StringKey.StartDate);
			this.label_DataKonca.Text				= MainForm.localizer.GetText(LocalizedStrings.StringKey.StopDate);
			this.button_Anuluj.Text					= MainForm.localizer.GetText(LocalizedStrings.StringKey.Cancel);
			this.button_Zatwierdz.Text				= MainForm.localizer.GetText(LocalizedStrings.StringKey.Apply);
		}
		
		/// <summary>
		/// The caller sees the Cancel DialogResult set on this button. Edits already written to
		/// range are not undone.
		/// </summary>
		private void button_Anuluj_Click( object sender , EventArgs e ){
				this.Close();
		}
		
		private void dateTimePicker_Min_ValueChanged( object sender , EventArgs e ){
		  // ZMIANA PRZEDZIAŁU CZASOWEGO
			range.FromDate = dateTimePicker_Min.Value;
		}
		
		private void dateTimePicker_Max_ValueChanged( object sender , EventArgs e ){
		  // ZMIANA PRZEDZIAŁU CZASOWEGO
			range.ToDate = dateTimePicker_Max.Value;
		}
	} //DateRangeForm
}// namespace

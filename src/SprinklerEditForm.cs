/*
 * Shows a dialog that edits one Reading in place, or fills in a new one and adds it to a
 * RecordList. The constructor sets the title and button state from the mode, then copies the
 * reading's date, hour, period values, label and description into the controls. Each text box is
 * checked on Validating against a regex: a failure turns the text red and keeps focus in that box.
 * Save writes the controls back into the same Reading object, Remove deletes it from the list, and
 * both close the form. Load replaces the designer's Polish captions with localized text.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace App
{
	public class SprinklerEditForm: Form
	{
		private Button saveButton;
		private Button cancelButton;
		private Button removeButton;
		private Label sprayDateLabel;
		private Label brandNameLabel;
		private Label commentLabel;
		private DateTimePicker sprayDatePicker;	
		private ComboBox sprayHourComboBox;
		private TextBox curativePeriodTextBox;
		private TextBox preventivePeriodTextBox;
		private TextBox brandNameTextBox;
		private TextBox commentTextBox;
		private Reading reading = null;
		private RecordList records = null;
		/// <summary>
		/// Accepts only one or more ASCII digits: "12" passes, while "", "-3" and "1.5" fail. With
		/// MaxLength 4 on both period boxes, accepted text runs from "0" to "9999".
		/// </summary>
		private Regex numberRegex = new Regex("^([0-9]+)$");
		/// <summary>
		/// Needs at least one ASCII letter or digit first, then any characters except a comma: "Abc
		/// 1" passes, while " Abc", "A,b" and "" fail.
		/// </summary>
		private Regex brandNameRegex = new Regex("^(([0-9]|[a-z]|[A-Z])+)([^,]*)$");
		/// <summary>
		/// Accepts any text without a comma, including the empty string.
		/// </summary>
		private Regex commentRegex = new Regex("^([^,]*)$");
		private Label curativePeriodLabel;
		private Label preventivePeriodLabel;
		private Label sprayHourLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public enum FormMode { Edit, Add };
		
		/// <summary>
		/// In Edit mode the remove button is shown and save is enabled at once. Add mode keeps the
		/// designer defaults: remove is hidden and save stays disabled until the brand name
		/// validates.
		/// </summary>
		public SprinklerEditForm(Reading reading, RecordList records, FormMode mode)
		{
			this.InitializeComponent();
			
			switch(mode)
			{
				case FormMode.Edit:
					this.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Edit);
					removeButton.Visible = true;
					saveButton.Enabled = true;
				break;
				
				case SprinklerEditForm.FormMode.Add:
					this.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Add);
				break;
			}
			
			
			
			this.reading = reading;
			this.records = records;
			// Only the date part goes into the picker, at midnight, because the hour is held in
			// the combo box. For example, 14:30 gives the date at 00:00 and index 14, and Save
			// rebuilds 14:00, so minutes and seconds are not carried back.
			sprayDatePicker.Value = new DateTime(reading.Time.Year, reading.Time.Month, reading.Time.Day, 0, 0, 0);
			// The items are "0" to "23" in order, so the index equals the hour.
			sprayHourComboBox.SelectedIndex = reading.Time.Hour;
			curativePeriodTextBox.Text = reading.HoursBefore.ToString();
			preventivePeriodTextBox.Text = reading.HoursAfter.ToString();
			brandNameTextBox.Text = reading.Label;
			commentTextBox.Text = reading.Description;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.saveButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.sprayDateLabel = new System.Windows.Forms.Label();
			this.sprayHourLabel = new System.Windows.Forms.Label();
			this.sprayDatePicker = new System.Windows.Forms.DateTimePicker();
			this.removeButton = new System.Windows.Forms.Button();
			this.sprayHourComboBox = new System.Windows.Forms.ComboBox();
			this.curativePeriodLabel = new System.Windows.Forms.Label();
			this.preventivePeriodLabel = new System.Windows.Forms.Label();
			this.curativePeriodTextBox = new System.Windows.Forms.TextBox();
			this.preventivePeriodTextBox = new System.Windows.Forms.TextBox();
			this.brandNameLabel = new System.Windows.Forms.Label();
			this.brandNameTextBox = new System.Windows.Forms.TextBox();
			this.commentLabel = new System.Windows.Forms.Label();
			this.commentTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// button_Zapisz
			// 
			this.saveButton.Enabled = false;
			this.saveButton.Location = new System.Drawing.Point(392, 192);
			this.saveButton.Name = "button_Zapisz";
			this.saveButton.Size = new System.Drawing.Size(72, 24);
			this.saveButton.TabIndex = 0;
			this.saveButton.Text = "Zapisz";
			this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// button_Anuluj
			// 
			this.cancelButton.CausesValidation = false;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(304, 192);
			this.cancelButton.Name = "button_Anuluj";
			this.cancelButton.Size = new System.Drawing.Size(72, 24);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Anuluj";
			this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// label_DataOprysku
			// 
			this.sprayDateLabel.Location = new System.Drawing.Point(32, 32);
			this.sprayDateLabel.Name = "label_DataOprysku";
			this.sprayDateLabel.Size = new System.Drawing.Size(96, 16);
			this.sprayDateLabel.TabIndex = 2;
			this.sprayDateLabel.Text = "Data oprysku";
			this.sprayDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label_GodzinaWykonania
			// 
			this.sprayHourLabel.Location = new System.Drawing.Point(160, 32);
			this.sprayHourLabel.Name = "label_GodzinaWykonania";
			this.sprayHourLabel.Size = new System.Drawing.Size(104, 16);
			this.sprayHourLabel.TabIndex = 3;
			this.sprayHourLabel.Text = "Godzina wykonania";
			this.sprayHourLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.sprayHourLabel.Click += new System.EventHandler(this.SprayHourLabel_Click);
			// 
			// dateTimePicker1
			// 
			this.sprayDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.sprayDatePicker.Location = new System.Drawing.Point(16, 56);
			this.sprayDatePicker.Name = "dateTimePicker1";
			this.sprayDatePicker.Size = new System.Drawing.Size(128, 20);
			this.sprayDatePicker.TabIndex = 5;
			// 
			// button_Usun
			// 
			this.removeButton.Location = new System.Drawing.Point(216, 192);
			this.removeButton.Name = "button_Usun";
			this.removeButton.Size = new System.Drawing.Size(72, 24);
			this.removeButton.TabIndex = 6;
			this.removeButton.Text = "Usuń";
			this.removeButton.Visible = false;
			this.removeButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// comboBox_GodzinaOprysku
			// 
			this.sprayHourComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sprayHourComboBox.Items.AddRange(new object[] {
														"0",
														"1",
														"2",
														"3",
														"4",
														"5",
														"6",
														"7",
														"8",
														"9",
														"10",
														"11",
														"12",
														"13",
														"14",
														"15",
														"16",
														"17",
														"18",
														"19",
														"20",
														"21",
														"22",
														"23"});
			this.sprayHourComboBox.Location = new System.Drawing.Point(184, 56);
			this.sprayHourComboBox.Name = "comboBox_GodzinaOprysku";
			this.sprayHourComboBox.Size = new System.Drawing.Size(56, 21);
			this.sprayHourComboBox.TabIndex = 7;
			this.sprayHourComboBox.SelectedIndexChanged += new System.EventHandler(this.SprayHourComboBox_SelectedIndexChanged);
			// 
			// label_DzialanieInterwencyjnie
			// 
			this.curativePeriodLabel.Location = new System.Drawing.Point(272, 16);
			this.curativePeriodLabel.Name = "label_DzialanieInterwencyjnie";
			this.curativePeriodLabel.Size = new System.Drawing.Size(104, 32);
			this.curativePeriodLabel.TabIndex = 8;
			this.curativePeriodLabel.Text = "Działanie interwencyjnie";
			this.curativePeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.curativePeriodLabel.Click += new System.EventHandler(this.CurativePeriodLabel_Click);
			// 
			// label_DzialanieZapobiegawcze
			// 
			this.preventivePeriodLabel.Location = new System.Drawing.Point(376, 16);
			this.preventivePeriodLabel.Name = "label_DzialanieZapobiegawcze";
			this.preventivePeriodLabel.Size = new System.Drawing.Size(120, 32);
			this.preventivePeriodLabel.TabIndex = 9;
			this.preventivePeriodLabel.Text = "Działanie zapobiegawcze";
			this.preventivePeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.preventivePeriodLabel.Click += new System.EventHandler(this.PreventivePeriodLabel_Click);
			// 
			// textBox_czas_interwencji
			// 
			this.curativePeriodTextBox.Location = new System.Drawing.Point(288, 56);
			this.curativePeriodTextBox.MaxLength = 4;
			this.curativePeriodTextBox.Name = "textBox_czas_interwencji";
			this.curativePeriodTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.curativePeriodTextBox.Size = new System.Drawing.Size(64, 20);
			this.curativePeriodTextBox.TabIndex = 10;
			this.curativePeriodTextBox.Text = "";
			this.curativePeriodTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.curativePeriodTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.PeriodTextBox_Validating);
			this.curativePeriodTextBox.TextChanged += new System.EventHandler(this.CurativePeriodTextBox_TextChanged);
			// 
			// textBox_czas_zapobiegania
			// 
			this.preventivePeriodTextBox.Location = new System.Drawing.Point(400, 56);
			this.preventivePeriodTextBox.MaxLength = 4;
			this.preventivePeriodTextBox.Name = "textBox_czas_zapobiegania";
			this.preventivePeriodTextBox.Size = new System.Drawing.Size(64, 20);
			this.preventivePeriodTextBox.TabIndex = 11;
			this.preventivePeriodTextBox.Text = "";
			this.preventivePeriodTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.preventivePeriodTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.PeriodTextBox_Validating);
			this.preventivePeriodTextBox.TextChanged += new System.EventHandler(this.PreventivePeriodTextBox_TextChanged);
			// 
			// label_NazwaSrodka
			// 
			this.brandNameLabel.Location = new System.Drawing.Point(24, 104);
			this.brandNameLabel.Name = "label_NazwaSrodka";
			this.brandNameLabel.Size = new System.Drawing.Size(96, 24);
			this.brandNameLabel.TabIndex = 12;
			this.brandNameLabel.Text = "Nazwa środka (max. 10 znaków)";
			this.brandNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textBox_NazwaSrodka
			// 
			this.brandNameTextBox.Location = new System.Drawing.Point(32, 144);
			this.brandNameTextBox.MaxLength = 10;
			this.brandNameTextBox.Name = "textBox_NazwaSrodka";
			this.brandNameTextBox.Size = new System.Drawing.Size(88, 20);
			this.brandNameTextBox.TabIndex = 13;
			this.brandNameTextBox.Text = "";
			this.brandNameTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.brandNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.BrandNameTextBox_Validating);
			// 
			// label_komentarz
			// 
			this.commentLabel.Location = new System.Drawing.Point(224, 112);
			this.commentLabel.Name = "label_komentarz";
			this.commentLabel.Size = new System.Drawing.Size(184, 24);
			this.commentLabel.TabIndex = 14;
			this.commentLabel.Text = "Komentarz";
			this.commentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.commentLabel.Click += new System.EventHandler(this.CommentLabel_Click);
			// 
			// textBox_Komentarz
			// 
			this.commentTextBox.Location = new System.Drawing.Point(224, 144);
			this.commentTextBox.MaxLength = 25;
			this.commentTextBox.Name = "textBox_Komentarz";
			this.commentTextBox.Size = new System.Drawing.Size(184, 20);
			this.commentTextBox.TabIndex = 15;
			this.commentTextBox.Text = "";
			this.commentTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.commentTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.CommentTextBox_Validating);
			this.commentTextBox.TextChanged += new System.EventHandler(this.CommentTextBox_TextChanged);
			// 
			// Form_Sprink_Edit_Add
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(498, 224);
			this.Controls.Add(this.commentTextBox);
			this.Controls.Add(this.brandNameTextBox);
			this.Controls.Add(this.preventivePeriodTextBox);
			this.Controls.Add(this.curativePeriodTextBox);
			this.Controls.Add(this.commentLabel);
			this.Controls.Add(this.brandNameLabel);
			this.Controls.Add(this.preventivePeriodLabel);
			this.Controls.Add(this.curativePeriodLabel);
			this.Controls.Add(this.sprayHourComboBox);
			this.Controls.Add(this.removeButton);
			this.Controls.Add(this.sprayDatePicker);
			this.Controls.Add(this.sprayHourLabel);
			this.Controls.Add(this.sprayDateLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.saveButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Form_Sprink_Edit_Add";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Form_Sprink_Edit_Add";
			this.Load += new EventHandler(this.SprinklerEditForm_Load);
			this.ResumeLayout(false);
		}

		#endregion
		
		private void SaveButton_Click(object sender, EventArgs e)
		{
			reading.Time = sprayDatePicker.Value;
			// The picker holds midnight, so adding the index hours restores the time: index 7
			// gives 07:00 on the chosen date.
			reading.Time = reading.Time.AddHours(sprayHourComboBox.SelectedIndex);
			// Throws FormatException if the text is not a plain integer.
			reading.HoursBefore = int.Parse(curativePeriodTextBox.Text);
			reading.HoursAfter = int.Parse(preventivePeriodTextBox.Text);
			reading.Label = brandNameTextBox.Text;
			reading.Description = commentTextBox.Text;

			// An edited reading is already in the list; only a new one is added.
			if (!records.Contains(reading))
				records.Add(reading);

			this.Close();
		}
		
		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		
		private void RemoveButton_Click(object sender, EventArgs e)
		{
			// The same Reading instance that was passed in is removed.
			records.Remove(reading);
			this.Close();
		}
		
		/// <summary>
		/// Runs after the constructor, so these captions replace the designer text. The title set
		/// from the mode is left as it is.
		/// </summary>
		private void SprinklerEditForm_Load(object sender, EventArgs e)
		{
			// Nagłówki	
			sprayDateLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.SprayDate);
			sprayHourLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.SprayHour);
			curativePeriodLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.CurrativePeriod);
			preventivePeriodLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.PreventativePeriod);
			brandNameLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.BrandName);
			commentLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Comment);
			
			// Przyciski
			removeButton.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Remove);
			cancelButton.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Cancel);
			saveButton.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Save);
		}

		private void PeriodTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// One handler serves both period boxes and acts on whichever box raised the event.
			Match match = numberRegex.Match((sender as TextBox).Text);

			if (match.Success)
			{
				e.Cancel = false;
				(sender as TextBox).ForeColor = System.Drawing.SystemColors.WindowText;
			
			}
			else
			{
				e.Cancel = true;
				(sender as TextBox).ForeColor = Color.Red;
				
			}
		}

		private void BrandNameTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Match match = brandNameRegex.Match((sender as TextBox).Text);

			if (match.Success)
			{
				e.Cancel = false;
				(sender as TextBox).ForeColor = System.Drawing.SystemColors.WindowText;
				// Of the three validators, only this one changes the save button, so a valid brand
				// name is what turns Save on in Add mode.
				saveButton.Enabled = true;
			}
			else
			{
				e.Cancel = true;
				(sender as TextBox).ForeColor = Color.Red;
				saveButton.Enabled = false;
			}
		}

		private void CommentTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Setting e.Cancel to true keeps focus here until any comma is removed.
			Match match = commentRegex.Match((sender as TextBox).Text);

			if (match.Success)
			{
				e.Cancel = false;
				(sender as TextBox).ForeColor = System.Drawing.SystemColors.WindowText;
	
			}
			else
			{
				e.Cancel = true;
				(sender as TextBox).ForeColor = Color.Red;

			}
		}
		
		private void PreventivePeriodTextBox_TextChanged(object sender, EventArgs e)
		{
		}
		
		private void CurativePeriodTextBox_TextChanged(object sender, EventArgs e)
		{
		}
		
		private void PreventivePeriodLabel_Click(object sender, EventArgs e)
		{
		}
		
		private void CurativePeriodLabel_Click(object sender, EventArgs e)
		{
		}
		
		private void SprayHourComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
		}
		
		private void SprayHourLabel_Click(object sender, EventArgs e)
		{
		}
		
		
		private void CommentTextBox_TextChanged(object sender, EventArgs e)
		{
		}
		
		private void CommentLabel_Click(object sender, EventArgs e)
		{
		}
	}
}

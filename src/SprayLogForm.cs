/*
 * Shows every entry of the main form's sprays collection as one row of read-only text boxes under
 * the column header labels, with an edit button on each row. Adding or editing opens a
 * SprinklerEditForm over that same collection. Afterwards the panel's controls are disposed and
 * the rows are rebuilt from scratch, using the shared position and rowIndex fields, which must be
 * reset before each rebuild. Save sorts the collection through the main form, writes it to the
 * spray file path and closes. On load, the designer texts are replaced with localized strings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace App
{	
    public class SprayLogForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Supplies the sprays list, sorting and saving; set in the constructor and used by every
		/// handler and by FillPanel.
		/// </summary>
		private MainForm mainForm;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Label sprayDateLabel;
		private System.Windows.Forms.Label sprayHourLabel;
		private System.Windows.Forms.Label sprayBrandLabel;
		private System.Windows.Forms.Label commentLabel;
		private System.Windows.Forms.Label curativeLabel;
		private System.Windows.Forms.Label preventiveLabel;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Button cancelButton;

		private System.ComponentModel.Container components;

		/// <summary>
		/// Stored in each edit button's Tag. It matches the button's index in mainForm.sprays only
		/// because FillPanel walks the list in order from zero.
		/// </summary>
		private int rowIndex = 0;    
		/// <summary>
		/// Top-left corner of the next control, in mainPanel coordinates. X moves across the
		/// columns within a row, and Y grows once per row.
		/// </summary>
		private PointF position = new PointF(10,0);

		public SprayLogForm(MainForm mainForm)
		{
			InitializeComponent();
			this.mainForm = mainForm;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
					
			this.addButton = new System.Windows.Forms.Button();
			this.sprayDateLabel = new System.Windows.Forms.Label();
			this.sprayHourLabel = new System.Windows.Forms.Label();
			this.curativeLabel = new System.Windows.Forms.Label();
			this.preventiveLabel = new System.Windows.Forms.Label();
			this.sprayBrandLabel = new System.Windows.Forms.Label();
			this.commentLabel = new System.Windows.Forms.Label();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.saveButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button_Dodaj
			// 
			this.addButton.Location = new System.Drawing.Point(704, 368);
			this.addButton.Name = "button_Dodaj";
			this.addButton.Size = new System.Drawing.Size(56, 24);
			this.addButton.TabIndex = 7;
			this.addButton.Text = "Dodaj";
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// label_DataOprysku
			// 
			this.sprayDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.sprayDateLabel.Location = new System.Drawing.Point(72, 8);
			this.sprayDateLabel.Name = "label_DataOprysku";
			this.sprayDateLabel.Size = new System.Drawing.Size(88, 32);
			this.sprayDateLabel.TabIndex = 1;
			this.sprayDateLabel.Text = "Data oprysku";
			this.sprayDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label_GodzinaWykonania
			// 
			this.sprayHourLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.sprayHourLabel.Location = new System.Drawing.Point(160, 8);
			this.sprayHourLabel.Name = "label_GodzinaWykonania";
			this.sprayHourLabel.Size = new System.Drawing.Size(72, 32);
			this.sprayHourLabel.TabIndex = 2;
			this.sprayHourLabel.Text = "Godzina wykonania";
			this.sprayHourLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label_DzialanieInterwencyjne
			// 
			this.curativeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.curativeLabel.Location = new System.Drawing.Point(240, 8);
			this.curativeLabel.Name = "label_DzialanieInterwencyjne";
			this.curativeLabel.Size = new System.Drawing.Size(88, 32);
			this.curativeLabel.TabIndex = 3;
			this.curativeLabel.Text = "Działanie interwencyjne";
			this.curativeLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label_DzialanieZapobiegawcze
			// 
			this.preventiveLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.preventiveLabel.Location = new System.Drawing.Point(336, 8);
			this.preventiveLabel.Name = "label_DzialanieZapobiegawcze";
			this.preventiveLabel.Size = new System.Drawing.Size(104, 32);
			this.preventiveLabel.TabIndex = 4;
			this.preventiveLabel.Text = "Działanie zapobiegawcze";
			this.preventiveLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label_NazwaOprysku
			// 
			this.sprayBrandLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.sprayBrandLabel.Location = new System.Drawing.Point(448, 8);
			this.sprayBrandLabel.Name = "label_NazwaOprysku";
			this.sprayBrandLabel.Size = new System.Drawing.Size(88, 32);
			this.sprayBrandLabel.TabIndex = 5;
			this.sprayBrandLabel.Text = "Nazwa oprysku";
			this.sprayBrandLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label_Komentarz
			// 
			this.commentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.commentLabel.Location = new System.Drawing.Point(576, 16);
			this.commentLabel.Name = "label_Komentarz";
			this.commentLabel.Size = new System.Drawing.Size(168, 24);
			this.commentLabel.TabIndex = 6;
			this.commentLabel.Text = "Komentarz";
			this.commentLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// panel_main
			// 
			this.mainPanel.AutoScroll = true;
			this.mainPanel.Location = new System.Drawing.Point(0, 48);
			this.mainPanel.Name = "panel_main";
			this.mainPanel.Size = new System.Drawing.Size(784, 304);
			this.mainPanel.TabIndex = 7;
			// 
			// button_Zapisz
			// 
			this.saveButton.Location = new System.Drawing.Point(632, 368);
			this.saveButton.Name = "button_Zapisz";
			this.saveButton.Size = new System.Drawing.Size(56, 24);
			this.saveButton.TabIndex = 8;
			this.saveButton.Text = "Zapisz";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// button_Anuluj
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(560, 368);
			this.cancelButton.Name = "button_Anuluj";
			this.cancelButton.Size = new System.Drawing.Size(56, 24);
			this.cancelButton.TabIndex = 10;
			this.cancelButton.Text = "Anuluj";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// Form_Sprink
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(784, 408);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.sprayDateLabel);
			this.Controls.Add(this.sprayHourLabel);
			this.Controls.Add(this.curativeLabel);
			this.Controls.Add(this.preventiveLabel);
			this.Controls.Add(this.sprayBrandLabel);
			this.Controls.Add(this.commentLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MinimumSize = new System.Drawing.Size(790, 430);
			this.Name = "Form_Sprink";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Form_Sprink";
			this.Load += new System.EventHandler(this.SprayLogForm_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The new reading's time is the current time cut down to the hour, with zero hours and
		/// empty texts; SprinklerEditForm in Add mode receives the collection along with it. The
		/// panel is rebuilt whatever the dialog returned.
		/// </summary>
		private void addButton_Click(object sender, System.EventArgs e)
		{
			DateTime now = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,DateTime.Now.Hour,0,0);
			Reading reading = new Reading(now,0,0,"","");
			SprinklerEditForm form = new SprinklerEditForm(reading,mainForm.sprays,SprinklerEditForm.FormMode.Add);
			form.ShowDialog(this);
			form.Dispose();
			// Disposing a child control removes it from its parent's Controls collection, so the
			// loop runs from the last index down to keep the remaining indices valid.
			for (int control = mainPanel.Controls.Count - 1; control >= 0; control--) mainPanel.Controls[control].Dispose();
			mainPanel.Controls.Clear();
			// Without this reset, the rebuilt rows would be placed below where the old ones ended.
			position.X=10;
			position.Y=0;
			rowIndex =0;
			FillPanel();
		}

		/// <summary>
		/// Maps the clicked button's Tag back to a list index. Any exception inside the try is
		/// swallowed, and the panel then stays as it was.
		/// </summary>
		private void editButton_Click(object sender, System.EventArgs e)
		{
			Button button = (Button)sender;
			int index = (int)button.Tag;
			try
			{
				Reading reading = (Reading)mainForm.sprays[index];
				SprinklerEditForm form = new SprinklerEditForm(reading,mainForm.sprays,SprinklerEditForm.FormMode.Edit);
				form.ShowDialog(this);
				form.Dispose();
				// Sorting may reorder the list, so the panel is rebuilt afterwards to make the
				// button tags match list positions again.
				mainForm.SortSprays();
				for (int control = mainPanel.Controls.Count - 1; control >= 0; control--) mainPanel.Controls[control].Dispose();
				mainPanel.Controls.Clear();
				position.X=10;
				position.Y=0;
				rowIndex =0;
				FillPanel();
			}catch(Exception) 
			{
			}
		}

		/// <summary>
		/// Builds the rows once, relying on position still holding its initial value (10, 0).
		/// </summary>
		private void SprayLogForm_Load(object sender, System.EventArgs e)
		{
			this.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Sprays);
			sprayDateLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.SprayDate);
			sprayHourLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.SprayHour);
			curativeLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.CurrativePeriod);
			preventiveLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.PreventativePeriod);
			sprayBrandLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.SprayBrand);
			commentLabel.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Comment);
			cancelButton.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Cancel);
			saveButton.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Save);
			addButton.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Add);
			FillPanel();	
		}

		private void FillPanel()
		{
			// Only rowIndex is reset here; callers must reset position themselves.
			rowIndex=0;
			// Every column size below is derived from this font's Size and Height, so changing it
			// rescales the rows.
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9);
			for(int index=0;index<mainForm.sprays.Count;index++)
			{
				Reading reading = (Reading)mainForm.sprays[index];
				
				Button editButton = new Button();
				editButton.Text = MainForm.localizer.GetText(LocalizedStrings.StringKey.Edit);
				// The width scales with the text length: a 4-character text at size 9 gives 9 × 4
				// × 1.2 = 43.2, which truncates to 43 px.
				editButton.Size = new Size((int)(this.Font.Size*editButton.Text.Length*1.2f),(int)(this.Font.Height*1.6f));
				editButton.Location = new System.Drawing.Point((int)position.X,(int)position.Y);
				editButton.Tag = rowIndex;
				editButton.Click += new System.EventHandler(this.editButton_Click);
				editButton.Parent = mainPanel;
				// Each box is centred under its header label: X is set to the label's centre, then
				// half the box width is subtracted. For the date column, 72 + 88/2 = 116; the box
				// is 9 × 8 = 72 wide, so it starts at 116 − 36 = 80.
				position.X = sprayDateLabel.Location.X+ sprayDateLabel.Width/2f;

				TextBox dateBox = new TextBox();
				dateBox.Text = reading.Time.ToShortDateString();
					
				dateBox.TextAlign = HorizontalAlignment.Center;
				dateBox.Size = new Size((int)this.Font.Size*8,(int)(this.Font.Height*1.2f));
				position.X -= dateBox.Width/2f;
				dateBox.Location = new System.Drawing.Point((int)position.X,(int)position.Y);
				dateBox.ReadOnly = true;
				dateBox.BackColor = Color.White;
				dateBox.Parent = mainPanel;
				position.X = sprayHourLabel.Location.X+ sprayHourLabel.Width/2f;

				TextBox hourBox = new TextBox();
				// Only the hour component is shown; any minutes are not displayed.
				hourBox.Text = reading.Time.Hour.ToString();
				hourBox.TextAlign = HorizontalAlignment.Center;
				hourBox.Size = new Size((int)this.Font.Size*4,(int)(this.Font.Height*1.2f));
				position.X -= hourBox.Width/2f;
				hourBox.Location = new System.Drawing.Point((int)position.X,(int)position.Y);
				hourBox.ReadOnly = true;
				hourBox.BackColor = Color.White;
				hourBox.Parent = mainPanel;
				position.X = curativeLabel.Location.X+ curativeLabel.Width/2f;
								
				TextBox curativeBox = new TextBox();
				curativeBox.Text = reading.HoursBefore.ToString();
				curativeBox.TextAlign = HorizontalAlignment.Center;
				curativeBox.Size = new Size((int)this.Font.Size*4,(int)(this.Font.Height*1.2f));
				position.X -= curativeBox.Width/2f;
				curativeBox.Location = new System.Drawing.Point((int)position.X,(int)position.Y);
				curativeBox.ReadOnly = true;
				curativeBox.BackColor = Color.White;
				curativeBox.Parent = mainPanel;
				position.X = preventiveLabel.Location.X+ preventiveLabel.Width/2f;
								
				TextBox preventiveBox = new TextBox();
				preventiveBox.Text = reading.HoursAfter.ToString();
				preventiveBox.TextAlign = HorizontalAlignment.Center;
				preventiveBox.Size = new Size((int)this.Font.Size*4,(int)(this.Font.Height*1.2f));
				position.X -= preventiveBox.Width/2f;
				preventiveBox.Location = new System.Drawing.Point((int)position.X,(int)position.Y);
				preventiveBox.ReadOnly = true;
				preventiveBox.BackColor = Color.White;
				preventiveBox.Parent = mainPanel;
				position.X = sprayBrandLabel.Location.X+ sprayBrandLabel.Width/2f;
				
				TextBox brandBox = new TextBox();
				brandBox.Text = reading.Label;
				brandBox.TextAlign = HorizontalAlignment.Center;
				brandBox.Size = new Size((int)this.Font.Size*10,(int)(this.Font.Height*1.2f));
				position.X -= brandBox.Width/2f;
				brandBox.Location = new System.Drawing.Point((int)position.X,(int)position.Y);
				brandBox.ReadOnly = true;
				brandBox.MaxLength = 10;
				brandBox.BackColor = Color.White;
				brandBox.Parent = mainPanel;
				position.X = commentLabel.Location.X+ commentLabel.Width/2f;
				

				TextBox commentBox = new TextBox();
				commentBox.Text = reading.Description;
				commentBox.TextAlign = HorizontalAlignment.Center;
				// This width is fixed rather than font-based. The centre is 576 + 168/2 = 660, so
				// the box starts at 560.
				commentBox.Size = new Size(200,(int)(this.Font.Height*1.2f));
				position.X -= commentBox.Width/2f;
				commentBox.Location = new System.Drawing.Point((int)position.X,(int)position.Y);
				commentBox.ReadOnly = true;
				commentBox.BackColor = Color.White;
				commentBox.Parent = mainPanel;

				// The next row starts again at the left margin 10 and moves down by 1.2 times the
				// date box height plus a 10 px gap.
				position.X =10;
				rowIndex++;
				position.Y += dateBox.Height*1.2f+10;
			}
		}

		/// <summary>
		/// Sorts before writing, so the file gets the same order the main form's sort produces.
		/// </summary>
		private void saveButton_Click(object sender, System.EventArgs e)
		{
			mainForm.SortSprays();
			mainForm.SaveSprays(MainForm.SprayFilePath());
			Close();
		}

		/// <summary>
		/// Closes without writing anything. Because this button is also the form's CancelButton,
		/// pressing Esc triggers it too.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

	}
}

/*
 * Shows the downloaded weather samples as a day-by-day graph and runs the menu's dialogs:
 * navigation, the infection analysis, the spray log, and download or upload over ProtocolHost. The
 * static localizer and settings are shared with the other forms, and records, sprays, chart,
 * graphController and communicator are public so those forms can reach them. A download ends in
 * ShowStatus, which sorts and deduplicates records, resets navigation and reruns the analysis.
 * Transfer events arrive off the UI thread, so each handler hands its work to the form with
 * BeginInvoke. DrawSeries paints the shown days on every chart repaint, using the series switches
 * held by graphController.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Main window: the day graph of the downloaded measurements, the menu of the program's
	/// dialogs, and the objects the other forms use.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static, so it is ready before InitializeComponent reads menu texts from it; the language
		/// is the current UI culture's two-letter code.
		/// </summary>
		public static LocalizedStrings localizer = new LocalizedStrings(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
		/// <summary>
		/// One shared settings object, filled with defaults by CreateSettings when the class is
		/// first used.
		/// </summary>
		public static DeviceState settings = CreateSettings();

		/// <summary>
		/// Dates picked in DateRangeForm.
		/// </summary>
		public class DateRange
		{
			public DateTime FromDate;
			public DateTime ToDate;
		}

		public TimeSeriesList records;
		public RecordList sprays;
		public GraphControl chart;
		public Navigator graphController;
		public ProtocolHost communicator;

		private static readonly Point version = new Point(1, 0);
		/// <summary>
		/// Text of each PeakDetector event, indexed by its EventCode.
		/// </summary>
		private static readonly LocalizedStrings.StringKey[] eventTexts = {
			LocalizedStrings.StringKey.AnalysisEnd, LocalizedStrings.StringKey.EndShortPrecipitation,
			LocalizedStrings.StringKey.EndLongBreak, LocalizedStrings.StringKey.AnalysisEnd,
			LocalizedStrings.StringKey.PrecipitationStart, LocalizedStrings.StringKey.WeakInfectionDetected,
			LocalizedStrings.StringKey.AverageInfectionDetected, LocalizedStrings.StringKey.StrongInfectionDetected };

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.MenuItem exitMenuItem;
		private System.Windows.Forms.MenuItem graphMenuItem;
		private System.Windows.Forms.MenuItem backMenuItem;
		private System.Windows.Forms.MenuItem nextMenuItem;
		private System.Windows.Forms.MenuItem goToDateMenuItem;
		private System.Windows.Forms.MenuItem legendMenuItem;
		private System.Windows.Forms.MenuItem analysisMenuItem;
		private System.Windows.Forms.MenuItem millsSettingsMenuItem;
		private System.Windows.Forms.MenuItem textAnalysisMenuItem;
		private System.Windows.Forms.MenuItem spraysMenuItem;
		private System.Windows.Forms.MenuItem communicationMenuItem;
		private System.Windows.Forms.MenuItem downloadMenuItem;
		private System.Windows.Forms.MenuItem uploadMenuItem;
		private System.Windows.Forms.MenuItem aboutMenuItem;
		private System.Windows.Forms.Panel navigationPanel;
		private System.Windows.Forms.DateTimePicker goToDatePicker;
		private System.Windows.Forms.Label daysOnGraphLabel;
		private System.Windows.Forms.NumericUpDown daysOnGraphUpDown;
		private System.ComponentModel.Container components = null;

		private LegendForm legend;
		private CommunicationForm communicationForm;
		private string uploadPassword;

		/// <summary>
		/// The order matters: records and chart must exist before the Navigator and ProtocolHost
		/// are built on them, and sprays must exist before ReadSprays fills it.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			records = new TimeSeriesList();
			sprays = new RecordList();
			graphController = new Navigator(records, chart);
			communicator = new ProtocolHost(records);
			// Every chart repaint calls DrawSeries and then the navigator's own paint handler.
			chart.AddGraphPaint(new GraphControl.GraphPaintHandler(this.DrawSeries));
			chart.AddGraphPaint(new GraphControl.GraphPaintHandler(graphController.HandleGraphPaint));
			// Keeps the Back and Next menu items in step with the navigator's position.
			graphController.AddPositionChanged(new Navigator.PositionChangedHandler(this.OnPositionChanged));
			communicator.AddDataHandler(new ProtocolHost.DataHandler(this.OnTransferData));
			communicator.AddStatusHandler(new ProtocolHost.StatusHandler(this.OnTransferStatus));
			communicator.AddErrorHandler(new ProtocolHost.ErrorHandler(this.OnTransferError));
			communicator.AddResponseHandler(new ProtocolHost.ResponseHandler(this.OnResponseRequest));
			// Copies each series switch from the shared settings into the navigator, which
			// DrawSeries then reads.
			graphController.ShowTemperature = settings.ShowTemperature;
			graphController.ShowAdditionalTemperature = settings.ShowAdditionalTemperature;
			graphController.ShowHumidity = settings.ShowHumidity;
			graphController.ShowLeafWetness = settings.ShowLeafWetness;
			graphController.ShowInfectionPercent = settings.ShowInfectionPercent;
			graphController.ShowInfections = settings.ShowInfections;
			graphController.ShowPrecipitation = settings.ShowPrecipitation;
			graphController.ShowSprays = settings.ShowSprays;
			graphController.ShowDewPoint = settings.ShowDewPoint;
			graphController.UseDeviceModel = settings.UseDeviceModel;
			// The days-per-screen count starts at the spinner's initial value of 1.
			graphController.Offset = (int)daysOnGraphUpDown.Value;
			ReadSprays();
		}

		/// <summary>
		/// Defaults: every series shown, minimum wet time 20, maximum break 40, leaf drying 10,
		/// humidity threshold 90, and data.txt in the program's startup folder.
		/// </summary>
		private static DeviceState CreateSettings()
		{
			DeviceState state = new DeviceState();
			state.ShowTemperature = state.ShowAdditionalTemperature = state.ShowHumidity = state.ShowLeafWetness = state.ShowInfectionPercent = true;
			state.ShowInfections = state.ShowPrecipitation = state.ShowSprays = state.ShowDewPoint = true;
			state.MinWetTime = 20;
			state.MaxBreakTime = 40;
			state.LeafDryingTime = 10;
			state.HumidityThreshold = 90;
			state.DataFilePath = Path.Combine(Application.StartupPath, "data.txt");
			return state;
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		/// <summary>
		/// The communicator is shut down before the designer components are disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				communicator.Shutdown();
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the menus and the navigation strip; Back and Next start disabled until
		/// OnPositionChanged enables them, and the days spinner allows 1 to 31.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.exitMenuItem = new System.Windows.Forms.MenuItem();
			this.graphMenuItem = new System.Windows.Forms.MenuItem();
			this.backMenuItem = new System.Windows.Forms.MenuItem();
			this.nextMenuItem = new System.Windows.Forms.MenuItem();
			this.goToDateMenuItem = new System.Windows.Forms.MenuItem();
			this.legendMenuItem = new System.Windows.Forms.MenuItem();
			this.analysisMenuItem = new System.Windows.Forms.MenuItem();
			this.millsSettingsMenuItem = new System.Windows.Forms.MenuItem();
			this.textAnalysisMenuItem = new System.Windows.Forms.MenuItem();
			this.spraysMenuItem = new System.Windows.Forms.MenuItem();
			this.communicationMenuItem = new System.Windows.Forms.MenuItem();
			this.downloadMenuItem = new System.Windows.Forms.MenuItem();
			this.uploadMenuItem = new System.Windows.Forms.MenuItem();
			this.aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.navigationPanel = new System.Windows.Forms.Panel();
			this.goToDatePicker = new System.Windows.Forms.DateTimePicker();
			this.daysOnGraphLabel = new System.Windows.Forms.Label();
			this.daysOnGraphUpDown = new System.Windows.Forms.NumericUpDown();
			this.chart = new App.GraphControl();
			((System.ComponentModel.ISupportInitialize)(this.daysOnGraphUpDown)).BeginInit();
			this.navigationPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// mainMenu
			//
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.fileMenuItem, this.graphMenuItem, this.analysisMenuItem, this.spraysMenuItem,
				this.communicationMenuItem, this.aboutMenuItem});
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.exitMenuItem });
			this.fileMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.File);
			this.exitMenuItem.Index = 0;
			this.exitMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Exit);
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			this.graphMenuItem.Index = 1;
			this.graphMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.backMenuItem, this.nextMenuItem, this.goToDateMenuItem, this.legendMenuItem});
			this.graphMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Graph);
			this.backMenuItem.Index = 0;
			this.backMenuItem.Enabled = false;
			this.backMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Back);
			this.backMenuItem.Click += new System.EventHandler(this.backMenuItem_Click);
			this.nextMenuItem.Index = 1;
			this.nextMenuItem.Enabled = false;
			this.nextMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Next);
			this.nextMenuItem.Click += new System.EventHandler(this.nextMenuItem_Click);
			this.goToDateMenuItem.Index = 2;
			this.goToDateMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.GoToDate);
			this.goToDateMenuItem.Click += new System.EventHandler(this.goToDateMenuItem_Click);
			this.legendMenuItem.Index = 3;
			this.legendMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Legend);
			this.legendMenuItem.Click += new System.EventHandler(this.legendMenuItem_Click);
			this.analysisMenuItem.Index = 2;
			this.analysisMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.millsSettingsMenuItem, this.textAnalysisMenuItem});
			this.analysisMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Analysis);
			this.millsSettingsMenuItem.Index = 0;
			this.millsSettingsMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.MillsAlgorithmSettings);
			this.millsSettingsMenuItem.Click += new System.EventHandler(this.millsSettingsMenuItem_Click);
			this.textAnalysisMenuItem.Index = 1;
			this.textAnalysisMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.TextInfectionAnalysis);
			this.textAnalysisMenuItem.Click += new System.EventHandler(this.textAnalysisMenuItem_Click);
			this.spraysMenuItem.Index = 3;
			this.spraysMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Sprays);
			this.spraysMenuItem.Click += new System.EventHandler(this.spraysMenuItem_Click);
			this.communicationMenuItem.Index = 4;
			this.communicationMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.downloadMenuItem, this.uploadMenuItem});
			this.communicationMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Communication);
			this.downloadMenuItem.Index = 0;
			this.downloadMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Download);
			this.downloadMenuItem.Click += new System.EventHandler(this.downloadMenuItem_Click);
			this.uploadMenuItem.Index = 1;
			this.uploadMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.Upload);
			this.uploadMenuItem.Click += new System.EventHandler(this.uploadMenuItem_Click);
			this.aboutMenuItem.Index = 5;
			this.aboutMenuItem.Text = localizer.GetText(LocalizedStrings.StringKey.About);
			this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
			//
			// navigationPanel
			//
			this.navigationPanel.Controls.Add(this.goToDatePicker);
			this.navigationPanel.Controls.Add(this.daysOnGraphLabel);
			this.navigationPanel.Controls.Add(this.daysOnGraphUpDown);
			this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new System.Drawing.Size(792, 32);
			this.navigationPanel.TabIndex = 0;
			this.goToDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.goToDatePicker.Location = new System.Drawing.Point(8, 6);
			this.goToDatePicker.Name = "goToDatePicker";
			this.goToDatePicker.Size = new System.Drawing.Size(120, 20);
			this.goToDatePicker.TabIndex = 0;
			this.daysOnGraphLabel.Location = new System.Drawing.Point(144, 8);
			this.daysOnGraphLabel.Name = "daysOnGraphLabel";
			this.daysOnGraphLabel.Size = new System.Drawing.Size(200, 16);
			this.daysOnGraphLabel.TabIndex = 1;
			this.daysOnGraphLabel.Text = localizer.GetText(LocalizedStrings.StringKey.DaysOnGraph);
			this.daysOnGraphLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.daysOnGraphUpDown.Location = new System.Drawing.Point(352, 6);
			this.daysOnGraphUpDown.Minimum = new decimal(1);
			this.daysOnGraphUpDown.Maximum = new decimal(31);
			this.daysOnGraphUpDown.Name = "daysOnGraphUpDown";
			this.daysOnGraphUpDown.Size = new System.Drawing.Size(48, 20);
			this.daysOnGraphUpDown.TabIndex = 2;
			this.daysOnGraphUpDown.Value = new decimal(1);
			this.daysOnGraphUpDown.ValueChanged += new System.EventHandler(this.daysOnGraphUpDown_ValueChanged);
			//
			// chart
			//
			this.chart.BackColor = System.Drawing.Color.White;
			this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chart.Name = "chart";
			this.chart.TabIndex = 1;
			//
			// MainForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 553);
			this.Controls.Add(this.chart);
			this.Controls.Add(this.navigationPanel);
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = localizer.GetText(LocalizedStrings.StringKey.Graph);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.daysOnGraphUpDown)).EndInit();
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Opens the legend as soon as the window loads.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			legendMenuItem_Click(sender, e);
		}

		/// <summary>
		/// Draws the series of the shown days, from graphController.CurrentIndex on; x is the OLE
		/// date times 120 counted from midnight of the first shown day.
		/// </summary>
		private void DrawSeries(object sender, GraphControl.GraphPaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			// A negative CurrentIndex means nothing to show, so only PendingCount is set before
			// returning.
			int first = graphController.CurrentIndex;
			// The samples before the shown ones are the ones Back can go to.
			graphController.PendingCount = Math.Max(first, 0);
			if (first < 0 || first >= records.Count)
				return;
			// Offset is the days-per-screen count; it is clamped to at least 1 so the window is
			// never empty.
			int days = Math.Max(graphController.Offset, 1);
			// start is midnight of the first shown sample as a whole OLE day; for a first sample
			// at 10 May 06:00 it is the OLE value of 10 May 00:00.
			double start = Math.Floor(((Sample)records[first]).Timestamp.ToOADate());
			int count = 0;
			// Counts samples up to and including x equal to 120 times days; with one day, a sample
			// at the next midnight has x equal to 120 and is still included.
			while (first + count < records.Count && (((Sample)records[first + count]).Timestamp.ToOADate() - start) * 120 <= 120 * days)
				count++;
			PointF[] temperature = new PointF[count];
			PointF[] additional = new PointF[count];
			PointF[] humidity = new PointF[count];
			PointF[] dewPoint = new PointF[count];
			PointF[] percent = new PointF[count];
			PointF[] infections = new PointF[count];
			Pen wetPen = new Pen(Color.MidnightBlue, 3);
			Pen rainPen = new Pen(Color.BlueViolet, 2);
			for (int index = 0; index < count; index++)
			{
				Sample sample = (Sample)records[first + index];
				// One day spans 120 units, so one 12-minute step is one unit; a 06:00 sample on
				// the first day gets x equal to 30.
				float x = (float)((sample.Timestamp.ToOADate() - start) * 120);
				temperature[index] = new PointF(x, sample.Temperature);
				additional[index] = new PointF(x, sample.AdditionalTemperature);
				humidity[index] = new PointF(x, sample.Humidity);
				dewPoint[index] = new PointF(x, sample.DewPoint);
				percent[index] = new PointF(x, sample.InfectionPercent);
				// Stage is scaled by 25 so stages fit the percent axis, e.g. stage 2 is drawn at
				// 50; the legend's model choice picks the device's stage or the computed one.
				infections[index] = new PointF(x, 25 * (graphController.UseDeviceModel ? sample.DeviceStage : sample.Stage));
				if (graphController.ShowLeafWetness && sample.LeafWet)
					chart.DrawLine(ref graphics, ref wetPen, x, -10, x + 1, -10);
				if (graphController.ShowPrecipitation && sample.Precipitation > 0)
					chart.DrawLine(ref graphics, ref rainPen, x, 0, x, sample.Precipitation * 10);
			}
			wetPen.Dispose();
			rainPen.Dispose();
			// A polyline needs at least two points, so a lone sample draws only its dashes and
			// bars.
			if (count > 1)
			{
				DrawCurve(graphics, graphController.ShowTemperature, Color.Red, temperature);
				DrawCurve(graphics, graphController.ShowAdditionalTemperature, Color.DarkCyan, additional);
				DrawCurve(graphics, graphController.ShowHumidity, Color.Blue, humidity);
				DrawCurve(graphics, graphController.ShowDewPoint, Color.Black, dewPoint);
				// The computed infection percent is hidden whenever the device model is chosen.
				DrawCurve(graphics, graphController.ShowInfectionPercent && !graphController.UseDeviceModel, Color.Purple, percent);
				DrawCurve(graphics, graphController.ShowInfections, Color.Red, infections);
			}
			if (graphController.ShowSprays)
			{
				Pen sprayPen = new Pen(Color.Maroon, 3);
				// The spray search uses absolute units, OLE days times 120, while the drawing
				// below uses units relative to start.
				float from = (float)(start * 120);
				foreach (Reading reading in sprays.GetRecordsInRange(from, from + 120 * days))
				{
					// The spray's span is clipped to the window, so a spray that began the day
					// before is drawn from x equal to 0.
					float begin = Math.Max(0f, (float)((reading.StartTime.ToOADate() - start) * 120));
					float end = Math.Min(120f * days, (float)((reading.EndTime.ToOADate() - start) * 120));
					float time = (float)((reading.Time.ToOADate() - start) * 120);
					chart.DrawLine(ref graphics, ref sprayPen, begin, 95, end, 95);
					// The tick for the spray time is drawn only when that time falls inside the
					// shown days.
					if (time >= 0 && time <= 120 * days)
						chart.DrawLine(ref graphics, ref sprayPen, time, 90, time, 100);
				}
				sprayPen.Dispose();
			}
			Brush brush = Brushes.Black;
			StringFormat format = new StringFormat();
			// One date label every 120 units, above the graph at y equal to -21.
			for (int day = 0; day < days; day++)
			{
				string label = DateTime.FromOADate(start + day).ToShortDateString();
				chart.DrawText(ref graphics, label, chart.Font, ref brush, day * 120, -21, ref format);
			}
		}

		/// <summary>
		/// Does nothing when the series is switched off; otherwise draws the points as one polyline
		/// in a new pen and disposes it.
		/// </summary>
		private void DrawCurve(Graphics graphics, bool shown, Color color, PointF[] points)
		{
			if (!shown)
				return;
			Pen pen = new Pen(color);
			chart.DrawPolyline(ref graphics, ref pen, ref points);
			pen.Dispose();
		}

		private void OnPositionChanged(object sender, EventArgs e)
		{
			nextMenuItem.Enabled = graphController.HasNext;
			backMenuItem.Enabled = graphController.HasPrevious;
		}

		private void backMenuItem_Click(object sender, System.EventArgs e)
		{
			graphController.MoveBackward();
		}

		private void nextMenuItem_Click(object sender, System.EventArgs e)
		{
			graphController.MoveForward();
		}

		private void goToDateMenuItem_Click(object sender, System.EventArgs e)
		{
			// With no records there is nothing to navigate to, so the click is ignored.
			if (records.Count > 0)
				graphController.NavigateTo(goToDatePicker.Value);
		}

		private void daysOnGraphUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			graphController.Offset = (int)daysOnGraphUpDown.Value;
		}

		private void legendMenuItem_Click(object sender, System.EventArgs e)
		{
			// A legend the user has closed is disposed, so a new one is made; otherwise the
			// existing one is shown again.
			if (legend == null || legend.IsDisposed)
			{
				legend = new LegendForm(this);
				legend.Owner = this;
			}
			legend.Show();
			// Placed after Show, against the right edge of the screen's working area and 80 pixels
			// below the main window's top.
			legend.Location = new System.Drawing.Point(Screen.FromControl(this).WorkingArea.Right - legend.Width, Top + 80);
		}

		/// <summary>
		/// Runs the infection model over records with the Mills settings and redraws. PeakDetector
		/// leaves EventCode as it was where nothing happens, so every EventCode is cleared first.
		/// </summary>
		public void RunAnalysis()
		{
			// Assumes every element of records is a Sample; the cast throws otherwise.
			foreach (Sample sample in records)
				sample.EventCode = 0;
			new PeakDetector(records, settings.MaxBreakTime, settings.MinWetTime, settings.LeafDryingTime, settings.HumidityThreshold).ProcessAll();
			chart.Redraw();
		}

		/// <summary>
		/// Only a Yes result reruns the analysis; the dialog is disposed first because only its
		/// result is needed.
		/// </summary>
		private void millsSettingsMenuItem_Click(object sender, System.EventArgs e)
		{
			MillsSettingsForm form = new MillsSettingsForm();
			DialogResult result = form.ShowDialog(this);
			form.Dispose();
			if (result == DialogResult.Yes)
				RunAnalysis();
		}

		private void textAnalysisMenuItem_Click(object sender, System.EventArgs e)
		{
			DateRange range = new DateRange();
			DateRangeForm form = new DateRangeForm(records, range);
			DialogResult result = form.ShowDialog(this);
			form.Dispose();
			if (result != DialogResult.OK)
				return;
			// The heading names the date range, then one line per event found in it.
			StringBuilder text = new StringBuilder();
			text.Append(localizer.GetText(LocalizedStrings.StringKey.InfectionAnalysisFrom) + " " + range.FromDate.ToShortDateString() + " "
				+ localizer.GetText(LocalizedStrings.StringKey.To) + " " + range.ToDate.ToShortDateString() + " "
				+ localizer.GetText(LocalizedStrings.StringKey.CalculatedByMet) + Environment.NewLine);
			foreach (Sample sample in records)
			{
				// Both dates are taken as whole days: From 10 May and To 12 May keep timestamps
				// from 10 May 00:00 up to, but not including, 13 May 00:00. Codes outside 1 to 7,
				// including 0 for no event, are skipped, so the eventTexts index always stays in
				// range.
				if (sample.Timestamp >= range.FromDate.Date && sample.Timestamp < range.ToDate.Date.AddDays(1)
					&& sample.EventCode >= 1 && sample.EventCode <= 7)
					text.Append(sample.Timestamp.ToString("g") + "   " + localizer.GetText(eventTexts[sample.EventCode]) + Environment.NewLine);
			}
			// The result is shown in a plain modal window holding one read-only, scrollable text
			// box.
			Form window = new Form();
			TextBox box = new TextBox();
			box.Dock = DockStyle.Fill;
			box.Multiline = true;
			box.ReadOnly = true;
			box.ScrollBars = ScrollBars.Both;
			box.Text = text.ToString();
			window.Controls.Add(box);
			window.ClientSize = new Size(560, 360);
			window.StartPosition = FormStartPosition.CenterParent;
			window.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			window.Text = localizer.GetText(LocalizedStrings.StringKey.TextInfectionAnalysis);
			window.ShowDialog(this);
			window.Dispose();
		}

		private void spraysMenuItem_Click(object sender, System.EventArgs e)
		{
			SprayLogForm form = new SprayLogForm(this);
			form.ShowDialog(this);
			form.Dispose();
			// Redraws because the spray log dialog can change sprays.
			chart.Redraw();
		}

		public void SortSprays()
		{
			// Orders sprays with RecordList.RecordComparer; ReadSprays calls this after loading.
			sprays.Sort(new RecordList.RecordComparer());
		}

		/// <summary>
		/// One spray a line: time, hours before, hours after, name, comment, separated by commas.
		/// </summary>
		public void SaveSprays(string path)
		{
			// The second argument false overwrites any existing file instead of appending to it.
			StreamWriter writer = new StreamWriter(path, false);
			foreach (Reading reading in sprays)
				writer.WriteLine(reading.Time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "," + reading.HoursBefore
					+ "," + reading.HoursAfter + "," + reading.Label + "," + reading.Description);
			writer.Close();
		}

		/// <summary>
		/// The spray file: the data file's folder and base name with a .srk extension.
		/// </summary>
		public static string SprayFilePath()
		{
			// For a data file named data.txt in the startup folder, this gives data.srk in the
			// same folder.
			return Path.GetDirectoryName(settings.DataFilePath) + "\\" + Path.GetFileNameWithoutExtension(settings.DataFilePath) + ".srk";
		}

		/// <summary>
		/// Reads the .srk file that SprayLogForm saves beside the data file.
		/// </summary>
		private void ReadSprays()
		{
			string path = SprayFilePath();
			if (!File.Exists(path))
				return;
			// Runs from the constructor; when the file is missing, sprays stays empty.
			StreamReader reader = new StreamReader(path);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] fields = line.Split(',');
				// Only lines that split into exactly five fields are read; blank or shorter lines
				// are skipped. The time uses the same invariant format as SaveSprays.
				if (fields.Length == 5)
					sprays.Add(new Reading(DateTime.ParseExact(fields[0], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
						int.Parse(fields[1]), int.Parse(fields[2]), fields[3], fields[4]));
			}
			reader.Close();
			SortSprays();
		}

		private void downloadMenuItem_Click(object sender, System.EventArgs e)
		{
			// The communication window is created once and reused for later downloads.
			if (communicationForm == null)
				communicationForm = new CommunicationForm(this);
			// The progress bar is reset so the new transfer starts from empty.
			communicationForm.Progress.Value = communicationForm.Progress.Minimum;
			communicationForm.Show();
			communicationForm.Location = new System.Drawing.Point(Left + (Width - communicationForm.Width) / 2, Top + (Height - communicationForm.Height) / 2);
			// Connect is sent before Request; the transfer then reports back through the handlers
			// registered in the constructor.
			communicator.Send(ProtocolHost.ProtocolCommand.Connect);
			communicator.Send(ProtocolHost.ProtocolCommand.Request);
		}

		private void uploadMenuItem_Click(object sender, System.EventArgs e)
		{
			// The password is kept in a field because OnResponseRequest reads it later, from the
			// communication thread.
			PasswordForm form = new PasswordForm();
			form.ShowDialog(this);
			uploadPassword = form.Password;
			form.Dispose();
			// An empty or cancelled password stops the upload before anything is sent.
			if (uploadPassword == null || uploadPassword.Length == 0)
				return;
			// Copies the four analysis settings into the communicator's record, then sends them
			// with Configure.
			communicator.Record.MinWetTime = settings.MinWetTime;
			communicator.Record.MaxBreakTime = settings.MaxBreakTime;
			communicator.Record.LeafDryingTime = settings.LeafDryingTime;
			communicator.Record.HumidityThreshold = settings.HumidityThreshold;
			communicator.Send(ProtocolHost.ProtocolCommand.Configure);
		}

		/// <summary>
		/// Asked by the communication thread before the settings are sent.
		/// </summary>
		private ProtocolHost.ResponseCode OnResponseRequest(object sender, ProtocolHost.FrameEventArgs e)
		{
			e.Message = uploadPassword;
			// With no password set, Failure is returned and the empty message goes back with it.
			return uploadPassword == null ? ProtocolHost.ResponseCode.Failure : ProtocolHost.ResponseCode.Ok;
		}

		private void OnTransferData(object sender, ProtocolHost.FrameEventArgs e)
		{
			// Runs on the communication thread, so the progress update is queued onto the UI
			// thread.
			BeginInvoke(new ProtocolHost.DataHandler(this.ShowProgress), new object[] { sender, e });
		}

		private void ShowProgress(object sender, ProtocolHost.FrameEventArgs e)
		{
			if (communicationForm == null)
				return;
			// The record's Counter sets the bar's range, kept at least 1; the frame number is
			// clamped to it, so a sequence past the count fills the bar.
			communicationForm.Progress.Maximum = (int)Math.Max(1, communicator.Record.Counter);
			communicationForm.Progress.Value = Math.Min(e.Sequence, communicationForm.Progress.Maximum);
		}

		private void OnTransferStatus(object sender, ProtocolHost.FrameEventArgs e)
		{
			BeginInvoke(new ProtocolHost.StatusHandler(this.ShowStatus), new object[] { sender, e });
		}

		/// <summary>
		/// Reacts by which command finished; the origin is compared with the command's enum name.
		/// </summary>
		private void ShowStatus(object sender, ProtocolHost.FrameEventArgs e)
		{
			// A finished download disconnects, then sorts by time and removes duplicates, so a
			// repeated line is kept once. It then resets navigation and reruns the analysis.
			if (e.Origin == ProtocolHost.ProtocolCommand.Request.ToString())
			{
				communicator.Send(ProtocolHost.ProtocolCommand.Disconnect);
				communicationForm.Hide();
				records.Sort(new TimeSeriesList.TimeSeriesComparer());
				records.RemoveDuplicates();
				graphController.Reset();
				RunAnalysis();
			}
			else if (e.Origin == ProtocolHost.ProtocolCommand.Cancel.ToString())
			{
				communicator.Send(ProtocolHost.ProtocolCommand.Disconnect);
			}
			else if (e.Origin == ProtocolHost.ProtocolCommand.Configure.ToString())
			{
				communicator.Send(ProtocolHost.ProtocolCommand.Disconnect);
				if (e.IsValid)
					MessageBox.Show(this, localizer.GetText(LocalizedStrings.StringKey.Upload) + ": " + e.Message, localizer.GetText(LocalizedStrings.StringKey.Communication));
				else
					MessageBox.Show(this, localizer.GetText(LocalizedStrings.StringKey.CommunicationError) + ": " + e.Message, localizer.GetText(LocalizedStrings.StringKey.Communication), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void OnTransferError(object sender, ProtocolHost.FrameEventArgs e)
		{
			BeginInvoke(new ProtocolHost.ErrorHandler(this.ShowError), new object[] { sender, e });
		}

		/// <summary>
		/// Hides the progress window, then picks a message for the known error strings and falls
		/// back to the generic communication error.
		/// </summary>
		private void ShowError(object sender, ProtocolHost.FrameEventArgs e)
		{
			if (communicationForm != null)
				communicationForm.Hide();
			LocalizedStrings.StringKey key = LocalizedStrings.StringKey.CommunicationError;
			if (e.Message == ProtocolHost.ErrorNoDevice)
				key = LocalizedStrings.StringKey.NoPhysicalConnection;
			else if (e.Message == ProtocolHost.ErrorNoAnswer)
				key = LocalizedStrings.StringKey.CheckPowerOn;
			else if (e.Message == ProtocolHost.ErrorWrongDevice)
				key = LocalizedStrings.StringKey.ConnectDevice + 1; // the wrong-device text
			MessageBox.Show(this, localizer.GetText(key), localizer.GetText(LocalizedStrings.StringKey.Communication), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void aboutMenuItem_Click(object sender, System.EventArgs e)
		{
			AboutForm form = new AboutForm(version);
			form.ShowDialog(this);
			form.Dispose();
		}

		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}

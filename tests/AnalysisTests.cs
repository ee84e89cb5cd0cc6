using System;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
	public class AnalysisTests
	{
		/// <summary>
		/// One sample every 12 minutes from start at 15 degC: 'W' leaf wet and humid, 'd' dry.
		/// </summary>
		private static void AddSeries(TimeSeriesList records, DateTime start, string series)
		{
			for (int index = 0; index < series.Length; index++)
			{
				Sample sample = new Sample();
				sample.Timestamp = start.AddMinutes(12 * index);
				sample.Temperature = 15;
				sample.LeafWet = series[index] == 'W';
				sample.Humidity = (byte)(sample.LeafWet ? 95 : 50);
				records.Add(sample);
			}
		}

		private static int FirstIndexOf(TimeSeriesList records, byte command)
		{
			for (int index = 0; index < records.Count; index++)
				if (((Sample)records[index]).EventCode == command)
					return index;
			return -1;
		}

		private static string Commands(TimeSeriesList records)
		{
			string text = "";
			foreach (Sample sample in records)
				text += sample.EventCode == 0 ? "." : sample.EventCode.ToString();
			return text;
		}

		private static int SaveMillsSettings(MainForm form, string minimumWetTime)
		{
			Ui.WhenShown<MillsSettingsForm>(delegate (MillsSettingsForm dialog)
			{
				Ui.Find<DomainUpDown>(dialog, "domainUpDown_MinimalnyCzasOpadu").SelectedItem = minimumWetTime;
				Ui.Find<Button>(dialog, "button_Zapisz").PerformClick();
			});
			form.Menu.MenuItems[2].MenuItems[0].PerformClick();
			return FirstIndexOf(form.records, 5);
		}

		[Fact]
		public void ShorterMinimumWetTimeInMillsSettingsGivesAnEarlierInfection()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				AddSeries(form.records, new DateTime(2026, 5, 10, 6, 0, 0), new string('W', 16) + "dd" + new string('W', 60));
				try
				{
					Assert.Equal(65, SaveMillsSettings(form, "04:00"));
					Assert.Equal(47, SaveMillsSettings(form, "03:00"));
				}
				finally
				{
					MainForm.settings.MinWetTime = 20;
				}
			}
		}

		[Fact]
		public void TextAnalysisListsOnlyTheEventsInTheRangeInTheChosenLanguage()
		{
			LocalizedStrings english = MainForm.localizer;
			MainForm.localizer = new LocalizedStrings("pl");
			string text = null;
			try
			{
				using (MainForm form = new MainForm())
				{
					form.Show();
					AddSeries(form.records, new DateTime(2026, 5, 10, 0, 0, 0), new string('d', 240));
					((Sample)form.records[30]).EventCode = 4;
					((Sample)form.records[60]).EventCode = 5;
					((Sample)form.records[150]).EventCode = 7;
					Ui.WhenShown<DateRangeForm>(delegate (DateRangeForm dialog)
					{
						Ui.Find<DateTimePicker>(dialog, "dateTimePicker_Min").Value = new DateTime(2026, 5, 11);
						Ui.WhenShown<Form>(delegate (Form window)
						{
							text = window.Controls[0].Text;
							window.Close();
						});
						Ui.Find<Button>(dialog, "button_Zatwierdz").PerformClick();
					});
					form.Menu.MenuItems[2].MenuItems[1].PerformClick();
				}
			}
			finally
			{
				MainForm.localizer = english;
			}
			string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(2, lines.Length);
			Assert.StartsWith("Analiza zagrożen od " + new DateTime(2026, 5, 11).ToShortDateString(), lines[0]);
			Assert.Equal(new DateTime(2026, 5, 11, 6, 0, 0).ToString("g") + "   Wystąpiło zagrożenie SILNE", lines[1]);
		}

		[Fact]
		public void DetectorMarksStartsTiersAndEnds()
		{
			TimeSeriesList records = new TimeSeriesList();
			DateTime start = new DateTime(2026, 5, 10);
			// Too few pulses for a start of 5, then two dry samples in a row.
			AddSeries(records, start, "WWWdd");
			new PeakDetector(records, 5, 5, 0, 90).ProcessAll();
			Assert.Equal("4...1", Commands(records));

			// A started episode ends after five misses when none is tolerated.
			records.Clear();
			AddSeries(records, start, "WWWddddd");
			new PeakDetector(records, 5, 3, 0, 90).ProcessAll();
			Assert.Equal("4......2", Commands(records));

			// At 15 degC the tiers are reached at 48, 66 and 103 samples; a tolerated miss after the
			// top tier ends the analysis.
			records.Clear();
			AddSeries(records, start, new string('W', 103) + "d");
			new PeakDetector(records, 40, 3, 2, 90).ProcessAll();
			Assert.Equal(new int[] { 0, 47, 65, 102, 103 }, new int[] { FirstIndexOf(records, 4), FirstIndexOf(records, 5),
				FirstIndexOf(records, 6), FirstIndexOf(records, 7), FirstIndexOf(records, 3) });
			Assert.Equal(3, ((Sample)records[102]).Stage);

			// A dry sample absorbed into a start of 3 brings the count to 3; the next pulse confirms it.
			records.Clear();
			AddSeries(records, start, "WWdWddddd");
			new PeakDetector(records, 5, 3, 0, 90).ProcessAll();
			Assert.Equal("4.......2", Commands(records));

			// An episode longer than 255 samples stays active, and its score stops at 255.
			records.Clear();
			AddSeries(records, start, new string('W', 300));
			new PeakDetector(records, 40, 3, 2, 90).ProcessAll();
			Assert.True(((Sample)records[255]).IsActive);
			Assert.Equal(255, ((Sample)records[299]).InfectionPercent);

			// A step back in time restarts the detection, so the next pulse is a new start.
			records.Clear();
			AddSeries(records, start, "WWW");
			AddSeries(records, start.AddHours(-1), "W");
			new PeakDetector(records, 5, 5, 0, 90).ProcessAll();
			Assert.Equal("4..4", Commands(records));
		}
	}
}

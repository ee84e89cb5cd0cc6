/*
 * Checks what DrawSeries paints, how the navigator moves through the days, and TimeSeriesList's
 * searches and deduplication. Pixels renders the chart into a bitmap and counts pixels of one
 * exact color, which tells whether a series was drawn. Samples come from AddSamples, which sets
 * temperature, humidity and infection percent so several colored curves appear.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
	public class GraphTests
	{
		/// <summary>
		/// Samples every 12 minutes from start; each gets humidity 80 and infection percent 50.
		/// </summary>
		internal static void AddSamples(TimeSeriesList records, DateTime start, int count)
		{
			for (int index = 0; index < count; index++)
			{
				Sample sample = new Sample();
				sample.Timestamp = start.AddMinutes(12 * index);
				sample.Temperature = 15;
				sample.Humidity = 80;
				sample.InfectionPercent = 50;
				records.Add(sample);
			}
		}

		/// <summary>
		/// Renders the chart off screen in GraphControl.RenderMode.Mode1 and counts pixels whose
		/// ARGB value equals the given color exactly.
		/// </summary>
		private static int Pixels(GraphControl chart, Color color)
		{
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					chart.Draw(graphics, GraphControl.RenderMode.Mode1);
				int count = 0;
				for (int x = 0; x < bitmap.Width; x++)
					for (int y = 0; y < bitmap.Height; y++)
						if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
							count++;
				return count;
			}
		}

		[Fact]
		public void LegendHidesASeriesAndTheDeviceModelHidesTheInfectionPercent()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				// 60 samples 12 minutes apart cover 06:00 to 17:48 of a single day.
				AddSamples(form.records, new DateTime(2026, 5, 10, 6, 0, 0), 60);
				form.graphController.Reset();
				LegendForm legend = form.OwnedForms.OfType<LegendForm>().Single();
				CheckBox humidity = Ui.Find<CheckBox>(legend, "checkBox_Humidity");
				// The PC model's radio stands above the device model's.
				RadioButton[] models = Ui.Find<GroupBox>(legend, "groupBox_Infections").Controls
					.OfType<RadioButton>().OrderBy(radio => radio.Top).ToArray();
				RadioButton deviceModel = models[1];
				// Humidity is drawn in blue and the computed infection percent in purple.
				Assert.NotEqual(0, Pixels(form.chart, Color.Blue));
				Assert.NotEqual(0, Pixels(form.chart, Color.Purple));
				humidity.Checked = false;
				deviceModel.Checked = true;
				try
				{
					Assert.Equal(0, Pixels(form.chart, Color.Blue));
					Assert.Equal(0, Pixels(form.chart, Color.Purple));
					// Red remains, from temperature and the infection stages.
					Assert.NotEqual(0, Pixels(form.chart, Color.Red));
				}
				finally
				{
					// Puts back the humidity box and the first model radio that were changed
					// above.
					humidity.Checked = true;
					models[0].Checked = true;
				}
			}
		}

		[Fact]
		public void NextBackGoToDateAndDaysOnGraphMoveTheShownDays()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				// 360 samples run from 10 May 06:00 to 13 May 05:48.
				AddSamples(form.records, new DateTime(2026, 5, 10, 6, 0, 0), 3 * 120);
				form.graphController.Reset();
				form.chart.Redraw();
				MenuItem back = form.Menu.MenuItems[1].MenuItems[0];
				MenuItem next = form.Menu.MenuItems[1].MenuItems[1];
				Assert.False(back.Enabled);
				Assert.True(next.Enabled);
				// Next jumps to the first sample of the next day, the 11 May midnight sample.
				next.PerformClick();
				Assert.Equal(new DateTime(2026, 5, 11), ((Sample)form.records[form.graphController.CurrentIndex]).Timestamp);
				Assert.True(back.Enabled);
				Ui.Find<DateTimePicker>(form, "goToDatePicker").Value = new DateTime(2026, 5, 12, 15, 0, 0);
				// Go to date lands on the midnight sample of the picked day, not on 15:00.
				form.Menu.MenuItems[1].MenuItems[2].PerformClick();
				Assert.Equal(new DateTime(2026, 5, 12), ((Sample)form.records[form.graphController.CurrentIndex]).Timestamp);
				back.PerformClick();
				Assert.Equal(new DateTime(2026, 5, 11), ((Sample)form.records[form.graphController.CurrentIndex]).Timestamp);
				Ui.Find<NumericUpDown>(form, "daysOnGraphUpDown").Value = 2;
				// Two days at 120 units a day give a width of 240.
				Assert.Equal(240, form.chart.ScaledWidth);
				form.graphController.Reset();
				// With two days shown, Next moves two days, from 10 May to 12 May.
				next.PerformClick();
				Assert.Equal(new DateTime(2026, 5, 12), ((Sample)form.records[form.graphController.CurrentIndex]).Timestamp);
			}
		}

		[Fact]
		public void SearchesStopAtTheEndsAndDuplicatesKeepTheFirst()
		{
			TimeSeriesList records = new TimeSeriesList();
			AddSamples(records, new DateTime(2026, 5, 10, 6, 0, 0), 10);
			// Searches clamp to the ends: a date after all samples gives the last index, 9, and a
			// start index past the end gives -1.
			Assert.Equal(9, records.FindNext(0, new DateTime(2026, 6, 1)));
			Assert.Equal(-1, records.FindNext(10, new DateTime(2026, 5, 10)));
			Assert.Equal(0, records.FindPrevious(9, new DateTime(2026, 5, 1)));
			Assert.Equal(-1, records.FindPrevious(10, new DateTime(2026, 5, 1)));

			Sample kept = (Sample)records[3];
			// Two copies with the same timestamp are inserted after the kept sample, and a default
			// sample with DateTime.MinValue is added: 13 items in all.
			for (int copy = 0; copy < 2; copy++)
			{
				Sample same = new Sample();
				same.Timestamp = kept.Timestamp;
				records.Insert(4, same);
			}
			records.Add(new Sample());
			records.Sort(new TimeSeriesList.TimeSeriesComparer());
			records.RemoveDuplicates();
			// Removing the two copies leaves 11; the MinValue sample sorts first, which moves the
			// original kept sample to index 4, and the test expects it rather than a copy.
			Assert.Equal(11, records.Count);
			Assert.Same(kept, records[4]);
			Assert.Equal(DateTime.MinValue, ((Sample)records[0]).Timestamp);
		}
	}
}

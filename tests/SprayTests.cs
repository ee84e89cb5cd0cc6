/*
 * Drives the spray log through its real dialogs to check that spray entries are stored and edited
 * correctly. Each test first points the shared settings at a fresh data file, then opens the log
 * from the main menu and fills the edit dialog through its named controls. Handlers for each
 * dialog are registered with Ui.WhenShown before the click that opens it. The stored list is then
 * compared as one flattened string.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
	public class SprayTests
	{
		private static void Fill(SprinklerEditForm dialog, DateTime time, int before, int after, string name, string comment)
		{
			// Only the date is taken here; the hour goes to the combo box, and minutes are always
			// dropped.
			Ui.Find<DateTimePicker>(dialog, "dateTimePicker1").Value = time.Date;
			// The combo's item index is taken as the hour, so 14:00 selects index 14.
			Ui.Find<ComboBox>(dialog, "comboBox_GodzinaOprysku").SelectedIndex = time.Hour;
			Ui.Find<TextBox>(dialog, "textBox_czas_interwencji").Text = before.ToString();
			Ui.Find<TextBox>(dialog, "textBox_czas_zapobiegania").Text = after.ToString();
			Ui.Find<TextBox>(dialog, "textBox_NazwaSrodka").Text = name;
			Ui.Find<TextBox>(dialog, "textBox_Komentarz").Text = comment;
			// Runs the controls' validation so the dialog's state, such as whether Save is
			// enabled, reflects the values just entered.
			dialog.ValidateChildren();
		}

		/// <summary>
		/// Opens the spray log from the menu and runs steps inside it, then closes it with button.
		/// </summary>
		private static void InSprayLog(MainForm form, Action<SprayLogForm> steps, string button)
		{
			// The handler is registered before the menu click so it is in place when the log
			// appears; the log is closed with the named button after the steps run.
			Ui.WhenShown<SprayLogForm>(delegate (SprayLogForm log)
			{
				steps(log);
				Ui.Find<Button>(log, button).PerformClick();
			});
			// Menu item 3 is the one that opens the spray log.
			form.Menu.MenuItems[3].PerformClick();
		}

		private static void Add(SprayLogForm log, DateTime time, int before, int after, string name, string comment)
		{
			Ui.WhenShown<SprinklerEditForm>(delegate (SprinklerEditForm dialog)
			{
				Fill(dialog, time, before, after, name, comment);
				Ui.Find<Button>(dialog, "button_Zapisz").PerformClick();
			});
			Ui.Find<Button>(log, "button_Dodaj").PerformClick();
		}

		private static void Edit(SprayLogForm log, int row, Action<SprinklerEditForm> steps)
		{
			Ui.WhenShown<SprinklerEditForm>(steps);
			// Picks the row's button by its int Tag; Single throws if no button or more than one
			// matches.
			Ui.Find<Panel>(log, "panel_main").Controls.OfType<Button>().Single(button => (int)button.Tag == row).PerformClick();
		}

		private static string DataFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			// The settings are static, so this path must be set before a MainForm is built for
			// that form to load and save here.
			MainForm.settings.DataFilePath = Path.Combine(folder, "data.txt");
			return folder;
		}

		private static string Describe(RecordList sprays)
		{
			// The time is cut to the hour, and an empty comment leaves a trailing comma, as in
			// "2026-05-10 07,0,168,Dithane,".
			return string.Join("|", sprays.Cast<Reading>().Select(reading => reading.Time.ToString("yyyy-MM-dd HH") + ","
				+ reading.HoursBefore + "," + reading.HoursAfter + "," + reading.Label + "," + reading.Description));
		}

		[Fact]
		public void SavedSpraysComeBackAtTheNextStart()
		{
			DataFolder();
			using (MainForm form = new MainForm())
			{
				form.Show();
				InSprayLog(form, delegate (SprayLogForm log)
				{
					// The later date is added first, so the expected string below also checks that
					// entries are stored sorted by time.
					Add(log, new DateTime(2026, 5, 12, 14, 0, 0), 72, 120, "Captan", "after rain");
					Add(log, new DateTime(2026, 5, 10, 7, 0, 0), 0, 168, "Dithane", "");
				}, "button_Zapisz");
			}
			// A second form reloads from the same data file, showing that Save in the log
			// persisted both entries.
			using (MainForm form = new MainForm())
			{
				Assert.Equal("2026-05-10 07,0,168,Dithane,|2026-05-12 14,72,120,Captan,after rain", Describe(form.sprays));
			}
		}

		[Fact]
		public void EditKeepsOneSortedEntryRemoveTakesItOutAndAnEmptyNameCannotBeSaved()
		{
			DataFolder();
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.sprays.Add(new Reading(new DateTime(2026, 5, 10, 7, 0, 0), 0, 168, "Dithane", ""));
				form.sprays.Add(new Reading(new DateTime(2026, 5, 12, 14, 0, 0), 72, 120, "Captan", ""));
				bool saveEnabled = true;
				bool cancelled = false;
				InSprayLog(form, delegate (SprayLogForm log)
				{
					Edit(log, 0, delegate (SprinklerEditForm dialog)
					{
						Fill(dialog, new DateTime(2026, 5, 13, 9, 0, 0), 1, 2, "Dithane", "moved");
						Ui.Find<Button>(dialog, "button_Zapisz").PerformClick();
					});
					// After the edit, Dithane moves to 05-13 and sorts after Captan (05-12), so
					// row 0 is now Captan, and that is the entry removed.
					Edit(log, 0, delegate (SprinklerEditForm dialog) { Ui.Find<Button>(dialog, "button_Usun").PerformClick(); });
					Ui.WhenShown<SprinklerEditForm>(delegate (SprinklerEditForm dialog)
					{
						Fill(dialog, new DateTime(2026, 5, 14, 9, 0, 0), 1, 2, "", "a,b");
						Button save = Ui.Find<Button>(dialog, "button_Zapisz");
						saveEnabled = save.Enabled;
						save.PerformClick();
						// A mouse click on Cancel while the invalid comment holds the focus.
						Ui.Find<TextBox>(dialog, "textBox_Komentarz").Focus();
						Button cancel = Ui.Find<Button>(dialog, "button_Anuluj");
						// Both messages go straight to the button's window procedure; the wParam
						// works out to 1 for the down message and 0 for the up one.
						foreach (int message in new int[] { 0x201, 0x202 })
							typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cancel,
								new object[] { Message.Create(cancel.Handle, message, (IntPtr)(0x202 - message), (IntPtr)0x50005) });
						cancelled = dialog.DialogResult == DialogResult.Cancel;
						// The result seen under the invalid comment is recorded first; Abort then
						// ends the dialog without saving.
						dialog.DialogResult = DialogResult.Abort;
					});
					Ui.Find<Button>(log, "button_Dodaj").PerformClick();
				}, "button_Anuluj");
				Assert.False(saveEnabled);
				Assert.True(cancelled);
				// The log was closed with Cancel, yet the edit and removal are expected to remain
				// in form.sprays.
				Assert.Equal("2026-05-13 09,1,2,Dithane,moved", Describe(form.sprays));
			}
		}
	}
}

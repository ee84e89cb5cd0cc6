/*
 * Checks that the mills settings reach the device only when the upload is confirmed with the right
 * password. Upload enters a password, confirms it, closes the next form that appears, and pumps
 * messages until that has happened. DeviceSettings reads the four settings back by reconnecting
 * and waiting for a fresh record. The static settings are restored afterwards so other tests see
 * their usual values.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
	public class UploadTests
	{
		private static void Upload(MainForm form, string password)
		{
			bool answered = false;
			Ui.WhenShown<PasswordForm>(delegate (PasswordForm dialog)
			{
				Ui.Find<TextBox>(dialog, "textBox_Password").Text = password;
				Ui.Find<Button>(dialog, "button_Zatwierdz").PerformClick();
				// Registered inside the password handler so it catches the first form shown after
				// the password dialog, whatever its type.
				Ui.WhenShown<Form>(delegate (Form message)
				{
					answered = true;
					message.Close();
				});
			});
			form.Menu.MenuItems[4].MenuItems[1].PerformClick();
			Ui.Pump(() => answered);
		}

		private static byte[] DeviceSettings(MainForm form)
		{
			// Clearing IsValid makes the pump below wait for a record from this connection, not an
			// earlier one.
			form.communicator.Record.IsValid = false;
			form.communicator.Send(ProtocolHost.ProtocolCommand.Connect);
			Ui.Pump(() => form.communicator.Record.IsValid);
			form.communicator.Send(ProtocolHost.ProtocolCommand.Disconnect);
			ProtocolHost.DeviceRecord record = form.communicator.Record;
			// The byte order matches the expected array, so { 16, 33, 5, 85 } means MinWetTime 16,
			// MaxBreakTime 33, LeafDryingTime 5, HumidityThreshold 85.
			return new byte[] { record.MinWetTime, record.MaxBreakTime, record.LeafDryingTime, record.HumidityThreshold };
		}

		[Fact]
		public void DeviceTakesTheMillsSettingsOnlyWithTheAdminPassword()
		{
			DownloadTests.WriteMemory("2026-05-10 00:00,12.5,96,0,0,11.75,10.25,1");
			// With "orchard" set here, the test expects "pear" to be refused and "orchard" to be
			// accepted.
			Environment.SetEnvironmentVariable("STUB_DEVICE_PASSWORD", "orchard");
			using (MainForm form = new MainForm())
			{
				form.Show();
				byte[] before = DeviceSettings(form);
				MainForm.settings.MinWetTime = 16;
				MainForm.settings.MaxBreakTime = 33;
				MainForm.settings.LeafDryingTime = 5;
				MainForm.settings.HumidityThreshold = 85;
				try
				{
					Upload(form, "pear");
					Assert.False(form.communicator.Record.IsSent);
					// A refused password must leave the device's values as read before the
					// settings were changed.
					Assert.Equal(before, DeviceSettings(form));
					Upload(form, "orchard");
					Assert.True(form.communicator.Record.IsSent);
					Assert.Equal(new byte[] { 16, 33, 5, 85 }, DeviceSettings(form));
				}
				finally
				{
					// The finally block runs even when an assertion fails, so the static settings
					// never keep the test's values.
					MainForm.settings.MinWetTime = 20;
					MainForm.settings.MaxBreakTime = 40;
					MainForm.settings.LeafDryingTime = 10;
					MainForm.settings.HumidityThreshold = 90;
				}
			}
		}
	}
}

/*
 * Drives a download through the main form and ProtocolHost, with samples supplied through the
 * STUB_DEVICE_CSV environment variable that WriteMemory fills. One test checks that a finished
 * download leaves records sorted, deduplicated and parsed field by field. The other checks the
 * no-device error, then a cancelled transfer, then a raw FtdiPort round trip.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace App.Tests
{
	public class DownloadTests
	{
		/// <summary>
		/// Writes the lines to a new temporary file and stores its path in STUB_DEVICE_CSV; the
		/// file is not deleted afterwards.
		/// </summary>
		internal static string WriteMemory(params string[] lines)
		{
			string path = Path.GetTempFileName();
			File.WriteAllLines(path, lines);
			Environment.SetEnvironmentVariable("STUB_DEVICE_CSV", path);
			return path;
		}

		[Fact]
		public void DownloadFillsRecordsWithEachLineSortedWithoutDuplicates()
		{
			// A header, then three lines: the third repeats the first, and the 00:00 line comes
			// after the 00:12 one, so sorting and deduplication must leave two records.
			WriteMemory("time,temperature,humidity,wet,precipitation,additional_temperature,dew_point,stage",
				"2026-05-10 00:12,-3.25,81,1,0.4,-2.5,-4.75,2",
				"2026-05-10 00:00,12.5,96,0,0,11.75,10.25,1",
				"2026-05-10 00:12,-3.25,81,1,0.4,-2.5,-4.75,2");
			using (MainForm form = new MainForm())
			{
				form.Show();
				// The fifth menu's first item is Download.
				form.Menu.MenuItems[4].MenuItems[0].PerformClick();
				// Waits until ShowStatus has reset navigation to the first sample, which happens
				// only after sorting and deduplication.
				Ui.Pump(() => form.graphController.CurrentIndex == 0);
				Assert.Equal(2, form.records.Count);
				Sample first = (Sample)form.records[0];
				Sample second = (Sample)form.records[1];
				Assert.Equal(new DateTime(2026, 5, 10, 0, 0, 0), first.Timestamp);
				Assert.Equal(new object[] { 12.5f, (byte)96, false, 0f, 11.75f, 10.25f, (byte)1 },
					new object[] { first.Temperature, first.Humidity, first.LeafWet, first.Precipitation, first.AdditionalTemperature, first.DewPoint, first.DeviceStage });
				Assert.Equal(new DateTime(2026, 5, 10, 0, 12, 0), second.Timestamp);
				Assert.Equal(new object[] { -3.25f, (byte)81, true, 0.4f, -2.5f, -4.75f, (byte)2 },
					new object[] { second.Temperature, second.Humidity, second.LeafWet, second.Precipitation, second.AdditionalTemperature, second.DewPoint, second.DeviceStage });
			}
		}

		[Fact]
		public void ConnectWithoutDeviceReportsItAndCancelStopsATransfer()
		{
			// With no CSV path set, Connect and Request end in the no-device error and no status
			// event.
			Environment.SetEnvironmentVariable("STUB_DEVICE_CSV", null);
			TimeSeriesList records = new TimeSeriesList();
			ProtocolHost host = new ProtocolHost(records);
			string error = null;
			string status = null;
			int received = 0;
			host.AddErrorHandler(delegate (object sender, ProtocolHost.FrameEventArgs e) { error = e.Message; });
			host.AddStatusHandler(delegate (object sender, ProtocolHost.FrameEventArgs e) { status = e.Origin; });
			host.AddDataHandler(delegate (object sender, ProtocolHost.FrameEventArgs e) { received = e.Sequence; });
			host.Send(ProtocolHost.ProtocolCommand.Connect);
			host.Send(ProtocolHost.ProtocolCommand.Request);
			Ui.Pump(() => error != null);
			Assert.Equal(ProtocolHost.ErrorNoDevice, error);
			Assert.Null(status);

			// 4000 samples, one every 12 minutes from 1 January, make a transfer long enough to
			// cancel partway through.
			string[] lines = new string[4000];
			for (int index = 0; index < lines.Length; index++)
				lines[index] = new DateTime(2026, 1, 1).AddMinutes(12 * index).ToString("yyyy-MM-dd HH:mm") + ",10,90,1,0,9,8,0";
			WriteMemory(lines);
			error = null;
			host.Send(ProtocolHost.ProtocolCommand.Connect);
			host.Send(ProtocolHost.ProtocolCommand.Request);
			Ui.Pump(() => received > 0);
			host.Send(ProtocolHost.ProtocolCommand.Cancel);
			Ui.Pump(() => status == "Cancel");
			// Gives late events three seconds to arrive before the checks.
			Thread.Sleep(3000);
			Assert.Null(error);
			Assert.Equal("Cancel", status);
			// A cancelled transfer adds nothing to records, and at least one frame but not all of
			// them arrived first.
			Assert.Empty(records);
			Assert.InRange(received, 1, lines.Length - 1);
			host.Shutdown();

			// A port that reads the device's answer with no handler registered drops it and goes on.
			Ftdi.FtdiPort port = new Ftdi.FtdiPort(Ftdi.FtdiPort.BaudRate.Baud230400, Ftdi.FtdiPort.FlowControl.Flow0,
				Ftdi.FtdiPort.StopBits.Stop0, Ftdi.FtdiPort.DataBits.Bits8, Ftdi.FtdiPort.Parity.Parity0);
			port.Open(0);
			port.StartReading();
			port.Write(new byte[] { 0x02, (byte)ProtocolHost.ProtocolCommand.Status, 0x01, 0, 0x0B, 0x0B, 0x03 });
			Thread.Sleep(500);
			port.StopReading();
			port.CloseAndReload();
		}
	}
}

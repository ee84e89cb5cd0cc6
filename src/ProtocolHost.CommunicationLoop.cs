using System;
using System.Text;

namespace App
{
	/// <summary>
	/// The worker thread of the communication session.
	///
	/// Frame, both ways (the seven bytes of Header around a payload of n bytes):
	///   Sync 0x02 | Command = the ProtocolCommand | Address = the device's id | Length = n |
	///   payload | Checksum = sum of all bytes before it, mod 256 | CheckMask = XOR of the same
	///   bytes | Terminator 0x03
	/// Multi-byte values are little-endian.
	/// PC to device: every command carries an empty payload, but Configure: minimum wet time
	/// (Record.MinWetTime), maximum break time (Record.MaxBreakTime), leaf drying time
	/// (Record.LeafDryingTime), humidity threshold (Record.HumidityThreshold), then the admin
	/// password in ASCII.
	/// Device to PC:
	///   Connect, Status: the same command with the device clock (UInt32, seconds since 1970),
	///     the number of stored measurements (UInt32) and the four settings bytes above.
	///   Request: Request frames of up to 16 measurements of 15 bytes each, then an empty one.
	///     Measurement: minutes since 2000-01-01 00:00 (UInt32), temperature (Int16, 0.01 degC),
	///     humidity (byte, %), leaf wet (byte, 0 or 1), precipitation (UInt16, 0.01 mm),
	///     additional temperature and dew point (Int16, 0.01 degC), infection stage (byte, 0..3).
	///   Configure: a Response frame with one ResponseCode byte.
	///   Cancel and Disconnect are not answered.
	/// </summary>
	public partial class ProtocolHost
	{
		public const string ErrorNoDevice = "NoDevice";
		public const string ErrorNoAnswer = "NoAnswer";
		public const string ErrorBadFrame = "BadFrame";
		public const string ErrorWrongDevice = "WrongDevice";

		private const byte FrameSync = 0x02;
		private const byte FrameTerminator = 0x03;
		private const byte DeviceAddress = 0x01;
		private const int MeasurementSize = 15;
		private const int ReplyTimeout = 3000;

		/// <summary>The command whose answer is awaited, or -1.</summary>
		private int awaiting = -1;
		private int receivedLength = 0;
		private int transferred = 0;
		private bool portOpen = false;
		private TimeSeriesList incoming = null;

		private void CommunicationLoop()
		{
			receiveBuffer = new byte[SIZEOF_BUFFER_USB];
			while (true)
			{
				WaitForSingleObject(wakeEvent, -1);
				if (stopRequested)
					break;
				ProtocolCommand command = ProtocolCommand.Status;
				try
				{
					TakeReceived();
					if (awaiting >= 0 && dataTimer.ElapsedFlag)
					{
						// 150 ms of silence with a frame still incomplete.
						dataTimer.ElapsedFlag = false;
						if (receivedLength > 0)
							throw new ProtocolException(ErrorBadFrame);
					}
					if (awaiting >= 0 && userTimer.ElapsedFlag)
						throw new ProtocolException(ErrorNoAnswer);
					while (commandQueue.Count > 0 && (awaiting < 0 || (ProtocolCommand)commandQueue.Peek() == ProtocolCommand.Cancel))
					{
						command = (ProtocolCommand)commandQueue.Dequeue();
						Execute(command);
					}
				}
				catch (Exception exception)
				{
					Fail(exception is ProtocolException ? exception.Message : ErrorNoDevice, awaiting >= 0 ? (ProtocolCommand)awaiting : command);
				}
			}
		}

		private class ProtocolException : Exception
		{
			public ProtocolException(string kind) : base(kind) { }
		}

		private void Execute(ProtocolCommand command)
		{
			switch (command)
			{
				case ProtocolCommand.Connect:
				case ProtocolCommand.Status:
				case ProtocolCommand.Request:
					OpenPort();
					incoming = new TimeSeriesList();
					transferred = 0;
					WriteFrame(command, new byte[0]);
					Await(command);
					break;
				case ProtocolCommand.Configure:
					OpenPort();
					FrameEventArgs question = NewArgs(command, "");
					ResponseHandler ask = responseHandlers;
					if (ask == null || ask(this, question) != ResponseCode.Ok || question.Message == null)
					{
						RaiseStatus(command, ResponseCode.Failure.ToString(), false, 0);
						break;
					}
					byte[] password = Encoding.ASCII.GetBytes(question.Message);
					byte[] payload = new byte[4 + password.Length];
					payload[0] = Record.MinWetTime;
					payload[1] = Record.MaxBreakTime;
					payload[2] = Record.LeafDryingTime;
					payload[3] = Record.HumidityThreshold;
					password.CopyTo(payload, 4);
					WriteFrame(command, payload);
					Await(command);
					break;
				case ProtocolCommand.Cancel:
					if (portOpen)
						WriteFrame(command, new byte[0]);
					Complete();
					RaiseStatus(command, command.ToString(), true, 0);
					break;
				case ProtocolCommand.Disconnect:
					if (portOpen)
						WriteFrame(command, new byte[0]);
					ClosePort();
					RaiseStatus(command, command.ToString(), true, 0);
					break;
				default:
					OpenPort();
					WriteFrame(command, new byte[0]);
					break;
			}
		}

		private void OpenPort()
		{
			if (portOpen)
				return;
			if (port.DeviceCount == 0)
				throw new ProtocolException(ErrorNoDevice);
			port.Open(0);
			port.StartReading();
			portOpen = true;
		}

		private void ClosePort()
		{
			if (!portOpen)
				return;
			portOpen = false;
			port.StopReading();
			port.CloseAndReload();
		}

		private void Await(ProtocolCommand command)
		{
			awaiting = (int)command;
			receivedLength = 0;
			userTimer.StartWithInterval(ReplyTimeout);
		}

		private void Complete()
		{
			awaiting = -1;
			receivedLength = 0;
			userTimer.Cancel();
		}

		private void Fail(string kind, ProtocolCommand command)
		{
			Complete();
			commandQueue.Clear();
			try
			{
				ClosePort();
			}
			catch (Exception)
			{
			}
			ErrorHandler handler = errorHandlers;
			if (handler != null)
				handler(this, NewArgs(command, kind));
		}

		private void WriteFrame(ProtocolCommand command, byte[] payload)
		{
			byte[] frame = new byte[7 + payload.Length];
			frame[0] = FrameSync;
			frame[1] = (byte)command;
			frame[2] = DeviceAddress;
			frame[3] = (byte)payload.Length;
			payload.CopyTo(frame, 4);
			byte checksum;
			byte checkMask;
			Sums(frame, 0, 4 + payload.Length, out checksum, out checkMask);
			frame[4 + payload.Length] = checksum;
			frame[5 + payload.Length] = checkMask;
			frame[6 + payload.Length] = FrameTerminator;
			port.Write(frame);
			FrameSentHandler handler = frameSentHandlers;
			if (handler != null)
			{
				FrameEventArgs args = NewArgs(command, command.ToString());
				args.Length = frame.Length;
				handler(this, args);
			}
		}

		/// <summary>
		/// The frame's Checksum (sum mod 256) and CheckMask (XOR) of count bytes from start.
		/// </summary>
		private static void Sums(byte[] bytes, int start, int count, out byte checksum, out byte checkMask)
		{
			checksum = 0;
			checkMask = 0;
			for (int index = start; index < start + count; index++)
			{
				checksum += bytes[index];
				checkMask ^= bytes[index];
			}
		}

		/// <summary>
		/// Moves the queued chunks into receiveBuffer; they are dropped when no answer is awaited.
		/// </summary>
		private void TakeReceived()
		{
			bool received = false;
			lock (this)
			{
				while (receivedQueue.Count > 0)
				{
					byte[] chunk = (byte[])receivedQueue.Dequeue();
					if (awaiting < 0)
						continue;
					if (receivedLength + chunk.Length > receiveBuffer.Length)
						throw new ProtocolException(ErrorBadFrame);
					chunk.CopyTo(receiveBuffer, receivedLength);
					receivedLength += chunk.Length;
					received = true;
				}
			}
			if (!received)
				return;
			userTimer.StartWithInterval(ReplyTimeout);
			int start = 0;
			while (awaiting >= 0 && receivedLength - start >= 7)
			{
				if (receiveBuffer[start] != FrameSync)
					throw new ProtocolException(ErrorBadFrame);
				int length = receiveBuffer[start + 3];
				if (receivedLength - start < 7 + length)
					break;
				Header header = new Header();
				header.Sync = receiveBuffer[start];
				header.Command = receiveBuffer[start + 1];
				header.Address = receiveBuffer[start + 2];
				header.Length = receiveBuffer[start + 3];
				header.Checksum = receiveBuffer[start + 4 + length];
				header.CheckMask = receiveBuffer[start + 5 + length];
				header.Terminator = receiveBuffer[start + 6 + length];
				byte checksum;
				byte checkMask;
				Sums(receiveBuffer, start, 4 + length, out checksum, out checkMask);
				if (checksum != header.Checksum || checkMask != header.CheckMask || header.Terminator != FrameTerminator)
					throw new ProtocolException(ErrorBadFrame);
				if (header.Address != DeviceAddress)
					throw new ProtocolException(ErrorWrongDevice);
				FrameReceivedHandler handler = frameReceivedHandlers;
				if (handler != null)
				{
					FrameEventArgs args = NewArgs((ProtocolCommand)header.Command, ((ProtocolCommand)header.Command).ToString());
					args.Length = 7 + length;
					handler(this, args);
				}
				TakeAnswer(header, start + 4, length);
				start += 7 + length;
			}
			if (awaiting < 0)
				start = receivedLength;
			Array.Copy(receiveBuffer, start, receiveBuffer, 0, receivedLength - start);
			receivedLength -= start;
		}

		private void TakeAnswer(Header header, int offset, int length)
		{
			ProtocolCommand command = (ProtocolCommand)awaiting;
			if (command == ProtocolCommand.Configure && header.Command == (byte)ProtocolCommand.Response && length == 1)
			{
				ResponseCode code = (ResponseCode)receiveBuffer[offset];
				Record.Status = (byte)code;
				Record.IsSent = code == ResponseCode.Ok;
				Complete();
				RaiseStatus(command, code.ToString(), code == ResponseCode.Ok, 0);
			}
			else if ((command == ProtocolCommand.Connect || command == ProtocolCommand.Status) && header.Command == awaiting && length == 12)
			{
				Record.Id = header.Address;
				Record.Header = header;
				Record.Timestamp = (UInt32)ReadValue(offset, 4);
				Record.Counter = (UInt32)ReadValue(offset + 4, 4);
				Record.MinWetTime = receiveBuffer[offset + 8];
				Record.MaxBreakTime = receiveBuffer[offset + 9];
				Record.LeafDryingTime = receiveBuffer[offset + 10];
				Record.HumidityThreshold = receiveBuffer[offset + 11];
				Record.IsValid = true;
				Complete();
				RaiseStatus(command, command.ToString(), true, (int)Record.Counter);
			}
			else if (command == ProtocolCommand.Request && header.Command == awaiting && length % MeasurementSize == 0)
			{
				transferred += 7 + length;
				if (length == 0)
				{
					records.AddRange(incoming);
					Complete();
					RaiseStatus(command, command.ToString(), true, incoming.Count);
					return;
				}
				for (int at = offset; at < offset + length; at += MeasurementSize)
					incoming.Add(ReadMeasurement(at));
				DataHandler handler = dataHandlers;
				if (handler != null)
				{
					FrameEventArgs args = NewArgs(command, command.ToString());
					args.Length = transferred;
					args.Sequence = incoming.Count;
					handler(this, args);
				}
			}
			else
			{
				throw new ProtocolException(ErrorBadFrame);
			}
		}

		private Sample ReadMeasurement(int at)
		{
			Sample sample = new Sample();
			sample.Timestamp = new DateTime(2000, 1, 1).AddMinutes((UInt32)ReadValue(at, 4));
			sample.Temperature = (Int16)ReadValue(at + 4, 2) / 100f;
			sample.Humidity = receiveBuffer[at + 6];
			sample.LeafWet = receiveBuffer[at + 7] != 0;
			sample.Precipitation = (UInt16)ReadValue(at + 8, 2) / 100f;
			sample.AdditionalTemperature = (Int16)ReadValue(at + 10, 2) / 100f;
			sample.DewPoint = (Int16)ReadValue(at + 12, 2) / 100f;
			sample.DeviceStage = receiveBuffer[at + 14];
			return sample;
		}

		/// <summary>
		/// A little-endian value of two or four bytes; a two-byte one comes back sign-extended.
		/// </summary>
		private long ReadValue(int at, int size)
		{
			ValueUnion value = new ValueUnion();
			value.AsInt = 0;
			value.Byte0 = receiveBuffer[at];
			value.Byte1 = receiveBuffer[at + 1];
			if (size == 2)
				return value.AsShort;
			value.Byte2 = receiveBuffer[at + 2];
			value.Byte3 = receiveBuffer[at + 3];
			return value.AsUInt;
		}

		private FrameEventArgs NewArgs(ProtocolCommand command, string message)
		{
			FrameEventArgs args = new FrameEventArgs();
			args.Timestamp = DateTime.Now;
			args.Origin = command.ToString();
			args.Message = message;
			return args;
		}

		private void RaiseStatus(ProtocolCommand command, string message, bool isValid, int sequence)
		{
			StatusHandler handler = statusHandlers;
			if (handler == null)
				return;
			FrameEventArgs args = NewArgs(command, message);
			args.IsValid = isValid;
			args.Sequence = sequence;
			args.Length = transferred;
			handler(this, args);
		}
	}
}

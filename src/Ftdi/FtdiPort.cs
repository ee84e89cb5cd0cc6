/*
 * Wraps one FTDI device, opened through the D2XX driver, as a serial port. The constructor stores
 * the line settings, Open opens a device by index and sends those settings, and Write, Reset and
 * CloseAndReload act on the resulting handle. StartReading launches a background thread that polls
 * the driver's receive queue, reads whatever has arrived and hands it to the handlers registered
 * with AddDataReceived. StopReading ends that thread through the shared stopRequested flag and
 * event handle. Each driver call stores its result in status, and the public methods that check it
 * throw an Exception named after the failing status.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ftdi
{
	public class FtdiPort
    {
        /// <summary>
        /// Each value is the bit rate itself, because FT_SetBaudRate receives this enum marshalled
        /// as its underlying uint.
        /// </summary>
        public enum BaudRate : uint
        {
            Baud115200 = 115200,
            Baud230400 = 230400,
        }

        /// <summary>
        /// Result of the most recent driver call; each call overwrites it, including the calls made
        /// on the reader thread.
        /// </summary>
        private FtStatus status;

        private const uint GenericRead = 0x80000000;

        private const uint GenericWrite = 0x40000000;

        private const uint GenericExecute = 0x20000000;

        private const uint OpenBySerialNumber = 0x00000001;

        private const uint OpenByDescription = 0x00000002;

        private const uint OpenByLocation = 0x00000004;

        private const ushort EventRxChar = 0x0001;

        private const ushort EventModemStatus = 0x0002;

        private const uint PurgeRx = 0x00000001;

        private const uint PurgeTx = 0x00000002;

        public enum Parity : byte
        {
            Parity0 = 0,

            Parity1 = 1,

            Parity2 = 2
        }

        public enum StopBits : byte
        {
            Stop0 = 0,

            Stop1 = 1,

            Stop2 = 2,

            Stop3 = 3,

            Stop4 = 4
        }

        public enum FlowControl : ushort
        {
            Flow0 = 0,

            Flow256 = 256,

            Flow512 = 512,

            Flow1024 = 1024
        }

        /// <summary>
        /// Values are the bit counts themselves and reach the driver unchanged through
        /// FT_SetDataCharacteristics.
        /// </summary>
        public enum DataBits : byte
        {
            Bits8 = 8,

            Bits7 = 7,

            Bits6 = 6,

            Bits5 = 5
        }

        /// <summary>
        /// Filled by FT_CreateDeviceInfoList in the constructor, in DeviceCount and in ListDevices;
        /// ListDevices uses it to size devices.Descriptions.
        /// </summary>
        private uint deviceCount = 0;

        /// <summary>
        /// Win32 event shared by ReadLoop, which hands it to the driver and waits on it, and
        /// StopReading, which signals it; it is created on first need by ReadLoop or Write.
        /// </summary>
        private IntPtr eventHandle;

        /// <summary>
        /// Holds the thread most recently started by StartReading so StopReading can join it; null
        /// before the first start.
        /// </summary>
        private Thread readThread = null;

        /// <summary>
        /// Multicast delegate written only by AddDataReceived and RemoveDataReceived under the
        /// instance lock; ReadLoop copies it to a local before the null check, so a handler removed
        /// in between cannot turn the call into a null invocation.
        /// </summary>
        private DataReceivedHandler dataReceived;

        /// <summary>
        /// Cleared by StartReading and set by StopReading; ReadLoop checks it once per pass.
        /// </summary>
        private bool stopRequested = false;

        /// <summary>
        /// Driver handle set by Open; it is IntPtr.Zero until then, and every port method passes it
        /// straight to the driver.
        /// </summary>
        private IntPtr handle;

        private BaudRate baudRate;

        private StopBits stopBits;

        private DataBits dataBits;

        private Parity parity;

        private FlowControl flowControl;

        /// <summary>
        /// Receive and transmit queue counts written by ReadLoop's FT_GetStatus call; FT_Read then
        /// reuses rxQueue for the number of bytes it actually returned.
        /// </summary>
        private uint rxQueue;

        private uint txQueue;

        private uint eventStatus = 0;

        public delegate void DataReceivedHandler(object sender, DataReceivedEventArgs e);

        public class DataReceivedEventArgs : EventArgs
        {
            public byte[] Data;

            /// <summary>
            /// Data is sized to the byte count that was queued when the reader polled, before the
            /// read takes place.
            /// </summary>
            public DataReceivedEventArgs(uint length)
            {
                this.Data = new byte[length];
            }
        }

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_ListDevices(IntPtr arg1, IntPtr arg2, uint flags);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Open", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_Open(int device, ref IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Close", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_Close(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Read", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_Read(IntPtr handle, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bytesToRead, ref uint bytesReturned);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Write", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_Write(IntPtr handle, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bytesToWrite, ref uint bytesWritten);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ResetDevice", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_ResetDevice(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBaudRate", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetBaudRate(IntPtr handle, BaudRate baudRate);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDivisor", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetDivisor(IntPtr handle, ushort divisor);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDataCharacteristics", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetDataCharacteristics(IntPtr handle, DataBits dataBits, Parity parity, StopBits stopBits);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetFlowControl", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetFlowControl(IntPtr handle, FlowControl flowControl, byte xon, byte xoff);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDtr", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetDtr(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ClrDtr", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_ClrDtr(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetRts", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetRts(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ClrRts", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_ClrRts(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Purge", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_Purge(IntPtr handle, uint mask);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBreakOn", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetBreakOn(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBreakOff", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetBreakOff(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetStatus", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_GetStatus(IntPtr handle, ref uint rxBytes, ref uint txBytes, ref uint eventStatus);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetEventNotification", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetEventNotification(IntPtr handle, uint mask, IntPtr eventHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetWaitMask", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetWaitMask(IntPtr handle, uint mask);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_WaitOnMask", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_WaitOnMask(IntPtr handle, uint mask);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetResetPipeRetryCount", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_SetResetPipeRetryCount(IntPtr handle, uint count);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_StopInTask", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_StopInTask(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_RestartInTask", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_RestartInTask(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ResetPort", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_ResetPort(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_CyclePort", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_CyclePort(IntPtr handle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_CreateDeviceInfoList", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern FtStatus FT_CreateDeviceInfoList(ref uint count);

        /// <summary>
        /// Win32 event functions for the reader thread: ReadLoop or Write creates the event,
        /// StopReading sets it and ReadLoop waits on it.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateEvent")]
        private static extern IntPtr CreateEvent(IntPtr attributes, bool manualReset, bool initialState, string name);

        [DllImport("kernel32.dll", EntryPoint = "SetEvent")]
        private static extern void SetEvent(IntPtr eventHandle);

        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject")]
        private static extern long WaitForSingleObject(IntPtr eventHandle, int milliseconds);

        /// <summary>
        /// Only records the line settings and clears the queue fields; nothing reaches a device
        /// until Open sends them. The final call asks the driver to build its device list, leaving
        /// the count in deviceCount and the result in status, and it throws nothing on failure.
        /// </summary>
        public FtdiPort(BaudRate baudRate, FlowControl flowControl, StopBits stopBits, DataBits dataBits, Parity parity)
        {
            this.baudRate = baudRate;
            this.stopBits = stopBits;
            this.dataBits = dataBits;
            this.parity = parity;
            this.flowControl = flowControl;
            handle = IntPtr.Zero;
            rxQueue = 0;
            txQueue = 0;
            eventStatus = 0;
            // devices starts with Count 0 and null Descriptions until ListDevices runs from Open
            // or CloseAndReload.
            devices = default(DeviceList);
            status = FtStatus.Status0;
            status = FT_CreateDeviceInfoList(ref deviceCount);
        }

        /// <summary>
        /// Rebuilds the driver's device list on each read, so the value follows devices being
        /// plugged in or removed; a failed query reports 0, the same as having no devices.
        /// </summary>
        public uint DeviceCount
        {
            get
            {
                status = FT_CreateDeviceInfoList(ref deviceCount);
                if (status != FtStatus.Status0)
                    return 0;
                else
                    return deviceCount;
            }
        }

        /// <summary>
        /// True only when the driver answers a status query for the current handle with Status0;
        /// the queue counts it reads are thrown away.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                uint rxBytes = 0;
                uint txBytes = 0;
                uint events = 0;
                status = FT_GetStatus(handle, ref rxBytes, ref txBytes, ref events);
                if (status != FtStatus.Status0)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so adds and removes from different threads do not
        /// lose each other's changes. Delegate.Combine with a null list returns the handler itself,
        /// so the first add needs no special case.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddDataReceived(DataReceivedHandler handler)
        {
            dataReceived = (DataReceivedHandler)Delegate.Combine(dataReceived, handler);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching entry; removing a handler that was never added
        /// leaves the list as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveDataReceived(DataReceivedHandler handler)
        {
            dataReceived = (DataReceivedHandler)Delegate.Remove(dataReceived, handler);
        }

        //Helper member routines begin
        
        private void LoadDefaults()
            //load default settings
        {
            // Overwrites the stored line settings; like the constructor's values, they reach the
            // driver only on the next Open.
            baudRate = BaudRate.Baud230400;
            stopBits = StopBits.Stop0;
            dataBits = DataBits.Bits8;
            parity = Parity.Parity0;
            flowControl = FlowControl.Flow0;
        }

        /// <summary>
        /// Driver result codes. The class treats Status0 as success and any other value as failure,
        /// and the exceptions it throws carry the member name from ToString, such as Status3.
        /// </summary>
        private enum FtStatus : uint
        {
            Status0 = 0,
            Status1 = 1,
            Status2 = 2,
            Status3 = 3,
            Status4 = 4,
            Status5 = 5,
            Status6 = 6,
            Status7 = 7,
            Status8 = 8,
            Status9 = 9,
            Status10 = 10,
            Status11 = 11,
            Status12 = 12,
            Status13 = 13,
            Status14 = 14,
            Status15 = 15,
            Status16 = 16,
            Status17 = 17,
            Status18 = 18
        }
        
        /// <summary>
        /// Filled by ListDevices: Count matches the length of Descriptions, with one description
        /// per device index.
        /// </summary>
        public struct DeviceList
        {
            public uint Count;
            public string[] Descriptions;
        }

        private DeviceList devices;

        private void ListDevices()
        //create and fill informative list about device count and their names
        {           
            // Refreshes the count first, so the array and the loop match the devices present now;
            // with no devices the array is empty and the loop is skipped.
            status = FT_CreateDeviceInfoList(ref deviceCount);
            devices.Count = deviceCount;
            devices.Descriptions = new string[devices.Count];
            // One 64-byte unmanaged buffer is reused for every index. Each description is copied
            // into a managed string before the next call overwrites the buffer, and the buffer is
            // freed once after the loop.
            IntPtr buffer = Marshal.AllocHGlobal(64);
            for (uint index = 0; index < deviceCount; index++)
            {
                // The index is passed as a pointer-sized value because FT_ListDevices takes its
                // first argument as a pointer; the flag lists by index (0x40000000) and asks for
                // the description.
                status = FT_ListDevices((IntPtr)(long)index, buffer, 0x40000000 | OpenByDescription);
                devices.Descriptions[index] = Marshal.PtrToStringAnsi(buffer);
            }          
            Marshal.FreeHGlobal(buffer);
        }

        private void ReadLoop()
            //this thread only accepts and read incoming bytes for Primary event  
        {
            // An auto-reset event that starts unsignalled; StopReading sets it to wake a pending
            // wait early. It is created once and kept for every later run.
            if (eventHandle == IntPtr.Zero)
                eventHandle = CreateEvent(IntPtr.Zero, false, false, "");
            // Each pass re-arms notification, waits, then polls the queue, so data is picked up
            // even on passes where no event fires.
            while (!stopRequested)
            {
                // Re-armed on every pass with EventRxChar, so the driver signals when characters
                // arrive.
                status = FT_SetEventNotification(handle, EventRxChar, eventHandle);
                // The 1 ms timeout bounds each wait, so the loop keeps polling even when the event
                // is never signalled; the return value is not checked.
                WaitForSingleObject(eventHandle, 1);
                // Queue counts land in the shared fields, and a failed query or an empty queue
                // goes straight to the next pass. Example: with 12 bytes queued, Data is a 12-byte
                // array and the read asks for 12.
                status = FT_GetStatus(handle, ref rxQueue, ref txQueue, ref eventStatus);
                if (status == FtStatus.Status0 && rxQueue > 0)
                {
                    DataReceivedEventArgs args = new DataReceivedEventArgs(rxQueue);
                    // rxQueue is reused to receive the count actually read, and the handler runs
                    // only if that count is above zero.
                    status = FT_Read(handle, args.Data, rxQueue, ref rxQueue);
                    DataReceivedHandler handler = dataReceived;
                    if (status == FtStatus.Status0 && rxQueue > 0 && handler != null)
                    {
                        // Runs on the background reader thread; a handler that touches Windows
                        // Forms controls has to marshal itself onto the UI thread. With no handler
                        // registered the bytes are dropped.
                        handler(this, args);
                    }
                }
            }
        }

        //Initial configuration of the communication port by default .net machine
        public bool Open(int device)
        {
            // Clears the handle and opens the device at the given index; a non-Status0 result
            // throws with the status name.
            handle = IntPtr.Zero;
            status = FT_Open(device, ref handle);
            if (status != FtStatus.Status0)
                throw new Exception(status.ToString());
            // Refreshes the device list, then sends the stored baud rate, data characteristics and
            // flow control in that order. Only FT_Open's result is checked, and the method returns
            // true once that open succeeds.
            ListDevices();
            status = FT_SetBaudRate(handle, baudRate);
            status = FT_SetDataCharacteristics(handle, dataBits, parity, stopBits);
            // The last two arguments are the XON and XOFF characters (DC1 and DC3) that XON/XOFF
            // flow control uses.
            status = FT_SetFlowControl(handle, flowControl, 0x11, 0x13);
            return true;
        }
        
        //Starts the secondary thread that triggers data events
        public void StartReading()
        {
            // Clearing the flag before the thread starts keeps a loop started after an earlier
            // StopReading from exiting at once. As a background thread, it does not keep the
            // process alive at exit.
            stopRequested = false;
            readThread = new Thread(new ThreadStart(ReadLoop));
            readThread.IsBackground = true;
            readThread.Start();
        }

        //Stop the secondary thread
        public void StopReading()
        {
            stopRequested = true;
            // The flag is set before the event is signalled, so a loop woken by the event sees
            // stopRequested and leaves at its next check. The thread is waited for, so a
            // StartReading right after cannot leave two readers running.
            SetEvent(eventHandle);
            if (readThread != null)
                readThread.Join();
        }

        public void CloseAndReload()
        {
            // Closes the current handle and throws on failure, then refreshes the device list. The
            // reader thread keeps passing this handle to the driver, so StopReading belongs before
            // this call.
            status = FT_Close(handle);
            if (status != FtStatus.Status0)
                throw new Exception(status.ToString());
            ListDevices();
        }

        //reset the device
        public void Reset()
        {
            // Resets the opened device through the driver; a non-Status0 result throws with the
            // status name.
            status = FT_ResetDevice(handle);
            if (status != FtStatus.Status0)
                throw new Exception(status.ToString());
        }

        //transmit data to the device
        public void Write(byte[] data)
        {
            // Creates the shared event that the reader thread waits on, if there is none yet;
            // Write itself never uses it.
            if (eventHandle == IntPtr.Zero)
                eventHandle = CreateEvent(IntPtr.Zero, false, false, "");
            uint written = 0;
            // The whole array goes out in one FT_Write call. A null array throws at data.Length,
            // and the count actually written is not passed back to the caller.
            status = FT_Write(handle, data, (uint)data.Length, ref written);
            if (status != FtStatus.Status0)
                throw new Exception(status.ToString());
        }

        //Get current data event status
        public void GetQueueStatus()
        {
            uint rxBytes = 0;
            uint txBytes = 0;
            uint events = 0;
            // The only effects are refreshing status and throwing if the driver rejects the query;
            // the three counts are discarded.
            status = FT_GetStatus(handle, ref rxBytes, ref txBytes, ref events);
            if (status != FtStatus.Status0)
                throw new Exception(status.ToString());
        }
	}
}

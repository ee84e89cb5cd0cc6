/*
 * Defines a holder for device settings and the host side of a protocol that runs over an FTDI
 * port. The ProtocolHost constructor creates the port at 230400 baud, subscribes to incoming data
 * and starts a background worker thread. Callers queue commands with Send and OnDataReceived
 * queues incoming chunks; both paths, plus two one-shot timers, signal one auto-reset event to
 * wake the worker. Subscribers register through Add/Remove pairs that lock the instance, which is
 * the same monitor taken when received data is queued. Shutdown sets a stop flag and then signals
 * the event.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using Ftdi;

namespace App
{
	/// <summary>
	/// Plain holder of per-device settings and display switches. All fields are public, and the
	/// constructor sets only IsEnabled, to its default of false.
	/// </summary>
	public class DeviceState
	{
		public string			Name;
		public string			Description;
		public string			DataFilePath;
		public bool				IsEnabled;
		public int				Timeout;

		public byte				MaxBreakTime;
		public byte				MinWetTime;
		public byte				LeafDryingTime;
		
		public byte				HumidityThreshold;
		public bool				ShowTemperature;
		public bool				ShowAdditionalTemperature;
		public bool				ShowHumidity;
		public bool				ShowLeafWetness;
		public bool				ShowInfectionPercent;
		public bool				ShowInfections;
		public bool				ShowPrecipitation;
		public bool				ShowSprays;
		public bool				ShowDewPoint;
		public bool				UseDeviceModel;

		public int				Count;

		/// <summary>
		/// The enum is int-based with no explicit values, so its members take 0 to 3 in declaration
		/// order.
		/// </summary>
		public enum		Mode : int
		{
				Off,
				Auto,
				Manual,
				Forced
		};

		public DeviceState(){
			IsEnabled = false;
		} //DeviceState
		
	} //DeviceState


	//**********************************************
	//								KOMUNIKACJA
	//**********************************************
	/// <summary>
	/// opis obiektu reprezentującego sesje komunikacyjna
	/// </summary>
	public partial class ProtocolHost{
		//========================================================================
		//								ARGUMENTS
		//========================================================================
		//------------------------------------------------------------------------
		//		COMMUNICATION ARGUMENTS
		//------------------------------------------------------------------------
		private		const int SIZEOF_BUFFER_USB = 269824;

		//------------------------------------------------------------------------
		//		SYSTEM FUNCTIONS
		//------------------------------------------------------------------------
		[DllImport("kernel32.dll", EntryPoint = "CreateEvent")]
		private static extern IntPtr CreateEvent( IntPtr attributes , bool manualReset , bool initialState , string name );

		[DllImport("kernel32.dll", EntryPoint = "SetEvent")]
		private static extern void SetEvent( IntPtr handle );

		[DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject")]
		private static extern long WaitForSingleObject( IntPtr handle , int milliseconds );

		/// <summary>
		/// Two overloads of the same native entry point; they differ only in whether the parent
		/// window handle is passed as an int or an IntPtr.
		/// </summary>
		[DllImport("newdev.dll", EntryPoint = "UpdateDriverForPlugAndPlayDevicesW", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool UpdateDriverForPlugAndPlayDevices( int parentWindow , string hardwareId , string infPath , uint flags , out bool rebootRequired );

		[DllImport("newdev.dll", EntryPoint = "UpdateDriverForPlugAndPlayDevicesW", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool UpdateDriverForPlugAndPlayDevices( IntPtr parentWindow , string hardwareId , string infPath , uint flags , out bool rebootRequired );

		[DllImport("difxapi.dll", EntryPoint = "DriverPackagePreinstallW", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint DriverPackagePreinstall( string infPath , uint flags );

		/// <summary>
		/// Public so that other classes can sound a tone: frequency in hertz, duration in
		/// milliseconds.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "Beep")]
		public static extern bool Beep( int frequency , int duration );

		//------------------------------------------------------------------------
		//		EVENTS
		//------------------------------------------------------------------------
		// COMMUNICATION SESSION INFORMATION

		public		class		FrameEventArgs			: System.EventArgs
		{
			// TIMESTAMP
			public		DateTime			Timestamp;
			public		string				Message;
			public		string				Origin;
			public		int					Length;
			public		int					Sequence;
			public		bool				IsValid;
		};
		
		
		/// <summary>
		/// All six delegates of this class take FrameEventArgs; only ResponseHandler returns a
		/// value.
		/// </summary>
		public delegate		void		FrameSentHandler				( object sender , FrameEventArgs e );
		
		public delegate		void		StatusHandler				( object sender , FrameEventArgs e );
		
		public delegate		void		FrameReceivedHandler				( object sender , FrameEventArgs e );

		/// <summary>
		/// Each list is reached only through its Add/Remove pair below and is named after its
		/// delegate type.
		/// </summary>
		private FrameSentHandler frameSentHandlers;
		/// <summary>
		/// Invocation lists for the delegates. Each is null until a first handler is added and goes
		/// back to null when its last handler is removed.
		/// </summary>
		private DataHandler dataHandlers;
		private StatusHandler statusHandlers;
		private ResponseHandler responseHandlers;
		private FrameReceivedHandler frameReceivedHandlers;
		private ErrorHandler errorHandlers;

		// ADD AN ITEM TO THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		AddFrameSentHandler											( FrameSentHandler handler )
		{
			// Synchronized on an instance method locks this object. Adding and removing handlers
			// is therefore serialized with the lock(this) in OnDataReceived.
			frameSentHandlers		+=		handler;
		}
		// REMOVE AN ITEM FROM THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		RemoveFrameSentHandler											( FrameSentHandler handler )
		{
			frameSentHandlers		-=		handler;
		}

		// ADD AN ITEM TO THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddDataHandler( DataHandler handler )
		{
			dataHandlers		+=		handler;
		}

		// REMOVE AN ITEM FROM THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveDataHandler( DataHandler handler )
		{
			dataHandlers		-=		handler;
		}

		// ADD AN ITEM TO THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		AddStatusHandler											( StatusHandler handler )
		{
			statusHandlers		+=		handler;
		}
		// REMOVE AN ITEM FROM THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		RemoveStatusHandler											( StatusHandler handler )
		{
			statusHandlers		-=		handler;
		}

		// ADD AN ITEM TO THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		AddResponseHandler											( ResponseHandler handler )
		{
			responseHandlers		+=		handler;
		}
		// REMOVE AN ITEM FROM THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		RemoveResponseHandler											( ResponseHandler handler )
		{
			responseHandlers		-=		handler;
		}

		// ADD AN ITEM TO THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		AddFrameReceivedHandler											( FrameReceivedHandler handler )
		{
			frameReceivedHandlers		+=		handler;
		}
		// REMOVE AN ITEM FROM THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		RemoveFrameReceivedHandler											( FrameReceivedHandler handler )
		{
			frameReceivedHandlers		-=		handler;
		}

		// ADD AN ITEM TO THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		AddErrorHandler											( ErrorHandler handler )
		{
			errorHandlers		+=		handler;
		}
		// REMOVE AN ITEM FROM THE LIST
		[MethodImpl(MethodImplOptions.Synchronized)]
		public		void		RemoveErrorHandler											( ErrorHandler handler )
		{
			errorHandlers		-=		handler;
		}
		
		/// <summary>
		/// Byte-sized codes numbered one after another from 0x00 to 0x11.
		/// </summary>
		private enum		ChannelCode				: byte
		{
				Idle			= 0x00			,
				Starting		= 0x01			,
				Running			= 0x02			,
				Pausing			= 0x03			,	Paused			= 0x04			,
				Resuming		= 0x05			,	Stopping		= 0x06			,
				Stopped			= 0x07			,	Error			= 0x08			,
				Retry			= 0x09			,	Timeout			= 0x0A			,
				Reset			= 0x0B			,	Abort			= 0x0C			,
				Cancel			= 0x0D			,	Fault			= 0x0E			,
				Recover			= 0x0F			,	Complete		= 0x10			,
				Finalize		= 0x11				}
		;	

		/// <summary>
		/// Seven single-byte fields in the order they are declared.
		/// </summary>
		public struct		Header			
		{
			public	byte				Sync, Command, Address, Length, Checksum, CheckMask, Terminator;
		};

		/// <summary>
		/// With explicit layout the fields overlap: AsInt and AsUInt share all four bytes, and
		/// AsShort shares the first two. On a little-endian machine, setting AsInt to 0x01020304
		/// gives Byte0 0x04 and Byte3 0x01, so a value can be split into bytes or built from them.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct		ValueUnion
		{
			[FieldOffset(0)]
			public	byte				Byte0;
			[FieldOffset(1)]
			public	byte				Byte1;
			[FieldOffset(2)]
			public	byte				Byte2;
			[FieldOffset(3)]
			public	byte				Byte3;

			[FieldOffset(0)]
			public	Int32				AsInt;

			[FieldOffset(0)]
			public	UInt32				AsUInt;

			[FieldOffset(0)]
			public	Int16				AsShort;
		}

		public delegate		void		DataHandler				( Object sender , FrameEventArgs e );

		/// <summary>
		/// Unlike the other delegates, this one returns a ResponseCode. When several handlers are
		/// attached, invoking the list yields the result of the last one.
		/// </summary>
		public delegate		ResponseCode		ResponseHandler							( object sender , FrameEventArgs e );

		public delegate		void		ErrorHandler				( object sender , FrameEventArgs e );

		/// <summary>
		/// Byte values run 0 to 8 in order, so Cancel, which the communication window's abort
		/// button sends, is 7.
		/// </summary>
		public enum		ProtocolCommand			: byte
		{
					Connect , Disconnect , Request , Response , Measure , Calibrate , Configure , Cancel , Status
		};

		public enum		ResponseCode			: byte
		{
						Ok , Warning , Failure , Busy , Timeout
		}
		
		/// <summary>
		/// As a struct, DeviceRecord is copied on assignment. Changing a copy read out of Record
		/// leaves the field itself unchanged.
		/// </summary>
		public struct		DeviceRecord	
		{
			public	int				Id;

			public	byte			Status,
									LeafDryingTime;

			public	byte			HumidityThreshold;

			public	UInt32			Timestamp;
			
			public	byte			MinWetTime;

			public	byte			MaxBreakTime;

			public	UInt32			Counter;

			public	byte			Sequence;

			public	Header			Header;

			public	byte			Extra;

			public	byte			Padding;

			public	bool			IsValid;

			public	bool			IsSent;
		}	

		//						PROPERTIES, FIELDS
		//------------------------------------------------------------------------
		private		IntPtr				wakeEvent;
		/// <summary>
		/// Set by Shutdown just before the event is signalled.
		/// </summary>
		private		bool				stopRequested;
		
		private		Thread				workerThread;
		
		// kolejka przeznaczona do przesłania
		private		Queue				commandQueue;

		private		byte[]				receiveBuffer								= null;

		/// <summary>
		/// Both timers are one-shot, and their handlers only signal wakeEvent.
		/// </summary>
		private		IntervalTimer		dataTimer								= null;
		private		IntervalTimer		userTimer								= null;
		/// <summary>
		/// Holds raw byte chunks from the port. It is filled under lock(this), unlike commandQueue,
		/// which is wrapped by Queue.Synchronized.
		/// </summary>
		private		Queue				receivedQueue								= null;

		// INICJALIZACJA
		public	ProtocolHost												( TimeSeriesList records )
		{
			this.records					= records;

			// Port settings are fixed here: 230400 baud, 8 data bits, and the first value of each
			// of the flow, stop-bit and parity enums.
			port					= new FtdiPort
								(	FtdiPort.BaudRate.Baud230400,
									FtdiPort.FlowControl.Flow0,
									FtdiPort.StopBits.Stop0,
									FtdiPort.DataBits.Bits8,
									FtdiPort.Parity.Parity0
								);

			port.AddDataReceived				( new FtdiPort.DataReceivedHandler			( this.OnDataReceived  )	);
			
			// Auto-reset and initially unsignalled: each SetEvent releases one wait and then
			// clears itself. Several signals that arrive before a wait count as a single wake-up.
			wakeEvent					= CreateEvent				( IntPtr.Zero , false , false , "" );
			
			stopRequested					= false;

			// Background thread, so it does not keep the process running once the foreground
			// threads end.
			workerThread					= new Thread( new ThreadStart( CommunicationLoop ) );
			workerThread.IsBackground		= true;
			workerThread.Name				= "komunikacja";

			// Wrapped with Queue.Synchronized because Send can enqueue from other threads while
			// the worker is dequeuing.
			commandQueue					= Queue.Synchronized( new Queue() );
			workerThread.Start();

			receivedQueue					= new Queue();

			dataTimer					= new IntervalTimer();
			dataTimer.AutoReset				= false;
			dataTimer.Elapsed			+= new ElapsedEventHandler( this.OnDataTimerElapsed );

			userTimer					= new IntervalTimer();
			userTimer.AutoReset				= false;
			userTimer.Elapsed			+= new ElapsedEventHandler( this.OnUserTimerElapsed );

			// Record starts zeroed, with IsValid and IsSent both false.
			Record			= default( DeviceRecord );
		} //ProtocolHost


		//========================================================================
		//							PUBLIC METHODS
		//------------------------------------------------------------------------
		public		void		Shutdown													()
		{
			// The flag is set before the event is signalled so that the woken worker can see the
			// stop request. Only userTimer is disposed here.
			stopRequested		= true;
			// USTAWIA ZDARZENIE
			SetEvent( wakeEvent );
			userTimer.Dispose();
		} //Shutdown

		/// <summary>
		/// The command is enqueued before the signal, so it is already there when the worker wakes.
		/// Send may be called from any thread, for example from the abort button of the
		/// communication window.
		/// </summary>
		public		void		Send									( ProtocolCommand command )
		{
		  // WSTAWIA OBIEKT DO KOLEJKI
			commandQueue.Enqueue( command );
			
		  // USTAWIA ZDARZENIE
			SetEvent( wakeEvent );
		} //Send

		//#################################################################
		//						KOMUNIKACJA
		//#################################################################
		private		void		OnDataReceived													( Object sender , FtdiPort.DataReceivedEventArgs e )
		{
			// Empty chunks are dropped without waking the worker.
			if ( e.Data.Length > 0 )
			{
				lock ( this )
				{
				  // INSERT ELEMENTS INTO THE QUEUE
					receivedQueue.Enqueue( e.Data );
					// Starts the one-shot data timer with a 150 ms interval on every non-empty
					// chunk, so one more wake-up follows the data.
					dataTimer.StartWithInterval( 150 );
				}
				// Signalled outside the lock, so the worker does not wake into a monitor that is
				// still held here.
				SetEvent( wakeEvent );
			}
		} //OnDataReceived

		/// <summary>
		/// Like the data timer handler below, this only wakes the worker.
		/// </summary>
		private		void		OnUserTimerElapsed													( Object sender , ElapsedEventArgs e )
		{
			SetEvent( wakeEvent );
		}
		
		private		void		OnDataTimerElapsed													( Object sender , ElapsedEventArgs e )
		{
			SetEvent( wakeEvent );
		}

		//========================================================================
		//									FIELDS
		//------------------------------------------------------------------------
		private		TimeSeriesList			records		= null;
		/// <summary>
		/// Created in the constructor; data from it arrives through OnDataReceived.
		/// </summary>
		private		FtdiPort			port		= null;

		public		DeviceRecord			Record;
	} //ProtocolHost
}

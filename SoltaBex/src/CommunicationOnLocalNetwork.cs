/*
 * Manages TCP links indexed by port number. Each link is either a client connection or the single
 * connection accepted by a listener bound to that port. CLocalNetwork keeps per-port arrays of
 * sockets, states, delays, timeouts and busy flags. Each Connect, Disconnect or SendData call
 * builds a short-lived LocalNetworkJobClass holding the port's current socket and state, and the
 * job reports back through private events that update the arrays and raise the public events. Once
 * a link is up, ReadCallback chains asynchronous receives and disconnects the port when the peer
 * closes or a receive fails. Sends on one port are serialized by a busy flag.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SoltaBex
{
	#region Local Network

	public delegate void LocalNetworkChannelStateChangedEventDelegate (UInt16 usPortNumber, String sIP, CommunicationCurrentState enNewState);
	public delegate void LocalNetworkDataReceivedEventDelegate (UInt16 usPortNumber, String sIP, Byte [] byData);
	public delegate void LocalNetworkExceptionEventDelegate (UInt16 usPortNumber, String sIP, ExceptionType enException, String sMessage);
	public delegate void LocalNetworkBusyStateChangedDelegate (UInt16 usPortNumber, String sIP, Boolean bBusy);

	public class CLocalNetwork
	{
		/// <summary>
		/// The arrays are sized 65536 so any UInt16 port number indexes them directly. The loop
		/// starts at 1, so slot 0 keeps the array defaults, including a timeout of 0 instead of
		/// 10000.
		/// </summary>
		public CLocalNetwork ()
		{
			this.cSocket = new Socket [65536];
			this.nDelay = new Int32 [65536];
			this.enCurrentState = new CommunicationCurrentState [65536];
			this.nConnectionTimeout = new Int32 [65536];
			this.bBusyState = new Boolean [65536];
			this.cDisconnectingThread = new Thread [65536];

			// Empty private handlers keep the three public events non-null, so raising them
			// without a null check does not throw when no outside handler is attached.
			this.ChannelStateChanged += new LocalNetworkChannelStateChangedEventDelegate (this.CLocalNetwork_ChannelStateChanged);
			this.DataReceivedEvent += new LocalNetworkDataReceivedEventDelegate (this.CLocalNetwork_DataReceivedEvent);
			this.ExceptionOccurred += new LocalNetworkExceptionEventDelegate (this.CLocalNetwork_ExceptionOccurred);

			for ( Int32 i = 1; i < 65536; i ++ )
			{
				this.cSocket [i] = null;
				this.nDelay [i] = 0;
				this.enCurrentState [i] = CommunicationCurrentState.Unspecified;
				// This is the default wait, in milliseconds, for a connect or disconnect to
				// complete. It is handed to each job as nWaitForLANConnecting.
				this.nConnectionTimeout [i] = 10000;
				this.bBusyState [i] = false;
			}

			this.bAutomaticIPAddressDetection = true;
			// Used only when automatic detection is off. Connect parses each dotted part as a byte
			// and joins them again, so this value becomes 127.0.0.1.
			this.sServerIPAddress = "127.000.000.001";
		}

		private void CLocalNetwork_ExceptionOccurred (UInt16 usPortNumber, String sIP, ExceptionType enException, String sMessage)
		{
		}

		private void CLocalNetwork_DataReceivedEvent (UInt16 usPortNumber, String sIP, Byte [] byData)
		{
		}

		private void CLocalNetwork_ChannelStateChanged (UInt16 usPortNumber, String sIP, CommunicationCurrentState enNewState)
		{
		}

		/// <summary>
		/// A nonzero delay makes Send write the data one byte at a time, sleeping this many
		/// milliseconds after each byte. Here and in the other per-port setters, sIP is not used:
		/// ports are keyed by number alone.
		/// </summary>
		public void SetPortDelay (UInt16 usPortNumber, String sIP, Int32 nDelayValue)
		{
			this.nDelay [usPortNumber] = nDelayValue;
		}

		public CommunicationCurrentState GetPortState (UInt16 usPortNumber, String sIP)
		{
			return this.enCurrentState [usPortNumber];
		}

		/// <summary>
		/// Returns the internal array itself, indexed by port number, not a copy.
		/// </summary>
		public CommunicationCurrentState [] GetAllPortState ()
		{
			return this.enCurrentState;
		}

		public void SetConnectionTimeout (UInt16 usPortNumber, String sIP, Int32 nConnectionTimeoutValue)
		{
			this.nConnectionTimeout [usPortNumber] = nConnectionTimeoutValue;
		}

		public void SetServerProperty (Boolean bAutomaticIPAddressDetectionValue, String sServerIPAddressValue)
		{
			this.bAutomaticIPAddressDetection = bAutomaticIPAddressDetectionValue;
			this.sServerIPAddress = sServerIPAddressValue;
		}

		/// <summary>
		/// Counts ports from 1 upward that hold a socket. A socket is stored when a connect or
		/// accept succeeds and cleared when CloseExistConnectionEvent closes it.
		/// </summary>
		public Int32 ConnectionCount
		{
			get
			{
				Int32 nResult = 0;
				for ( Int32 i = 1; i < 65536; i ++ )
				{
					if ( this.cSocket [i] != null )
					{
						nResult ++;
					}
				}

				return nResult;
			}
		}

		public event LocalNetworkDataReceivedEventDelegate DataReceivedEvent;
		public event LocalNetworkChannelStateChangedEventDelegate ChannelStateChanged;
		public event LocalNetworkExceptionEventDelegate ExceptionOccurred;

		/// <summary>
		/// The job captures the port's current socket. If no socket is stored, Send starts nothing
		/// but still clears the busy flag in its finally.
		/// </summary>
		public void SendData (UInt16 usPortNumber, String sIP, Byte [] byData)
		{
			try
			{
				LocalNetworkJobClass cJob = new LocalNetworkJobClass (this.cSocket [usPortNumber], this.enCurrentState [usPortNumber]);
				cJob.usPortNumber = usPortNumber;
				cJob.sIP = sIP;
				cJob.byData = byData;
				cJob.nDelayBetweenBytes = this.nDelay [usPortNumber];
				cJob.CurrentStateChangedEvent += new LocalNetworkChannelStateChangedEventDelegate (this.CurrentStateChangedEvent);
				cJob.CloseExistConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate (this.CloseExistConnectionEvent);
				cJob.AcceptNewConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate (this.AcceptNewConnectionEvent);
				cJob.BusyStateChangedEvent += new LocalNetworkBusyStateChangedDelegate (this.BusyStateChangedEvent);
				// Pumps messages until no other send holds this port. Send runs synchronously on
				// this thread and clears the flag in its finally through BusyStateChangedEvent.
				do
				{
					System.Windows.Forms.Application.DoEvents ();
				}
				while ( this.bBusyState [usPortNumber] );
				this.bBusyState [usPortNumber] = true;
				cJob.Send ();
			}
			catch ( Exception cEx )
			{
				// Errors creating or running the job reach callers through ExceptionOccurred, not
				// as exceptions.
				this.ExceptionOccurred (usPortNumber, sIP, ExceptionType.StartingSendThreadFailed, cEx.ToString ());
				System.Windows.Forms.Application.DoEvents ();
			}
		}

		/// <summary>
		/// Blocks the calling thread until the job's connect or accept callback signals or the
		/// port's timeout passes. The outcome reaches callers only as state changes.
		/// </summary>
		public void Connect (UInt16 usPortNumber, String sIP, Boolean bConnectAsClient)
		{
			try
			{
				LocalNetworkJobClass cJob = new LocalNetworkJobClass (this.cSocket [usPortNumber], this.enCurrentState [usPortNumber]);
				cJob.usPortNumber = usPortNumber;
				cJob.sIP = sIP;
				cJob.bConnectAsClient = bConnectAsClient;
				cJob.nWaitForLANConnecting = this.nConnectionTimeout [usPortNumber];
				cJob.bAutomaticIPAddressDetection = this.bAutomaticIPAddressDetection;
				cJob.sServerIPAddress = this.sServerIPAddress;
				cJob.CurrentStateChangedEvent += new LocalNetworkChannelStateChangedEventDelegate (this.CurrentStateChangedEvent);
				cJob.CloseExistConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate (this.CloseExistConnectionEvent);
				cJob.AcceptNewConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate (this.AcceptNewConnectionEvent);
				cJob.Connect ();
			}
			catch ( Exception cEx )
			{
				this.ExceptionOccurred (usPortNumber, sIP, ExceptionType.StartingConnectThreadFailed, cEx.ToString ());
				System.Windows.Forms.Application.DoEvents ();
			}
		}

		/// <summary>
		/// One Disconnect per port at a time: a second one, such as the receive callback's when the
		/// peer leaves at the moment of this side's own, leaves the link to the one under way and,
		/// pumping messages as SendData does, returns once that one has taken the link down. A
		/// handler of the one under way that calls Disconnect on its thread returns at once.
		/// </summary>
		public void Disconnect (UInt16 usPortNumber, String sIP, Boolean bConnectAsClient)
		{
			// The lock makes the check and the claim one step, so only the first caller finds the
			// slot null and records its own thread.
			Thread cThreadUnderWay;
			lock ( this.cDisconnectingThread )
			{
				cThreadUnderWay = this.cDisconnectingThread [usPortNumber];
				if ( cThreadUnderWay == null )
				{
					this.cDisconnectingThread [usPortNumber] = Thread.CurrentThread;
				}
			}
			if ( cThreadUnderWay != null )
			{
				while ( (cThreadUnderWay != Thread.CurrentThread) && (this.cDisconnectingThread [usPortNumber] == cThreadUnderWay) )
				{
					System.Windows.Forms.Application.DoEvents ();
				}
				return;
			}

			try
			{
				LocalNetworkJobClass cJob = new LocalNetworkJobClass (this.cSocket [usPortNumber], this.enCurrentState [usPortNumber]);
				cJob.usPortNumber = usPortNumber;
				cJob.sIP = sIP;
				cJob.bConnectAsClient = bConnectAsClient;
				cJob.nWaitForLANConnecting = this.nConnectionTimeout [usPortNumber];
				cJob.CurrentStateChangedEvent += new LocalNetworkChannelStateChangedEventDelegate (this.CurrentStateChangedEvent);
				cJob.CloseExistConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate (this.CloseExistConnectionEvent);
				cJob.AcceptNewConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate (this.AcceptNewConnectionEvent);
				cJob.Disconnect ();
			}
			catch ( Exception cEx )
			{
				this.ExceptionOccurred (usPortNumber, sIP, ExceptionType.StartingDisconnectThreadFailed, cEx.ToString ());
				System.Windows.Forms.Application.DoEvents ();
			}
			finally
			{
				// Clearing the slot in finally releases any waiting caller, even when the job
				// throws.
				this.cDisconnectingThread [usPortNumber] = null;
			}
		}

		/// <summary>
		/// Closes the given socket and frees the port's slot. The job calls this when replacing an
		/// existing link, after a completed disconnect, and when a disconnect fails or times out.
		/// </summary>
		private void CloseExistConnectionEvent (UInt16 usPortNumber, Socket cSocket)
		{
			cSocket.Close ();
			this.cSocket [usPortNumber] = null;
			System.Windows.Forms.Application.DoEvents ();
		}

		/// <summary>
		/// Called from the connect or accept callback with the connected socket. It records the
		/// peer address for ReadCallback, starts the first receive, and only then stores the socket
		/// as the port's link.
		/// </summary>
		private void AcceptNewConnectionEvent (UInt16 usPortNumber, Socket cSocket)
		{
			StateObject cState = new StateObject ();
			cState.WorkSocket = cSocket;
			cState.usPortNumber = usPortNumber;
			cState.sIP = (((IPEndPoint) cSocket.RemoteEndPoint).Address.ToString ()).Trim ();
			cSocket.BeginReceive (cState.byBuffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback (ReadCallback), cState);
			this.cSocket [usPortNumber] = cSocket;
			System.Windows.Forms.Application.DoEvents ();
		}

		/// <summary>
		/// Every job state change passes through here. The array entry is written before
		/// ChannelStateChanged is raised, so a handler that calls GetPortState already sees the new
		/// value.
		/// </summary>
		private void CurrentStateChangedEvent (UInt16 usPortNumber, String sIP, CommunicationCurrentState enNewState)
		{
			this.enCurrentState [usPortNumber] = enNewState;
			this.ChannelStateChanged (usPortNumber, sIP, enNewState);
			System.Windows.Forms.Application.DoEvents ();
		}

		/// <summary>
		/// Only Send raises this, and always with false; SendData sets the flag to true itself.
		/// </summary>
		private void BusyStateChangedEvent (UInt16 usPortNumber, String sIP, Boolean bBusy)
		{
			this.bBusyState [usPortNumber] = bBusy;
			System.Windows.Forms.Application.DoEvents ();
		}

		/// <summary>
		/// Runs on a thread-pool thread for each completed receive. The state object carries the
		/// buffer and the port, and each non-empty read starts the next receive with the same
		/// buffer.
		/// </summary>
		public void ReadCallback (IAsyncResult _IAsyncResult)
		{
			try
			{
				StateObject cState = (StateObject) _IAsyncResult.AsyncState;
				// The reported port is the port number of the link, the index of the arrays that
				// states and sends use, in server mode as well as in client mode. The peer's address
				// is kept from the connect: Mono's RemoteEndPoint throws once the link is down.
				String sRemoteIP = cState.sIP;
				UInt16 usRemotePort = cState.usPortNumber;
				// The job's Disconnect does not read bConnectAsClient, so passing false here
				// affects neither mode.
				Boolean bIsClient = false;
				SocketError cError;
				Int32 nBytesReceived = cState.WorkSocket.EndReceive (_IAsyncResult, out cError);

				switch ( cError )
				{
					case SocketError.Success:
						// Zero bytes with Success means the peer closed gracefully: no further
						// receive is started, and the port is disconnected as on an error, unless
						// this side's own Disconnect is under way.
						if ( nBytesReceived > 0 )
						{
							// The buffer is reused by the next receive, so handlers get a fresh
							// array of exactly the received length. For example, 300 bytes read
							// into the 1024-byte buffer yield a 300-byte array.
							Byte [] byData = new Byte [nBytesReceived];
							Array.Copy (cState.byBuffer, byData, nBytesReceived);
							DataReceivedEvent (usRemotePort, sRemoteIP, byData);

							// The next receive is started only while the socket still reports a
							// connection; otherwise the chain ends here.
							if ( cState.WorkSocket.Connected )
							{
								cState.WorkSocket.BeginReceive (cState.byBuffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback (ReadCallback), cState);
							}
						}
						else if ( this.enCurrentState [usRemotePort] != CommunicationCurrentState.Disconnecting )
						{
							this.Disconnect (usRemotePort, sRemoteIP, bIsClient);
						}
						break;

					case SocketError.Interrupted:
						// Mono ends a pending receive with Interrupted when this side's own
						// Disconnect shuts the socket down; that link is already being closed.
						break;

					default:
						// The disconnect targets the array slot of the link's port number. A receive
						// ended by this side's own Disconnect, which may close the socket first, is
						// left to that Disconnect, as above.
						if ( this.enCurrentState [usRemotePort] != CommunicationCurrentState.Disconnecting )
						{
							this.Disconnect (usRemotePort, sRemoteIP, bIsClient);
						}
						break;
				}
			}
			catch ( ObjectDisposedException )
			{
			}
			catch ( NullReferenceException )
			{
			}
		}

		#region Sub classes

		/// <summary>
		/// Each instance serves a single call. It holds a copy of the port's socket reference and
		/// state, performs one Connect, Disconnect or Send, and reports through events without
		/// writing the outer arrays itself. The Ack handle at index 0 and the Nack handle at index
		/// 1 let a blocking method learn a callback's outcome from WaitAny's return index.
		/// </summary>
		private class LocalNetworkJobClass
		{
			public LocalNetworkJobClass (Socket cSocketValue, CommunicationCurrentState enCurrentStateValue)
			{
				this.cSocket = cSocketValue;
				this.enCurrentState = enCurrentStateValue;
				this.usPortNumber = 0;
				this.sIP = "";
				this.bConnectAsClient = false;
				this.byData = null;
				this.nDelayBetweenBytes = 0;
				this.nWaitForLANConnecting = 10000;
				this.bAutomaticIPAddressDetection = true;
				this.sServerIPAddress = "127.000.000.001";
				this.bExiting = false;
				this._eventAck = new AutoResetEvent (false);
				this._eventNack = new AutoResetEvent (false);
				this._eventArray = new WaitHandle [2];
				this._eventArray [0] = this._eventAck;
				this._eventArray [1] = this._eventNack;
			}

			public event LocalNetworkChannelStateChangedEventDelegate CurrentStateChangedEvent;
			public event LocalNetworkAcceptNewConnectionEventDelegate AcceptNewConnectionEvent;
			public event LocalNetworkAcceptNewConnectionEventDelegate CloseExistConnectionEvent;
			public event LocalNetworkBusyStateChangedDelegate BusyStateChangedEvent;

			public void Send ()
			{
				if ( this.bExiting ) return;

				try
				{
					if ( this.cSocket != null )
					{
						// With no delay the whole buffer goes out in one asynchronous send. Send
						// does not wait for it to finish, so the busy flag is cleared once the
						// send has started, not once it has completed.
						if ( this.nDelayBetweenBytes == 0 )
						{
							this.cSocket.BeginSend (this.byData, 0, this.byData.Length, SocketFlags.None, new AsyncCallback (SendCallback), this.cSocket);
						}
						else
						{
							// Each byte goes out in a one-byte buffer of its own, so a send still
							// pending when the next byte is written keeps its byte.
							for ( Int32 i = this.byData.GetLowerBound (0); i <= this.byData.GetUpperBound (0); i ++ )
							{
								Byte [] byLocalBuffer = new Byte [] { this.byData [i] };
								this.cSocket.BeginSend (byLocalBuffer, 0, byLocalBuffer.Length, SocketFlags.None, new AsyncCallback (SendCallback), this.cSocket);
								// The sleep follows every byte, including the last. For example, 4
								// bytes with a delay of 5 take at least 20 ms on the SendData
								// caller's thread.
								Thread.Sleep (this.nDelayBetweenBytes);
							}
						}
					}
				}
				catch ( SocketException )
				{
					// The port is free again before the disconnect pumps messages, so a send that
					// they start does not wait for this one forever.
					this.BusyStateChangedEvent (this.usPortNumber, this.sIP, false);
					try
					{
						// This uses the socket and state this job captured from the port.
						this.Disconnect ();
					}
					catch ( ObjectDisposedException )
					{
					}
				}
				catch ( ObjectDisposedException )
				{
				}
				catch ( NullReferenceException )
				{
				}
				finally
				{
					lock ( this )
					{
						this.BusyStateChangedEvent (this.usPortNumber, this.sIP, false);
					}
				}
			}

			/// <summary>
			/// Completes each asynchronous send. No result is passed back to the job or to the
			/// caller.
			/// </summary>
			private void SendCallback (IAsyncResult _IAsyncResult)
			{
				try
				{
					Socket cSocket = (Socket) _IAsyncResult.AsyncState;
					cSocket.EndSend (_IAsyncResult);
				}
				catch ( ObjectDisposedException )
				{
				}
				catch ( NullReferenceException )
				{
				}
				catch ( SocketException )
				{
					// A link whose peer has left: the receive reports it and disconnects.
				}
			}

			public void Connect ()
			{
				Socket cSocket = null;
				try
				{
					if ( this.cSocket != null )
					{
						if ( this.cSocket.Connected )
						{
							// Any existing socket on this port is shut down and closed first, and
							// its slot freed, so only one connection per port number exists.
							this.cSocket.Shutdown (SocketShutdown.Both);
						}
						this.CloseExistConnectionEvent (this.usPortNumber, this.cSocket);
					}

					// Connecting is reported before the socket is created, so listeners see it
					// even if the connect then fails.
					this.enCurrentState = CommunicationCurrentState.Connecting;
					this.CurrentStateChanged ();
					cSocket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

					if ( this.bConnectAsClient )
					{
						String [] sArray = this.sIP.Split ('.');
						if ( sArray.Length == 4 )
						{
							IPAddress cIPAddress = IPAddress.Parse ((Byte.Parse (sArray [0])).ToString ().Trim () + "." +
								(Byte.Parse (sArray [1])).ToString ().Trim () + "." +
								(Byte.Parse (sArray [2])).ToString ().Trim () + "." +
								(Byte.Parse (sArray [3])).ToString ().Trim ());
							// The link's port number is the remote TCP port in client mode and the
							// local listening port in server mode.
							IPEndPoint cIPEndPoint = new IPEndPoint (cIPAddress, this.usPortNumber);
							cSocket.NoDelay = true;
							cSocket.ExclusiveAddressUse = false;
							cSocket.BeginConnect (cIPEndPoint, new AsyncCallback (ConnectCallback), cSocket);
						}
					}
					else
					{
						IPAddress cIPAddress = null;
						if ( this.bAutomaticIPAddressDetection )
						{
							// Automatic detection binds to the first IPv4 address in this host's
							// DNS entry rather than to all interfaces.
							IPHostEntry cLocalIPHostEntry = Dns.GetHostEntry (Dns.GetHostName ());
							for ( Int32 i = 0; i < cLocalIPHostEntry.AddressList.Length; i ++ )
							{
								if ( (cLocalIPHostEntry.AddressList [i].AddressFamily == AddressFamily.InterNetwork) && (cIPAddress == null) )
								{
									cIPAddress = cLocalIPHostEntry.AddressList [i];
								}
							}
						}
						else
						{
							String [] sArray = this.sServerIPAddress.Split ('.');
							if ( sArray.Length == 4 )
							{
								cIPAddress = IPAddress.Parse ((Byte.Parse (sArray [0])).ToString ().Trim () + "." +
									(Byte.Parse (sArray [1])).ToString ().Trim () + "." +
									(Byte.Parse (sArray [2])).ToString ().Trim () + "." +
									(Byte.Parse (sArray [3])).ToString ().Trim ());
							}
						}

						IPEndPoint cIPEndPoint = new IPEndPoint (cIPAddress, this.usPortNumber);
						cSocket.NoDelay = true;
						cSocket.ExclusiveAddressUse = false;
						cSocket.Bind (cIPEndPoint);
						// The backlog is 100, but AcceptCallback takes one connection and then
						// closes the listener, so a server port carries a single peer.
						cSocket.Listen (100);
						cSocket.BeginAccept (new AsyncCallback (AcceptCallback), cSocket);
					}

					// Waits for the connect or accept callback to signal; a timeout returns
					// WaitTimeout, which falls to the default branch.
					switch ( WaitHandle.WaitAny (this._eventArray, this.nWaitForLANConnecting, true) )
					{
						// Ack is set only after the callback has stored the socket through
						// AcceptNewConnectionEvent. Case 1 is the Nack handle, set when the
						// callback caught an error.
						case 0:
							this.enCurrentState = CommunicationCurrentState.Connected;
							this.CurrentStateChanged ();
							break;

						case 1:
							this.enCurrentState = CommunicationCurrentState.Failed;
							this.CurrentStateChanged ();
							this.bExiting = true;
							break;

						default:
							this.enCurrentState = CommunicationCurrentState.Timeout;
							this.CurrentStateChanged ();
							this.bExiting = true;
							break;
					}

					// After a failure or timeout the new socket is closed here. Any callback that
					// completes later sees bExiting and returns without signalling.
					if ( this.bExiting )
					{
						if ( cSocket.Connected )
						{
							cSocket.Shutdown (SocketShutdown.Both);
						}
						cSocket.Close ();
					}
				}
				catch ( Exception )
				{
					// cSocket is still null here if closing the existing socket or the socket
					// constructor itself threw. A malformed address or a host without an IPv4
					// address fails the connect as a socket error does.
					if ( cSocket != null )
					{
						if ( cSocket.Connected )
						{
							cSocket.Shutdown (SocketShutdown.Both);
						}
						cSocket.Close ();
					}
					this.enCurrentState = CommunicationCurrentState.Failed;
					this.CurrentStateChanged ();
				}
			}

			/// <summary>
			/// The listener is closed only after the accepted socket has been stored and Ack set.
			/// </summary>
			private void AcceptCallback (IAsyncResult _IAsyncResult)
			{
				if ( this.bExiting ) return;

				try
				{
					Socket cListener = (Socket) _IAsyncResult.AsyncState;
					Socket cSocket = cListener.EndAccept (_IAsyncResult);
					lock ( cSocket )
					{
						this.AcceptNewConnectionEvent (this.usPortNumber, cSocket);
					}
					this._eventAck.Set ();
					cListener.Close ();
				}
				catch ( SocketException )
				{
					this._eventNack.Set ();
				}
				catch ( ObjectDisposedException )
				{
					this._eventNack.Set ();
				}
				catch ( NullReferenceException )
				{
					this._eventNack.Set ();
				}
			}

			private void ConnectCallback (IAsyncResult _IAsyncResult)
			{
				if ( this.bExiting ) return;

				try
				{
					Socket cSocket = (Socket) _IAsyncResult.AsyncState;
					cSocket.EndConnect (_IAsyncResult);
					lock ( cSocket )
					{
						this.AcceptNewConnectionEvent (this.usPortNumber, cSocket);
					}
					this._eventAck.Set ();
				}
				catch ( SocketException )
				{
					this._eventNack.Set ();
				}
				catch ( ObjectDisposedException )
				{
					this._eventNack.Set ();
				}
				catch ( NullReferenceException )
				{
					this._eventNack.Set ();
				}
			}

			public void Disconnect ()
			{
				if ( this.bExiting ) return;

				try
				{
					// If no socket is stored for the port, nothing happens and no state is
					// reported.
					if ( this.cSocket != null )
					{
						// Disconnecting is published before the shutdown. ReadCallback, which then
						// sees its receive end, checks this state and leaves the link to this
						// call.
						this.enCurrentState = CommunicationCurrentState.Disconnecting;
						this.CurrentStateChanged ();
						this.cSocket.Shutdown (SocketShutdown.Both);
						// DisconnectCallback closes the socket and frees the slot before it sets
						// Ack.
						this.cSocket.BeginDisconnect (true, new AsyncCallback (DisconnectCallback), this.cSocket);

						switch ( WaitHandle.WaitAny (this._eventArray, this.nWaitForLANConnecting, true) )
						{
							case 0:
								this.enCurrentState = CommunicationCurrentState.Disconnected;
								this.CurrentStateChanged ();
								break;

							case 1:
								this.enCurrentState = CommunicationCurrentState.Failed;
								this.CurrentStateChanged ();
								this.bExiting = true;
								break;

							default:
								this.enCurrentState = CommunicationCurrentState.Timeout;
								this.CurrentStateChanged ();
								this.bExiting = true;
								break;
						}

						// After a failure or timeout the socket is closed and the slot freed here
						// instead, so the port is released in every case.
						if ( this.bExiting )
						{
							lock ( this.cSocket )
							{
								this.CloseExistConnectionEvent (this.usPortNumber, this.cSocket);
							}
						}
					}
				}
				catch ( SocketException )
				{
					// A shutdown that throws on a broken socket ends up here. The socket is still
					// closed and its slot freed.
					lock ( this.cSocket )
					{
						this.CloseExistConnectionEvent (this.usPortNumber, this.cSocket);
					}
				}
				catch ( ObjectDisposedException )
				{
				}
				catch ( NullReferenceException )
				{
				}
			}

			private void DisconnectCallback (IAsyncResult _IAsyncResult)
			{
				try
				{
					Socket cSocket = (Socket) _IAsyncResult.AsyncState;
					cSocket.EndDisconnect (_IAsyncResult);
					lock ( cSocket )
					{
						this.CloseExistConnectionEvent (this.usPortNumber, cSocket);
					}
					this._eventAck.Set ();
				}
				catch ( SocketException )
				{
					this._eventNack.Set ();
				}
				catch ( ObjectDisposedException )
				{
					this._eventNack.Set ();
				}
				catch ( NullReferenceException )
				{
					this._eventNack.Set ();
				}
			}

			/// <summary>
			/// Raises the job's local state. The outer handler then copies it into the port's array
			/// slot.
			/// </summary>
			private void CurrentStateChanged ()
			{
				lock ( this )
				{
					this.CurrentStateChangedEvent (this.usPortNumber, this.sIP, this.enCurrentState);
				}
			}

			private enum LocalNetworkResponse : byte
			{
				Unspecified,
				Wait,
				Ack,
				Nack,
				Timeout,
				Canceled
			}

			private Socket cSocket;
			private CommunicationCurrentState enCurrentState;

			public UInt16 usPortNumber;
			public String sIP;
			public Boolean bConnectAsClient;
			public Byte [] byData;
			public Int32 nDelayBetweenBytes;
			public Int32 nWaitForLANConnecting;
			public Boolean bAutomaticIPAddressDetection;
			public String sServerIPAddress;

			/// <summary>
			/// Set after a failed or timed-out wait. Later callbacks then return without signalling
			/// or storing a socket, and later calls on this job return at once.
			/// </summary>
			private Boolean bExiting;
			private EventWaitHandle _eventAck;
			private EventWaitHandle _eventNack;
			private WaitHandle [] _eventArray;
		}

		/// <summary>
		/// Event shape used to hand a socket to the outer class, which stores it after a connect or
		/// accept, or closes it otherwise.
		/// </summary>
		private delegate void LocalNetworkAcceptNewConnectionEventDelegate (UInt16 usPortNumber, Socket cSocket);

		/// <summary>
		/// Per-link receive state. The single 1024-byte buffer is reused by every receive on the
		/// link, so 3000 bytes from the peer arrive across at least three DataReceivedEvent calls.
		/// </summary>
		private class StateObject
		{
			public const Int32 BufferSize = 1024;
			public Byte [] byBuffer = new Byte [BufferSize];
			public Socket WorkSocket;
			public UInt16 usPortNumber;
			public String sIP;
		}

		#endregion

		/// <summary>
		/// Every per-port array below uses the port number as its index.
		/// </summary>
		private Socket [] cSocket;
		private Int32 [] nDelay;
		private CommunicationCurrentState [] enCurrentState;
		private Int32 [] nConnectionTimeout;
		private Boolean [] bBusyState;
		/// <summary>
		/// Holds the thread running Disconnect for each port, or null. It is claimed under a lock
		/// on the array itself.
		/// </summary>
		private Thread [] cDisconnectingThread;
		private Boolean bAutomaticIPAddressDetection;
		private String sServerIPAddress;
	}

	#endregion
}

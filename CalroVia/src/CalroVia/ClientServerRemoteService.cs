/*
 * Carries requests and replies between a host and remote clients through .NET Remoting. Clients
 * call CClientServerRemoteService, whose methods only raise the matching host events. The host
 * answers through RaiseHostToClient, which sends a CommunicationsInfo to the callback registered
 * for a delegate type and drops any client whose call fails. CommunicationsInfo and
 * CDeviceServiceData are serializable and travel by value, while the service and CallbackSink
 * travel by reference with no lease timeout. CallbackSink turns incoming callbacks into events.
 */
using System;
using System.Security.Permissions;
using System.Collections.Generic;

namespace CalroVia
{
	public class CRemotingClientServerCommon
	{
		public CRemotingClientServerCommon()
		{
		}

	}

	/// <summary>
	/// The data of a device reply that the data center service hands to its clients.
	/// </summary>
	[Serializable]
	public class CDeviceServiceData
	{
		/// <summary>
		/// Plain public fields, all copied when the object is serialized to a client; enCommand
		/// uses the CalviTroCommand numbers.
		/// </summary>
		public string sDeviceName;
		public SoltaBex.DeviceType enDeviceType;
		public CCalviTroPacket.CalviTroCommand enCommand;
		public string sResponse;

		public CDeviceServiceData()
		{
		}

	}

	public class CClientServerRemoteService : MarshalByRefObject
	{
		private CommunicationsInfoDelegate _ClientToHost = null;
		/// <summary>
		/// One ClientWrap per registered callback together with its delegate type. Registering
		/// replaces any earlier non-null callback of the same type, so only the latest client
		/// registered for a type receives its messages.
		/// </summary>
		private List<ClientWrap> _list = new List<ClientWrap>();

		public delegate void GetSynchronizationStatusEventDelegate(string sSynchronizationName);
		public delegate void RunSynchronizationItemEventDelegate(string sSynchronizationName, byte[] byData);
		public delegate void GetServiceStatusEventDelegate();

		/// <summary>
		/// Raised on the host for the requests of remote clients.
		/// </summary>
		public event GetSynchronizationStatusEventDelegate GetSynchronizationStatusEvent;
		public event RunSynchronizationItemEventDelegate RunSynchronizationItemEvent;
		public event GetServiceStatusEventDelegate GetServiceStatusEvent;

		public CClientServerRemoteService()
		{
		}

		~CClientServerRemoteService()
		{
		}

		/// <summary>
		/// A null lease lets the remoted object live as long as its process, so a proxy held by a
		/// client does not expire.
		/// </summary>
		public override Object InitializeLifetimeService()
		{
			return (null);
		}

		/// <summary>
		/// Called by remote clients; the host's handlers of these events do the work, and a
		/// request that no handler takes is dropped.
		/// </summary>
		public void RunSynchronizationItem(string sSynchronizationName, byte[] byData)
		{
			// The handler runs inside the client's remote call, so the client waits until it
			// returns.
			if (RunSynchronizationItemEvent != null)
				RunSynchronizationItemEvent(sSynchronizationName, byData);
		}

		public void GetSynchronizationStatus(string sSynchronizationName)
		{
			if (GetSynchronizationStatusEvent != null)
				GetSynchronizationStatusEvent(sSynchronizationName);
		}

		public void GetServiceStatus()
		{
			if (GetServiceStatusEvent != null)
				GetServiceStatusEvent();
		}

		/// <summary>
		/// The loop walks backwards so RemoveAt on a failing client does not skip the next entry.
		/// Raising and registering take turns, so a client's registration never changes the list
		/// under the walk.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void RaiseHostToClient(Object[] Message, EHostToClientDelegateType DelegateType)
		{
			for (int i = _list.Count - 1; i >= 0; i--) 
			{
				if (_list[i].DelegateType == DelegateType)
					if (_list[i].HostToClient != null) 
					{
						try 
						{
							// A multicast callback is called one target at a time. The first
							// target that throws ends the loop for that entry, and the catch then
							// removes the whole ClientWrap.
							Delegate[] invokeList = _list[i].HostToClient.GetInvocationList();
							foreach (CommunicationsInfoDelegate cb in invokeList) 
							{
								switch(_list[i].DelegateType)
								{
									// Message[0] and Message[1] must box an ETaskType and an
									// ETaskState, and a third element must be a
									// CDeviceServiceData. A cast that fails throws inside the try,
									// so a wrongly typed message removes the client just as a
									// failed call would.
									case EHostToClientDelegateType.CommandResponse:
										if(Message.Length == 2)
										{
											cb((new CommunicationsInfo((ETaskType)Message[0], (ETaskState)Message[1], DelegateType)));
										}
										else if(Message.Length == 3)
										{
											cb((new CommunicationsInfo((ETaskType)Message[0], (ETaskState)Message[1], (CDeviceServiceData)Message[2], DelegateType)));
										}
										else
										{
											cb((new CommunicationsInfo(ETaskType.Unknown, ETaskState.Failed, DelegateType)));
										}
										break;
									case EHostToClientDelegateType.DeviceServiceMonitoring:
										// Any object is accepted, and its ToString becomes the
										// Message text; an empty array or a null first element
										// throws and removes the client.
										cb((new CommunicationsInfo(Message[0].ToString(), DelegateType)));
										break;
									// Message[0] must box an int; a boxed long or a string fails
									// to unbox, and the client is dropped.
									case EHostToClientDelegateType.RefreshDataCenterServiceStatus:
										// The service state travels as its number.
										cb((new CommunicationsInfo((int)Message[0], DelegateType)));
										break;
									default:
										// A delegate type with no case throws here, and the catch
										// turns that into removing the client as well.
										throw new NotSupportedException();
								}
							}
						} 
						catch 
						{
							// A client whose call throws, for example one that can no longer be
							// reached, is removed on the first message sent after that.
							_list.RemoveAt(i);
						}
					}
			}
		}

		public CommunicationsInfoDelegate ClientToHost
		{
			get { return _ClientToHost; }
			set { _ClientToHost = value; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void RegisterHostToClient(CommunicationsInfoDelegate htc, EHostToClientDelegateType delegatetype)
		{
			// remove any previous delegate with same type from list
			for (int i = _list.Count - 1; i >= 0; i--) 
			{
				// Only entries with a non-null callback are removed. Registering a null htc
				// therefore adds an entry that later registrations of the same type leave in
				// place, and raising skips it.
				if (_list[i].DelegateType == delegatetype)
					if (_list[i].HostToClient != null)
						_list.RemoveAt(i);
			}

			// add current delegate to list
			_list.Add(new ClientWrap(htc, delegatetype));
		}

		/// <summary>
		/// Pairs a callback with the delegate type it was registered for; neither can change after
		/// construction.
		/// </summary>
		private class ClientWrap
		{
			private CommunicationsInfoDelegate _HostToClient = null;
			private EHostToClientDelegateType _DelegateType;

			public ClientWrap(CommunicationsInfoDelegate HostToClient, EHostToClientDelegateType DelegateType)
			{
				_HostToClient = HostToClient;
				_DelegateType = DelegateType;
			}

			public CommunicationsInfoDelegate HostToClient
			{
				get { return _HostToClient; }
			}

			public EHostToClientDelegateType DelegateType
			{
				get { return _DelegateType; }
			}
		}
	}

	/// <summary>
	/// Serialized and copied to each client. Each constructor sets only its own fields, so the
	/// others keep their defaults: Message is "", Value 0, TaskType Unknown, TaskState Timeout and
	/// DeviceServiceData null.
	/// </summary>
	[Serializable]
	public class CommunicationsInfo
	{
		private EHostToClientDelegateType _DelegateType;
		public EHostToClientDelegateType DelegateType 
		{
			get { return _DelegateType; }
		}

		public CommunicationsInfo(EHostToClientDelegateType DelegateType)
		{
			_DelegateType = DelegateType;
		}

		private int nValue;
		public CommunicationsInfo(int value, EHostToClientDelegateType DelegateType)
		{
			nValue = value;
			_DelegateType = DelegateType;
		}

		private String sMessage = "";
		public CommunicationsInfo(String message, EHostToClientDelegateType DelegateType)
		{
			sMessage = message;
			_DelegateType = DelegateType;
		}

		public CommunicationsInfo(ETaskType tasktype, ETaskState taskstate, EHostToClientDelegateType DelegateType)
		{
			enTaskType = tasktype;
			enTaskState = taskstate;
			cDeviceServiceData = null;
			_DelegateType = DelegateType;
		}

		public CommunicationsInfo(ETaskType tasktype, ETaskState taskstate, CDeviceServiceData deviceServiceData, EHostToClientDelegateType DelegateType)
		{
			enTaskType = tasktype;
			enTaskState = taskstate;
			cDeviceServiceData = deviceServiceData;
			_DelegateType = DelegateType;
		}

		/// <summary>
		/// No DelegateType is set here, so it stays 0, which is CommandResponse.
		/// </summary>
		public CommunicationsInfo(string message)
		{
			this.sMessage = message;
		}

		public int Value
		{
			get {return nValue;}
			set {nValue = value;}
		}

		public ETaskType TaskType
		{
			get {return enTaskType;}
			set {enTaskType = value;}
		}

		public ETaskState TaskState
		{
			get {return enTaskState;}
			set {enTaskState = value;}
		}

		public CDeviceServiceData DeviceServiceData
		{
			get {return cDeviceServiceData;}
			set {cDeviceServiceData = value;}
		}

		public string Message
		{
			get {return sMessage;}
			set {sMessage = value;}
		}

		private ETaskType enTaskType;

		private ETaskState enTaskState = ETaskState.Timeout;

		private CDeviceServiceData cDeviceServiceData;
	}

	/// <summary>
	/// Receives host callbacks by reference. DeviceServiceMonitoring and CommandResponse match
	/// CommunicationsInfoDelegate, and each re-raises the info as its event, dropping it when
	/// nothing subscribes. The null lease keeps the sink from expiring while the host holds it.
	/// </summary>
	public class CallbackSink : MarshalByRefObject
	{

		public CallbackSink()
		{
		}

		~CallbackSink()
		{
		}

		public override Object InitializeLifetimeService()
		{
			return(null);
		}

		public void DeviceServiceMonitoring(CommunicationsInfo info)
		{
			if (DeviceServiceMonitoringEvent != null)
				DeviceServiceMonitoringEvent(info);
		}
		public event CommunicationsInfoDelegate DeviceServiceMonitoringEvent;

		// ----------------------------------------------------------------------------

		public void CommandResponse(CommunicationsInfo info)
		{
			if (CommandResponseEvent != null)
				CommandResponseEvent(info);
		}
		public event CommunicationsInfoDelegate CommandResponseEvent;
	}
}

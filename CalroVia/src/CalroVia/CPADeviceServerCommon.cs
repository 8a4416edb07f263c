using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.ServiceProcess;
using System.Net;
using System.Net.Sockets;
using SoltaBex;

namespace CalroVia {
/// <summary>
/// This class holds the properties for each device connected to the service.
/// </summary>
public class CDeviceConnectionProperties {
  public string sDeviceName;
  public string sTag;
  public SoltaBex.ConnectionType enConnectionType;
  public ushort usPortNumber;
  public string sIP;
  public bool bConnectAsClient;
  public string sPhoneNumber;
  public SoltaBex.ModemDialMode enDialMode;
  public SoltaBex.ModemVolume enSpeakerVolume;
  public DetectionType enDetectionType;
  public int nRedetectAttempts;
  public int nTimeBetweenAttempts;
  public SoltaBex.DeviceType enDeviceType;
  public SoltaBex.CommunicationProtocol enCommunicationProtocol;

  public CDeviceConnectionProperties() {
    sDeviceName = "";
    sTag = "";
    enConnectionType = ConnectionType.None;
    usPortNumber = 0;
    sIP = "";
    bConnectAsClient = false;
    sPhoneNumber = "";
    enDialMode = ModemDialMode.Tone;
    enSpeakerVolume = ModemVolume.Low;
    enDetectionType = DetectionType.Automatic;
    // Redetection defaults to 10 attempts with 100 between them.
    nRedetectAttempts = 10;
    nTimeBetweenAttempts = 100;
    enDeviceType = DeviceType.Unspecified;
    enCommunicationProtocol = CommunicationProtocol.CustomizedLAP_D;
  }
}

/// <summary>
/// This class holds the properties for STATIC IDs read. If a device does not assert DA/DR Pin(s),
/// or does not mimic interface via software, a transaction will fail to start, and will get stuck
/// This is the method of breaking the deal without affecting normal flow of tranasctions.
/// When a transaction request for an ID, check here first, to see if a STATIC has been assigned. If so,
/// return the static ID, don't bother with the connected device. If no static, proceed.
/// This is per device basis.
/// </summary>
public class CStaticIDProperties {
  public volatile ushort usID;
  public volatile string sTag;
  
  public CStaticIDProperties() {
    usID = 0;
    sTag = "";
  }
}

/// <summary>
/// This class holds various server properties.
/// </summary>
public class CServiceOptions {
  public volatile bool bLogErrors;
  public volatile bool bLogWarnings;
  public volatile bool bLogInformations;
  public volatile ushort usServiceStatusMonitoringPort;
  public volatile bool bAutomaticIPAddressDetection;
  public volatile string sServerIP;
  
  public CServiceOptions() {
    bLogErrors = true;
    bLogWarnings = false;
    bLogInformations = false;
    // The monitoring port defaults to 22345, and the server address defaults to the loopback
    // address written with zero padding.
    usServiceStatusMonitoringPort = 22345;
    bAutomaticIPAddressDetection = true;
    sServerIP = "127.000.000.001";
  }
}

/// <summary>
/// This class holds the properties for Network Connection.
/// If Service is acting as client, it holds the property for
/// the PA Device that is acting as server.
/// If Service is acting as server, it holds the property for
/// the VirtualDevice that is acting as client.
/// </summary>
public class CNetworkConnectionProperties {
  public volatile ushort usServerPortForClient;
  public volatile bool bAutomaticIPAddressDetectionForClient;
  public volatile string sServerIPForClient;
  public volatile ushort usServerPortForVirtualDevice;
  public volatile bool bAutomaticIPAddressDetectionForVirtualDevice;
  public volatile string sServerIPForVirtualDevice;
  
  public CNetworkConnectionProperties() {
    usServerPortForClient = 10000;
    bAutomaticIPAddressDetectionForClient = true;
    sServerIPForClient = "127.000.000.001";
    usServerPortForVirtualDevice = 20000;
    bAutomaticIPAddressDetectionForVirtualDevice = true;
    sServerIPForVirtualDevice = "127.000.000.001";
  }
}

/// <summary>
/// This class holds the properties for Agent Service.
/// </summary>
public class CAgentServiceProperties {
  public volatile string sLogFileName;
  public volatile string sNetSendRecipients;
  public volatile int nMessageLevel;
  public volatile int nTimeInterval;
  
  public CAgentServiceProperties() {
    sLogFileName = "";
    sNetSendRecipients = "";
    nMessageLevel = 1;
    nTimeInterval = 15;
  }
};

/// <summary>
/// This class holds the properties for Cameras.
/// </summary>
public class CCamerasProperties {
  public string sCameraName;
  public bool bUseIPAddress;
  public string sServerName;
  public string sIP;
  public ushort usPortNumber;
  public string sDomain;
  public string sUserName;
  public string sPassword;
  public string sChannel;
  public string sResolution;
  public string sQuality;
  public string sURL;
  public bool bUseProxy;
  public bool bBypassOnLocal;
  public string sProxyAddress;
  public string sBypassList;
  
  public CCamerasProperties() {
    sCameraName = "";
    bUseIPAddress = true;
    sServerName = "";
    sIP = "";
    usPortNumber = 80;
    sDomain = "";
    sUserName = "";
    sPassword = "";
    sChannel = "";
    sResolution = "";
    sQuality = "";
    sURL = "http://";
    bUseProxy = false;
    bBypassOnLocal = false;
    sProxyAddress = "http://";
    sBypassList = "";
  }
}

/// <summary>
/// This class holds the properties for Face Recognition Device.
/// </summary>
public class CFaceRecognitionConnectionProperties {
  public bool bEnable;
  public string sDeviceName;
  public string sTag;
  public string sIP;
  public string sPassword;
  
  public CFaceRecognitionConnectionProperties() {
    bEnable = true;
    sDeviceName = "";
    sTag = "";
    sIP = "";
    sPassword = "";
  }
}

/// <summary>
/// This class holds the support for IP based camera.
/// </summary>
public class CIPBasedCameraSupport {
  private DIPBasedCameraException dlgIPBasedCameraException;
  private DIPBasedCameraDataReceived dlgIPBasedCameraDataReceived;
  private CCamerasProperties cCamerasProperties;
  private HttpWebRequest httpWebRequest;
  private bool bExiting;
  
  public event DIPBasedCameraException IPBasedCameraExceptionEvent {
    // Synchronized accessors lock on this instance, so adding and removing handlers from several
    // threads does not lose a handler.
    [System.Runtime.CompilerServices.MethodImpl(
     System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { dlgIPBasedCameraException += value; }
    [System.Runtime.CompilerServices.MethodImpl(
     System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { dlgIPBasedCameraException -= value; }
  }
  
  public event DIPBasedCameraDataReceived IPBasedCameraDataReceivedEvent {
    [System.Runtime.CompilerServices.MethodImpl(
     System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { dlgIPBasedCameraDataReceived += value; }
    [System.Runtime.CompilerServices.MethodImpl(
     System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { dlgIPBasedCameraDataReceived -= value; }
  }
  
  /// <summary>
  /// This class stores the State of the request.
  /// </summary>
  private class RequestState {
    public const int BufferSize = 1024;
    public MemoryStream streamData;
    public HttpWebRequest request;
    public HttpWebResponse response;
    public Stream streamResponse;
    /// <summary>
    /// Responses are read in chunks of BufferSize bytes into this buffer, which is reused for every
    /// read of one request.
    /// </summary>
    public byte[] byBuffer = new byte[BufferSize];
    
    public RequestState() {
    }
  }
  
  public CCamerasProperties CamerasProperties {
    set { cCamerasProperties = value; }
  }
  
  public CIPBasedCameraSupport() {
    cCamerasProperties = new CCamerasProperties();
    Initialize();
  }
  
  public CIPBasedCameraSupport(CCamerasProperties CamerasProperties) {
    cCamerasProperties = CamerasProperties;
    Initialize();
  }
  
  private void Initialize() {
    // Private no-op handlers are attached first, so the Invoke calls below always have at least
    // one target, even with no subscribers.
    dlgIPBasedCameraException += new DIPBasedCameraException(CIPBasedCameraSupport_IPBasedCameraExceptionEvent);
    dlgIPBasedCameraDataReceived += new DIPBasedCameraDataReceived(CIPBasedCameraSupport_IPBasedCameraDataReceivedEvent);
    httpWebRequest = null;
    bExiting = false;
  }
  
  private void CIPBasedCameraSupport_IPBasedCameraDataReceivedEvent(string sCameraName, MemoryStream streamData) {}
  
  private void CIPBasedCameraSupport_IPBasedCameraExceptionEvent(string sCameraName, EIPBasedCameraExceptionType enException, string sMessage) {}
  
  public bool GetURL(ref string url) {
    bool bOK = true;
    try {
      url = cCamerasProperties.sURL;
      // The template is lowercased once before the first step, so placeholders match in any case
      // ("<IP>" and "<ip>" both work); the values inserted keep their case.
      url = url.ToLower().Replace("<servername>", cCamerasProperties.sServerName);
      url = url.Replace("<ip>", cCamerasProperties.sIP);
      // The port is a number, so it is formatted as plain digits; Trim only guards against stray
      // spaces in the formatted text.
      url = url.Replace("<port>", cCamerasProperties.usPortNumber.ToString().Trim());
      url = url.Replace("<domain>", cCamerasProperties.sDomain);
      url = url.Replace("<username>", cCamerasProperties.sUserName);
      url = url.Replace("<password>", cCamerasProperties.sPassword);
      url = url.Replace("<channel>", cCamerasProperties.sChannel);
      url = url.Replace("<resolution>", cCamerasProperties.sResolution);
      url = url.Replace("<quality>", cCamerasProperties.sQuality);
    } catch {
      bOK = false;
    }
    return bOK;
  }
  
  public void AbortSnapshot() {
    // INITIALIZE
    bExiting = true;
    
    // ABORT
    if (httpWebRequest != null) {
      httpWebRequest.Abort();
    }
  }
  
  public void Snapshot() {
    try {
      // get URL
      string url = "";
      if (GetURL(ref url)) {
        // CREATE A REQUEST
        httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
        
        // USERNAME & PASSWORD & DOMAIN
        NetworkCredential NC = null;
        // An empty domain uses the two-argument credential, so no empty domain is sent.
        if (cCamerasProperties.sDomain.Length == 0) {
          NC = new NetworkCredential(cCamerasProperties.sUserName, cCamerasProperties.sPassword);
        } else {
          NC = new NetworkCredential(cCamerasProperties.sUserName, cCamerasProperties.sPassword, cCamerasProperties.sDomain);
        }
        
        httpWebRequest.Credentials = NC;
        
        // PROXY
        if (cCamerasProperties.bUseProxy) {
          WebProxy proxy = null;
          if (cCamerasProperties.sBypassList.Length == 0) {
            proxy = new WebProxy(new Uri(cCamerasProperties.sProxyAddress), cCamerasProperties.bBypassOnLocal);
          } else {
            // The bypass list holds entries separated by ';'. For example, "a;b" becomes two
            // entries.
            string[] list = cCamerasProperties.sBypassList.Split(';');
            proxy = new WebProxy(new Uri(cCamerasProperties.sProxyAddress), cCamerasProperties.bBypassOnLocal, list);
          }
          
          httpWebRequest.Proxy = proxy;
        }
        
        // START THE ASYNCHRONOUS REQUEST
        RequestState rs = new RequestState();
        rs.request = httpWebRequest;
        // The request completes on a thread-pool thread. Results and errors come back only through
        // the two events, never as a return value or exception from this method.
        httpWebRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), rs);
      } else {
        dlgIPBasedCameraException.Invoke(cCamerasProperties.sCameraName, EIPBasedCameraExceptionType.InvalidURI, "");
      }
    } catch (WebException WebException) {
      dlgIPBasedCameraException.Invoke(cCamerasProperties.sCameraName, EIPBasedCameraExceptionType.SnapshotWebException, WebException.Message);
    } catch (Exception Exception) {
      dlgIPBasedCameraException.Invoke(cCamerasProperties.sCameraName, EIPBasedCameraExceptionType.SnapshotException, Exception.Message);
    }
  }
  
  private void ResponseCallback(IAsyncResult asynchronousResult) {
    // Checked first, so once AbortSnapshot has run no data or exception event is raised, including
    // the WebException that Abort causes in EndGetResponse.
    if (bExiting) {
      return;
    }
    
    try {
      // State of request is asynchronous.
      RequestState rs = (RequestState) asynchronousResult.AsyncState;
      HttpWebRequest request = rs.request;
      
      rs.response = (HttpWebResponse) request.EndGetResponse(asynchronousResult);
      
      // Store the response object inside of state object
      Stream responseStream = rs.response.GetResponseStream();
      
      // Store the response stream
      rs.streamResponse = responseStream;
      
      // Create the local stream to cache the data in
      rs.streamData = new MemoryStream();
      
      // Begin asynchronous reading of the response
      responseStream.BeginRead(rs.byBuffer, 0, RequestState.BufferSize, new AsyncCallback(ReadCallBack), rs);
    } catch (WebException WebException) {
      dlgIPBasedCameraException.Invoke(cCamerasProperties.sCameraName, EIPBasedCameraExceptionType.ResponseCallbackFailed, WebException.Message);
    }
  }
  
  private void ReadCallBack(IAsyncResult asyncResult) {
    // Same exit check as in ResponseCallback, so a read that completes after an abort is dropped
    // silently, with its response closed.
    if (bExiting) {
      ((RequestState) asyncResult.AsyncState).response.Close();
      return;
    }
    
    try {
      RequestState rs = (RequestState) asyncResult.AsyncState;
      Stream responseStream = rs.streamResponse;
      int read = responseStream.EndRead(asyncResult);
      
      // Read the requested data.
      if (read > 0) {
        // Dump the data on the stream object
        rs.streamData.Write(rs.byBuffer, 0, read);
        
        // If read is not zero, the response buffer was not empty. This means there are more bytes to be read.
        responseStream.BeginRead(rs.byBuffer, 0, RequestState.BufferSize, new AsyncCallback(ReadCallBack), rs);
      } else {
        // Callback with the data
        dlgIPBasedCameraDataReceived.Invoke(cCamerasProperties.sCameraName, rs.streamData);
        
        // Clean up
        responseStream.Close();
        // Both streams are closed only after the subscribers have returned, so they run
        // synchronously on the I/O thread.
        rs.response.Close();
      }
    } catch (Exception e) {
      // A reset connection fails EndRead with an IOException; that, or a subscriber's exception,
      // is reported here instead of ending the process on the thread-pool thread.
      ((RequestState) asyncResult.AsyncState).response.Close();
      dlgIPBasedCameraException.Invoke(cCamerasProperties.sCameraName, EIPBasedCameraExceptionType.ReadCallBackFailed, e.Message);
    }
  }
}

/// <summary>
/// This class holds global variables.
/// </summary>
class CGlobal {
  public CGlobal() {
  }
}

/// <summary>
/// This class holds the synchronization events,
/// to coordinate work between the main thread and service threads.
/// </summary>
public class CSyncEvents {
  //Make the events...
  private volatile EventWaitHandle _servicePausedEvent;
  private volatile EventWaitHandle _serviceResumedEvent;
  private volatile EventWaitHandle _exitThreadEvent;
  private volatile EventWaitHandle _currentStateChangedEvent;
  private volatile WaitHandle[] _eventArray;
  
  public CSyncEvents() {
    // AutoResetEvent releases one waiter per Set and then resets, so each signal is consumed by a
    // single thread.
    _servicePausedEvent = new AutoResetEvent(false);
    _serviceResumedEvent = new AutoResetEvent(false);
    _exitThreadEvent = new AutoResetEvent(false);
    _currentStateChangedEvent = new AutoResetEvent(false);
    // The order matters for WaitHandle.WaitAny. When several events are signaled it returns the
    // lowest index, so exit (0) wins over pause (1), which wins over resume (2).
    _eventArray = new WaitHandle[3];
    _eventArray[0] = _exitThreadEvent;
    _eventArray[1] = _servicePausedEvent;
    _eventArray[2] = _serviceResumedEvent;
  }
  
  public EventWaitHandle ExitThreadEvent {
    get 
    {
      return _exitThreadEvent;
    }
  }
  public EventWaitHandle CurrentStateChangedEvent {
    get
    {
      return _currentStateChangedEvent;
    }
  }
  public EventWaitHandle ServicePausedEvent {
    get 
    {
      return _servicePausedEvent;
    }
  }
  public EventWaitHandle ServiceResumedEvent {
    get
    {
      return _serviceResumedEvent;
    }
  }
  public WaitHandle[] EventArray {
    get 
    {
      return _eventArray;
    }
  }
}

/// <summary>
/// Class to hold the state of the current Socket asynchronous operation
/// </summary>
public class StateObject {
  public const int BufferSize = 1024;
  public volatile Socket WorkSocket;
  /// <summary>
  /// Each socket operation uses its own 1024-byte receive buffer.
  /// </summary>
  public volatile byte[] byBuffer = new byte[BufferSize];
}

/// <summary>
/// ArrayList is not a thread safe class. This class acts as a 
/// container class for ArrayList to make it thread safe.
/// Use only the public member functions.
/// </summary>
public sealed class CARRAYLIST {
  private volatile ArrayList DataAL;
  
  // The Sync object sits on the same memory as the DataAL.
  // Do NOT attempt to perform any operations directly on SyncAL.
  // Use this object ONLY for getting lock on the object DataAL.
  private volatile ArrayList SyncAL;
  
  public CARRAYLIST() {
    DataAL = new ArrayList();
    SyncAL = ArrayList.Synchronized(DataAL);
  }
  
  /// <summary>
  /// For TypeCode.Byte the list is filled with capacity zero bytes, so Count equals capacity. For
  /// any other type code the list is created empty with that capacity.
  /// </summary>
  public CARRAYLIST(System.TypeCode type, int capacity) {
    DataAL = new ArrayList(capacity);
    SyncAL = ArrayList.Synchronized(DataAL);
    byte[] b;
    switch (type) {
      case System.TypeCode.Byte:
        b = new byte[capacity];
        this.AddRange(b);
        break;
    }
  }
  
  public CARRAYLIST(object[] value) {
    DataAL = new ArrayList();
    SyncAL = ArrayList.Synchronized(DataAL);
    // Every member takes this lock and then SyncRoot, always in that order, so the two locks
    // cannot deadlock against each other inside this class.
    lock(this) {
      lock(SyncAL.SyncRoot) {
        if (value != null) {
          SyncAL.AddRange(value);
        }
      }
    }
  }
  
  public CARRAYLIST(byte[] value) {
    DataAL = new ArrayList();
    SyncAL = ArrayList.Synchronized(DataAL);
    lock(this) {
      lock(SyncAL.SyncRoot) {
        if (value != null) {
          SyncAL.AddRange(value);
        }
      }
    }
  }
  
  public int Capacity {
    get {
      int n = 0;
      lock(this) {
        lock(SyncAL.SyncRoot) {
          n = SyncAL.Capacity;
        }
      }
      return n;
    }
    set {
      lock(this) {
        lock(SyncAL.SyncRoot) {
          SyncAL.Capacity = value;
        }
      }
    }
  }
  
  public void AddRange(byte[] value) {
    lock(this) {
      lock(SyncAL.SyncRoot) {
        SyncAL.AddRange(value);
      }
    }
  }
  
  public int Add(object value) {
    int i = 0;
    lock(this) {
      lock(SyncAL.SyncRoot) {
        i = SyncAL.Add(value);
      }
    }
    return i;
  }
  
  public void Insert(int index, object value) {
    lock(this) {
      lock(SyncAL.SyncRoot) {
        SyncAL.Insert(index, value);
      }
    }
  }
  
  public void Remove(object value) {
    lock(this) {
      lock(SyncAL.SyncRoot) {
        SyncAL.Remove(value);
      }
    }
  }
  
  public int Count {
    get {
      int i = 0;
      lock(this) {
        lock(SyncAL.SyncRoot) {
          i = SyncAL.Count;
        }
      }
      return i;
    }
  }
  
  public void Clear() {
    lock(this) {
      lock(SyncAL.SyncRoot) {
        SyncAL.Clear();
      }
    }
  }
  
  public object[] ReadAll() {
    object[] values = null;
    lock(this) {
      lock(SyncAL.SyncRoot) {
        values = SyncAL.ToArray();
      }
    }
    return values;
  }
  
  public byte[] ReadAllToByte() {
    byte[] values = null;
    lock(this) {
      lock(SyncAL.SyncRoot) {
        values = new byte[SyncAL.Count];
        // Every element must be a boxed byte. Any other type makes CopyTo throw.
        SyncAL.ToArray().CopyTo(values, 0);
      }
    }
    return values;
  }
  
  public bool Contains(object value) {
    bool b = false;
    lock(this) {
      lock(SyncAL.SyncRoot) {
        b = SyncAL.Contains(value);
      }
    }
    return b;
  }
  
  // Will find the object only if the collection is sorted.
  public object Seek(object value) {
    object o = null;
    int i;
    lock(this) {
      lock(SyncAL.SyncRoot) {
        // BinarySearch gives a meaningful result only when the list is sorted by the elements'
        // default comparer. On an unsorted list it can miss an item that is present.
        i = SyncAL.BinarySearch(value);
        if (i >= 0) {
          o = SyncAL[i];
        }
      }
    }
    return o;
  }
  
  public object Get(object value) {
    object o = null;
    int i;
    lock(this) {
      lock(SyncAL.SyncRoot) {
         // Like Seek, this needs a sorted list. When a match is found, Remove deletes the first
         // element equal to the value.
         i = SyncAL.BinarySearch(value);
         if(i >= 0)
         {
            o = SyncAL[i];
            SyncAL.Remove(value);
         }
      }
    }
    return o;
  }
  
        /// <summary>
        /// Class CARRAYLIST
        /// </summary>
        /// <param name="index">INDEX</param>
        /// <returns>object</returns>
        public object this[int index] {
            get {
                object o = null;
                lock(this) {
                    lock(SyncAL.SyncRoot) {
                        // An index out of range returns null instead of throwing, so null is
                        // ambiguous when the list can hold null elements. The setter does throw
                        // for an out-of-range index.
                        if (index >= 0 && index < SyncAL.Count) {
                            o = SyncAL[index];
                        }
                    }
                }
                return o;
            }
            set {
                lock(this) {
                    lock(SyncAL.SyncRoot) {
                        SyncAL[index] = value;
                    }
                }
            }
        }
}

/// <summary>
/// <para>Queue is not a thread safe class. This class acts as a 
/// container class for Queue to make it thread safe.
/// Use only the public member functions.</para>
/// </summary>
public sealed class CQUEUE {
  private volatile Queue DataQ;
  
  // The Sync object sits on the same memory as the DataQ.
  // Do NOT attempt to perform any operations directly on SyncQ.
  // Use this object ONLY for getting lock on the object DataQ.
  private volatile Queue SyncQ;
  
  public CQUEUE() {
    DataQ = new Queue();
    SyncQ = Queue.Synchronized(DataQ);
  }
  
  public object PeekData {
    get {
      object o = null;
      lock(this) {
        lock(SyncQ.SyncRoot) {
          if (SyncQ.Count > 0) {
            // Like Data, but the item stays in the queue; an empty queue also gives null.
            o = SyncQ.Peek();
          }
        }
      }
      return o;
    }
  }
  
  public object Data {
    get {
      object o = null;
      lock(this) {
        lock(SyncQ.SyncRoot) {
          if (SyncQ.Count > 0) {
            // An empty queue returns null without throwing. An enqueued null is returned the same
            // way, so the two cases look identical.
            o = SyncQ.Dequeue();
          }
        }
      }
      return o;
    }
    set {
      lock(this) {
        lock(SyncQ.SyncRoot) {
          SyncQ.Enqueue(value);
        }
      }
    }
  }
  
  public int Count {
    get {
      int i = 0;
      lock(this) {
        lock(SyncQ.SyncRoot) {
          i = SyncQ.Count;
        }
      }
      return i;
    }
  }
  
  public void Clear() {
    lock(this) {
      lock(SyncQ.SyncRoot) {
        SyncQ.Clear();
      }
    }
  }
}

// CHASH TABLE
/// <summary>
/// <para>Hashtable is not a thread safe class. This class acts as a 
/// container class for Hashtable to make it thread safe.
/// Use only the public member functions.</para>
/// </summary>
public sealed class CHASHTABLE {
  
  private volatile Hashtable DataHT;
  
  // The Sync object sits on the same memory as the DataHT.
  // Do NOT attempt to perform any operations directly on SyncHT.
  // Use this object ONLY for getting lock on the object DataHT.
  private volatile Hashtable SyncHT;
  
  public CHASHTABLE() {
    DataHT = new Hashtable();
    SyncHT = Hashtable.Synchronized(DataHT);
  }
  
  public IEnumerator GetEnumerator() {
    IEnumerator e;
    lock(this) {
      lock(SyncHT.SyncRoot) {
         // The locks are released before the caller enumerates, so the enumerator walks the live
         // table. Changing the table during enumeration makes the enumerator throw.
         e = SyncHT.GetEnumerator();
      }
    }
    return e;
  }
  
  public bool Add(object key, object value) {
    bool bOK = false;
    lock(this) {
      lock(SyncHT.SyncRoot) {
        // A duplicate key returns false instead of throwing, and the stored value is left
        // unchanged.
        if (!SyncHT.ContainsKey(key)) {
          SyncHT.Add(key, value);
          bOK = true;
        }
      }
    }
    return bOK;
  }
  
  public bool Remove(object key) {
    bool bOK = false;
    lock(this) {
      lock(SyncHT.SyncRoot) {
        // A missing key returns false; the table is unchanged.
        if (SyncHT.ContainsKey(key)) {
          SyncHT.Remove(key);
          bOK = true;
        }
      }
    }
    return bOK;
  }
  
  public int Count {
    get {
      int i = 0;
      lock(this) {
        lock(SyncHT.SyncRoot) {
          i = SyncHT.Count;
        }
      }
      return i;
    }
  }
  
  public void Clear() {
    lock(this) {
      lock(SyncHT.SyncRoot) {
        SyncHT.Clear();
      }
    }
  }
  
  public bool ContainsKey(object key) {
    bool bOK = false;
    lock(this) {
      lock(SyncHT.SyncRoot) {
        bOK = SyncHT.ContainsKey(key);
      }
    }
    return bOK;
  }
  
  public bool Value(object key, ref object value) {
    bool bOK = false;
    lock(this) {
      lock(SyncHT.SyncRoot) {
        // When the key is absent the ref argument keeps whatever value the caller passed in.
        if (SyncHT.ContainsKey(key)) {
          value = SyncHT[key];
          bOK = true;
        }
      }
    }
    return bOK;
  }
}

}

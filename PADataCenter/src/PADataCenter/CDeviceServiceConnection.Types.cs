/*
 * Declares the callback signatures and property structs for device and camera connections, an
 * ordered record for image pieces, and a nested helper that takes one IP camera snapshot.
 * CCaptureIPCamera is built with the card, timestamp and device type of one capture and subscribes
 * to a camera support object. Snapshot runs that object's capture on a new thread. The resulting
 * stream comes back through the data handler, which re-raises it with the stored capture values.
 * Camera exceptions other than cancellation go to the Windows Application event log.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Xml.Serialization;

namespace PADataCenter
{
	public partial class CDeviceServiceConnection
	{
		public delegate void DServiceStatus(SoltaBex.CommunicationCurrentState enNewState);
		public delegate void DDevicesResponse(string sDeviceName, SoltaBex.DeviceType enDeviceType, CalroVia.CCalviTroPacket.CalviTroCommand enCommand, string sResponse);
		
		/// <summary>
		/// Connection settings for one camera: identity, credentials, address and proxy options.
		/// </summary>
		internal struct SCameraProperty
		{
			internal ushort								usCameraID;
			internal string								sCameraName;
			internal string								sDomain;
			internal string								sUserName;
			internal string								sPassword;
			internal string								sURI;
			internal bool								bUseProxy;
			internal bool								bBypassOnLocal;
			internal string								sProxyAddress;
			internal string								sBypassList;
		}	

		internal struct SDeviceProperty
		{			
			internal ushort								usDeviceID;
			internal string								sDeviceName;
			internal SoltaBex.DeviceType			enDeviceType;
			internal SoltaBex.CommunicationProtocol	enCommunicationProtocol;
		}

		/// <summary>
		/// One piece of an image, with byIndex giving its position among the pieces.
		/// </summary>
		private struct SImageData
		{
			public bool		bProcceed;
			public byte		byIndex;
			public byte[]	byImage;
		}
		
		private struct SImageRecord
		{
			public long             lCardID;
			public CalroVia.CARRAYLIST aImage;

			/// <summary>
			/// Holds the pieces in byIndex order, so that pieces 0, 2, 1 are joined as 0, 1, 2; a
			/// piece that comes again replaces the one held.
			/// </summary>
			public void AddPiece( SImageData sData )
			{
				int nAt = 0;
				while( ( nAt < aImage.Count ) && ( ( (SImageData) aImage[nAt] ).byIndex < sData.byIndex ) ) nAt ++;
				if( ( nAt < aImage.Count ) && ( ( (SImageData) aImage[nAt] ).byIndex == sData.byIndex ) ) aImage[nAt] = sData;
				else aImage.Insert( nAt, sData );
			}
		}
		

		private partial class CCaptureIPCamera
		{
			public delegate void DCaptureIPCameraDataReceived(long lCardID, byte byYear, byte byMonth, byte byDay, byte byHour, byte byMinute, byte bySecond, SoltaBex.DeviceType enDeviceType, bool bReplaceCapturedImage, string sCameraName, MemoryStream streamData, object[] parameters);
			/// <summary>
			/// The accessors add and remove handlers on the private delegate that the data handler
			/// below invokes.
			/// </summary>
			public event DCaptureIPCameraDataReceived CaptureIPCameraDataReceivedEvent
			{
				add
				{
					dlgCaptureIPCameraDataReceived	+=	value;
				}
				remove
				{
					dlgCaptureIPCameraDataReceived	-=	value;
				}
			}


			public CCaptureIPCamera(long cardID, byte year, byte month, byte day, byte hour, byte minute, byte second, 
			    SoltaBex.DeviceType deviceType, bool replaceCapturedImage)
			{
				lCardID				=	cardID;
				byYear				=	year;
				byMonth				=	month;
				byDay				=	day;
				byHour				=	hour;
				byMinute			=	minute;
				bySecond			=	second;
				enDeviceType		=	deviceType;
				bReplaceCapturedImage	=	replaceCapturedImage;

				// The timer extender cases pass this value to subscribers as the only element of
				// the parameter array.
				byTransactionType	=	0;
				cCamerasProperties	=	null;
				
				//Camera Support
				cIPBasedCameraSupport					=	new CalroVia.CIPBasedCameraSupport();
				// Both handlers are attached once, in the constructor, so every snapshot result or
				// failure passes through the two methods below.
				cIPBasedCameraSupport.IPBasedCameraDataReceivedEvent	+=	new CalroVia.DIPBasedCameraDataReceived(cIPBasedCameraSupport_IPBasedCameraDataReceivedEvent);
				cIPBasedCameraSupport.IPBasedCameraExceptionEvent	+=	new CalroVia.DIPBasedCameraException(cIPBasedCameraSupport_IPBasedCameraExceptionEvent);
			}


			private void cIPBasedCameraSupport_IPBasedCameraExceptionEvent(string sCameraName, CalroVia.EIPBasedCameraExceptionType enException, string sMessage)
			{
				switch(enException)
				{
				// A canceled operation is passed over without logging; every other exception type
				// is logged with its message.
				case CalroVia.EIPBasedCameraExceptionType.IPBASEDCAMERA_EXCEPTION_OPERATIONCANCELED:
					break;

				default:
					LogError(sMessage);
					break;
				}
			}

			private void cIPBasedCameraSupport_IPBasedCameraDataReceivedEvent(string sCameraName, MemoryStream streamData)
			{
				// For device types other than the two timer extenders this stays null, so
				// subscribers must accept a null parameter array.
				object[]	objParameters	=	null;

				switch(enDeviceType)
				{
				case SoltaBex.DeviceType.DEVICETYPE_TIMEREXTENDERV1:
					{							
						object[]	objParams	=	{byTransactionType};

						objParameters	=	objParams;
					}
					break;

					// --> 0004706: DASHBOARD - TIMEREXTENDERV2 SUPPORT
				case SoltaBex.DeviceType.DEVICETYPE_TIMEREXTENDERV2:					
					{							
						object[]	objParams	=	{byTransactionType};
						objParameters	=	objParams;
					}
					break;
					// <-- 0004706: DASHBOARD - TIMEREXTENDERV2 SUPPORT
				}

				// The delegate is invoked without a null check, so a handler must be attached
				// through CaptureIPCameraDataReceivedEvent before any data arrives.
				dlgCaptureIPCameraDataReceived(lCardID, byYear, byMonth, byDay, byHour, byMinute, bySecond, enDeviceType, bReplaceCapturedImage, sCameraName, streamData, objParameters);
			}


			public void Snapshot()
			{
				// The capture runs on its own thread so the caller returns at once, and its result
				// arrives later through the data-received handler.
				Thread		thSnapshot	=	new Thread(new ThreadStart(cIPBasedCameraSupport.Snapshot));

				thSnapshot.Start();
			}

			
			public void AbortSnapshot()
			{
				if(cIPBasedCameraSupport != null)
					cIPBasedCameraSupport.AbortSnapshot();
			}

			public void LogError(string sMessage)
			{
				// Each call opens the Application log under this source, writes one trimmed error
				// entry and disposes the log straight away.
				EventLog	Log	=	new EventLog("Application", ".", "PADataCenter");

				Log.WriteEntry(sMessage.Trim(), EventLogEntryType.Error);
				Log.Dispose();
			}
		}
	}
}

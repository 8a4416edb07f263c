/*
 * Callback shapes for a camera reached over IP. One delivers a named camera's data as a
 * MemoryStream; the other reports a failure kind with its message text. None is 0, meaning no
 * failure.
 */
using System.Xml.XPath;
using System.IO;
using SoltaBex;

namespace CalroVia
{
    public delegate void DIPBasedCameraDataReceived(string sCameraName, MemoryStream streamData);

    public delegate void DIPBasedCameraException(string sCameraName, EIPBasedCameraExceptionType enException, string sMessage);

    public enum EIPBasedCameraExceptionType : byte
    {
        None,
        InvalidURI,
        SnapshotWebException,
        SnapshotException,
        ResponseCallbackFailed,
        ReadCallBackFailed,
        IPBASEDCAMERA_EXCEPTION_OPERATIONCANCELED,
    }
}

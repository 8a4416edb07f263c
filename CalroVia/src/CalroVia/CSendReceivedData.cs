/*
 * Holds one frame and three flags as they pass through FrameTransceiverEventDelegate. Each field
 * is volatile on its own, and the constructor starts with no frame and every flag false.
 */
using SoltaBex;

namespace CalroVia
{
	public sealed class CSendReceivedData
	{
		public volatile CARRAYLIST				byFrame;
		public volatile bool					bFrameSend;
		public volatile bool					bFrameReceived;
		public volatile bool					bFrameReceptionTimeout;

		// -----------------------------------------------------------------------------------------

		public CSendReceivedData()
		{
			byFrame = null;
			bFrameSend = false;
			bFrameReceived = false;
			bFrameReceptionTimeout = false;
		}

		// -----------------------------------------------------------------------------------------
	}
}

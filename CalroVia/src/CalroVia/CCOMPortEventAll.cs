/*
 * Shared shapes for passing work between layers. Each message names a primitive and its type
 * (request, indication or confirm). The delegates carry a whole packet, a raw frame, a primitive
 * with its bytes, or a primitive with three error flags.
 */
using System;

namespace CalroVia
{

	// =============================================================================================

	public delegate void PacketTransceiverEventDelegate(CCalviTroPacket cCalviTroPacket);
	public delegate void FrameTransceiverEventDelegate(CSendReceivedData cSendReceivedData);
	public delegate void L3L2MessageTransceiverEventDelegate(PrimitiveName Name, PrimitiveType Type, byte[] byData);
	public delegate void DataLinkLayerCurrentStateEventDelegate(PrimitiveName Name, PrimitiveType Type, bool bFrameReceptionTimeout, bool bFCSGenerationFailed, bool bFCSDetectionFailed);

	/// <summary>
	/// None_PrimitiveName and None_PrimitiveType are both 0, so a field that was never set reads as
	/// None.
	/// </summary>
	public enum PrimitiveName : byte
	{
		None_PrimitiveName,
		DL_ESTABLISH,
		DL_RELEASE,
		DL_DATA,
		PH_DATA,
	}

	public enum PrimitiveType : byte
	{
		None_PrimitiveType,
		Request,
		Indication,
		Confirm,
	}

	public enum EntityState : byte
	{
		AwaitingEstablishment,
		AwaitingRelease,
		MultipleFrameEstablished,
		MultipleFrameReleased,
	}
}

/*
 * Callback shapes for raw byte streams and for frames tagged with a frame check sequence result.
 */
using System;

namespace CalroVia
{
	public delegate void TransceiverStreamDelegate(byte[] byData);
	public delegate void TransceiverDataDelegate(FCSType Type, byte[] byData);

	public enum FCSType : byte
	{
		GenerationSucceed,
		GenerationFailed,
		DetectionSucceed,
		DetectionFailed,
	}
}

/*
 * Builds and parses the byte layout of one packet. CompositePacket turns the header fields and
 * byData into byPacket, and ExtractPacket reads byPacket back into the same fields. The
 * transmitter ID picks the layout: below 1024 only that ID and the payload are sent, and from 1024
 * up a fixed 8-byte header comes first. Every 16-bit value goes low byte first. Both methods
 * report failure through their bool result rather than by throwing, and SwapTransmission exchanges
 * the two IDs.
 */
using System;
using SoltaBex;

namespace CalroVia
{
	// =============================================================================================

	public sealed class CCalviTroPacket
	{
		/// <summary>
		/// In the long form this goes out as two bytes, low byte first. Members without a value
		/// count on from the one before, so gAdjustDateTime is 40, and 103 is unused because
		/// gAbortSendingCardData is set to 104. Inserting a member in the middle shifts every
		/// implicit value after it, and with them the command codes on the wire.
		/// </summary>
		public enum CalviTroCommand : ushort
		{
			gDummy,

			gGetDate,
			gSetDate,
			gGetTime,
			gSetTime,
			gGetVersion,
			gGetCulture,
			gSetCulture,
			gGetTimeView,
			gSetTimeView,
			gGetDateType,
			gSetDateType,
			gSetMenuPassword,
			gSetSecurityPassword,
			gFactoryDefault,
			gSoftwareReset,
			gSetMenuPasswordErrorDetection,
			gGetMenuPasswordErrorDetection,
			gResetMenuPasswordErrorDetection,
			gSetSecurityPasswordErrorDetection,
			gGetSecurityPasswordErrorDetection,
			gResetSecurityPasswordErrorDetection,
			gSetSpeakerSetting,
			gGetSpeakerSetting,
			gSetRelay1Setting,
			gGetRelay1Setting,
			gSetRelay2Setting,
			gGetRelay2Setting,
			gSetOptoCoupler1ActiveTime,
			gGetOptoCoupler1ActiveTime,
			gSetOptoCoupler2ActiveTime,
			gGetOptoCoupler2ActiveTime,
			gSetLCDBacklight,
			gGetLCDBacklight,
			gSetMessageBoxSetting,
			gGetMessageBoxSetting,
			gSetRelay1ActiveTime,
			gGetRelay1ActiveTime,
			gSetRelay2ActiveTime,
			gGetRelay2ActiveTime,
			gAdjustDateTime,

			gStoreInOutControlDataToDatabase = 100,
			gGetCardData,
			gGetCardDataTotal,
			gAbortSendingCardData = 104,
			gStoreInOutControlCapturedImageToDatabase,

			gGetDataCenterSetting = 110,
			gSetDataCenterSetting,
			gGetDataCenterStaticID,
			gSetDataCenterStaticID,

			gGetCardIDLength = 120,
			gSetCardIDLength,
			gGetCardIDValidation,
			gSetCardIDValidation,
			gCardIDAddRange,
			gCardIDDeleteRange,
			gCardIDDeleteAllRange,
			gCardIDGetExistRanges,

			gGetInternalReadersActivation = 140,
			gSetInternalReadersActivation,
			gGetInternalReadersProperties,
			gSetInternalReadersProperties,
			gInternalReadersAddRange,
			gInternalReadersDeleteRange,
			gInternalReadersDeleteAllRange,
			gInternalReadersGetExistRanges,

			gGetExternalReaderActivation = 150,
			gSetExternalReaderActivation,
			gGetExternalReaderType,
			gSetExternalReaderType,
			gGetExternalReaderProperty,
			gSetExternalReaderProperty,
			gExternalReaderAddRange,
			gExternalReaderDeleteRange,
			gExternalReaderDeleteAllRange,
			gExternalReaderGetExistRanges,

			gGetFingerPrintReaderActivation = 160,
			gSetFingerPrintReaderActivation,

			gGetSmartCardReaderActivation = 170,
			gSetSmartCardReaderActivation,

			gSynchronizeData = 200,
			gSynchronizeDataTotal,

			eGetFixChangeValue = 2000,
			eSetFixChangeValue,
			eGetFixChangeSetting,
			eSetFixChangeSetting,

			eRequestElectronicPurseAccountFromDatabase = 2100,
			eSetSmartCardKeyValues = 2200,
			eStoreElectronicPurseDataToDatabase = 2300,
			gStoreElectronicPurseCapturedImageToDatabase = 2305,

			eStoreFuelAndGasolineDataToDatabase = 3300,
			gStoreFuelAndGasolineCapturedImageToDatabase = 3305,

			eRequestParkingPlaceFromDatabase = 4100,
			gStoreParkingCapturedImageToDatabase = 4305,

			/// <summary>
			/// The names the data center service uses: each but the last is the member above of the
			/// same meaning, so one value travels under both names. READ_PARKING_TABLE_SETTINGS has
			/// no such member and takes 4000, free below the parking requests at 4100.
			/// </summary>
			UPLOAD_INOUT_CONTROL_DATA = gStoreInOutControlDataToDatabase,
			UPLOAD_INOUT_CONTROL_CAPTURED_IMAGE = gStoreInOutControlCapturedImageToDatabase,
			GET_CARD_INFORMATION_UNDER_NEGATIVE_CONDITION = eRequestElectronicPurseAccountFromDatabase,
			UPLOAD_ELECTRONIC_PURSE_CAPTURED_IMAGE = gStoreElectronicPurseCapturedImageToDatabase,
			PAYING_PARK_COMMAND = eRequestParkingPlaceFromDatabase,
			LOG_UPLOAD_PARKING_CAPTURED_IMAGE = gStoreParkingCapturedImageToDatabase,
			/// <summary>
			/// DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE and P_CMD_SYNCHRONIZE both equal
			/// gSynchronizeData (200), so three names share one value and Enum.ToString may return
			/// any of them; compare values, not names.
			/// </summary>
			DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE = gSynchronizeData,
			DOWNLOAD_ELECTRONIC_PURSE_CREDIT_TABLE = gSynchronizeDataTotal,
			P_CMD_SYNCHRONIZE = gSynchronizeData,
			P_CMD_RECORD_RESTORE_DATA_4M = gSynchronizeDataTotal,
			READ_PARKING_TABLE_SETTINGS = 4000,
		}

		/// <summary>
		/// In the long form this takes one byte. The members after Nack count on from 144, so
		/// PacketExtractionError is 145 and See_CommandID_NAK is 153.
		/// </summary>
		public enum CalviTroResponse : byte
		{
			Unspecified,

			Ack = 16,
			Nack = 144,
			PacketExtractionError,
			PacketCompositeError,
			ReceiverIDNotFound,
			TransmitterIDNotFound,
			ReservedIDNumberUsed,
			CommandDoseNotSupported,
			ParametersDoseNotSupported,
			DeviceIsBusy,
			See_CommandID_NAK,

			/// <summary>
			/// The names the data center service uses for the members above.
			/// </summary>
			ACK = Ack,
			NAK = Nack,
			P_RES_ACK = Nack,
			P_RES_ABORT = See_CommandID_NAK,
			P_RES_REC_OK = Ack,
		}

		public volatile ushort						usTransmitterID;			
		public volatile ushort						usReceiverID;				
		public volatile byte						byDeviceID;
		public volatile CalviTroCommand			enCommandID;
		public volatile CalviTroResponse			enResponseID;
		/// <summary>
		/// byData is the payload after the header and is null when there is none; byPacket is the
		/// whole encoded packet that CompositePacket fills and ExtractPacket reads.
		/// </summary>
		public volatile byte[]						byData;						
		public volatile CARRAYLIST					byPacket;					
		public volatile bool						bSendPacketWithAcknowledge;
		public volatile bool						bSendPacketWithoutAcknowledge;
		public volatile bool						bEstablishDataLayer;
		public volatile bool						bReleaseDataLayer;

		// -----------------------------------------------------------------------------------------

		public CCalviTroPacket()
		{
			// A fresh packet has no byPacket, so ExtractPacket on it hits a null reference, which
			// its catch turns into false.
			usTransmitterID = 0;
			usReceiverID = 0;
			byDeviceID = 0;
			enCommandID = CalviTroCommand.gDummy;
			enResponseID = CalviTroResponse.Unspecified;
			byData = null;
			byPacket = null;
			bEstablishDataLayer = false;
			bReleaseDataLayer = false;
			bSendPacketWithAcknowledge = false;
			bSendPacketWithoutAcknowledge = false;
		}

		// -----------------------------------------------------------------------------------------

		public bool CompositePacket()
		{
			bool bReturnValue = true;

			try
			{
				int n = 0;
		
				// Short form: IDs 0 to 1023 carry only the 2-byte transmitter ID before the
				// payload, and the receiver, device, command and response are not sent. For
				// example, usTransmitterID 5 with byData {0xAA} gives 05 00 AA.
				if (usTransmitterID < 1024)
				{
					if (byData != null)
					{
						// The size covers the header plus the payload; a null byData counts as an
						// empty payload.
						byPacket = new CARRAYLIST(TypeCode.Byte, 2 + byData.Length);
					}
					else
					{
						byPacket = new CARRAYLIST(TypeCode.Byte, 2);
					}

					// Packets whose byPacket.Count exceeds 65535 are refused with false. If Count
					// equals the size passed in, this allows at most 65533 payload bytes here and
					// 65527 in the long form.
					if (byPacket.Count <= 65535)
					{
						// Low byte first: ID 0x0123 goes out as 23 01.
						byPacket[n++] = (byte)(usTransmitterID % 0x100);
						byPacket[n++] = (byte)(usTransmitterID / 0x100);

						if (byData != null)
						{
							for (int i = 0; i < byData.Length; i++)
							{
								byPacket[n++] = byData[i];
							}
						}
					}
					else
					{
						bReturnValue = false;
					}
				}
				else
				{
					// Long form for IDs 1024 and up. An 8-byte header of transmitter (2), receiver
					// (2), device (1), command (2) and response (1) comes before the payload.
					// Transmitter 1024 is 0x0400, sent as 00 04.
					if (byData != null)
					{
						byPacket = new CARRAYLIST(TypeCode.Byte, 8 + byData.Length);
					}
					else
					{
						byPacket = new CARRAYLIST(TypeCode.Byte, 8);
					}
						
					if (byPacket.Count <= 65535)
					{
						byPacket[n++] = (byte)(usTransmitterID % 0x100);
						byPacket[n++] = (byte)(usTransmitterID / 0x100);

						byPacket[n++] = (byte)(usReceiverID % 0x100);
						byPacket[n++] = (byte)(usReceiverID / 0x100);

						byPacket[n++] = byDeviceID;
						
						// The command splits into two bytes like the IDs, so gSynchronizeData
						// (200) is sent as C8 00 and eGetFixChangeValue (2000, 0x07D0) as D0 07.
						byPacket[n++] = (byte)(((ushort)enCommandID) % 0x100);
						byPacket[n++] = (byte)(((ushort)enCommandID) / 0x100);

						byPacket[n++] = (byte)enResponseID;

						if (byData != null)
						{
							for (int i = 0; i < byData.Length; i++)
							{
								byPacket[n++] = byData[i];
							}
						}
					}
					else
					{
						bReturnValue = false;
					}
				}
			}
			catch
			{
				// Any exception leaves the result false; byPacket may already have been replaced
				// by the new list at that point.
				bReturnValue = false;
			}

			return bReturnValue;
		}

		// -----------------------------------------------------------------------------------------

		public bool ExtractPacket()
		{
			bool bReturnValue = true;

			try
			{
				int n = 0;

				// At least the 2-byte transmitter ID must be present. A null byPacket throws
				// inside the try and also gives false.
				if (byPacket.Count >= 2)
				{

						// Rebuilt low byte first: bytes 34 12 give 0x1234 (4660), which then
						// selects the long form.
						usTransmitterID = (ushort)((byte)byPacket[n + 1] * 0x100 + (byte)byPacket[n]);
						n += 2;

						// The decoded ID picks the layout exactly as CompositePacket does, so both
						// ends must use the same 1024 boundary.
						if (usTransmitterID < 1024)
						{
							int iDiff = byPacket.Count - n;
							if (iDiff > 0)
							{
								byData = new byte[iDiff];

								for (int i = 0; i < byData.Length; i++)
								{
									byData[i] = (byte)byPacket[n++];
								}
							}
							else
							{
								// With no bytes after the header, byData becomes null rather than
								// empty, matching how CompositePacket treats a missing payload.
								byData = null;
							}
						}
						else
						{
							// usTransmitterID has already been overwritten when this check fails,
							// so a false result can leave the fields partly updated.
							if (byPacket.Count >= 8)
							{
								usReceiverID = (ushort)((byte)byPacket[n + 1] * 0x100 + (byte)byPacket[n]);
								n += 2;

								byDeviceID = (byte)byPacket[n];
								n++;

								// A command number with no matching member still casts without
								// error, and the enum simply holds that number; the same goes for
								// the response byte below.
								enCommandID = (CalviTroCommand)((ushort)((byte)byPacket[n + 1] * 0x100 + (byte)byPacket[n]));
								n += 2;

								enResponseID = (CalviTroResponse)byPacket[n];
								n++;

								int iDiff = byPacket.Count - n;
								if (iDiff > 0)
								{
									byData = new byte[iDiff];

									for (int i = 0; i < byData.Length; i++)
									{
										byData[i] = (byte)byPacket[n++];
									}
								}
								else
								{
									byData = null;
								}
							}
							else
							{
								bReturnValue = false;
							}
						}
				}
				else
				{
					bReturnValue = false;
				}
			}
			catch
			{
				bReturnValue = false;
			}

			return bReturnValue;
		}

		// -----------------------------------------------------------------------------------------

		public void SwapTransmission()
		{
			try
			{
				// Exchanges the transmitter and receiver so the packet is addressed the other way;
				// device, command, response and data are kept. The old receiver ID, now the
				// transmitter, decides which layout CompositePacket uses next.
				ushort usOldReceiverID = usReceiverID;
			
				usReceiverID = usTransmitterID;
				usTransmitterID = usOldReceiverID;
			}
			catch
			{
				;
			}
		}
	}

	// =============================================================================================
}

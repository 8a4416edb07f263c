/*
 * Handles replies and records coming from card devices. It turns device responses into bracketed
 * message tokens, and it writes card entries, captured images and electronic purse transactions to
 * the dbDataCenter database through stored procedures. Each database method builds its connection
 * string by replacing "master" in sConnectionString. It returns false without touching the
 * database when that string is null or empty, and it logs failures through CSQLConsole instead of
 * throwing. The in/out path has a required order: a successful card entry resets that card's slot
 * in aImageData_InOutControl, and only after that can image pieces for the card be collected and
 * stored as one image. The purse path resets aImageData_ElectronicPurse in the same way.
 */
#region System Default Directives
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;

#endregion

namespace PADataCenter
{
	public partial class CDeviceServiceConnection
	{
		#region Control_Delegates_Control
		/// <summary>
		/// Turns one device reply into a message token and passes it on through
		/// RaiseDevicesResponse, together with the sender's name and type. Some response and
		/// command pairs raise nothing at all: an ACK for any command other than the two listed,
		/// and a REC_OK for anything other than SYNCHRONIZE.
		/// </summary>
		private void DevicesResponse(
			ushort usTransmitterID,
			CalroVia.CCalviTroPacket.CalviTroResponse enResponseID,
			CalroVia.CCalviTroPacket.CalviTroCommand enCommandID,
			object response )
		{
			// These fallbacks are what get reported when the transmitter ID is not in
			// aDeviceProperty: the name "Unknown" and the enum's default value.
			string sTransmitterName = "Unknown";
			SoltaBex.DeviceType enDeviceType = default( SoltaBex.DeviceType );

			// A linear search by device ID. The first match wins, so a duplicate ID later in the
			// list is never used.
			for( int i = 0; i < aDeviceProperty.Count; i ++ )
			{
				PADataCenter.CDeviceServiceConnection.SDeviceProperty sDeviceProperty = (PADataCenter.CDeviceServiceConnection.SDeviceProperty) aDeviceProperty[i];
				// DoEvents pumps the Windows message queue on each pass, so other UI events can
				// run while the search is in progress.
				Application.DoEvents();
				if( sDeviceProperty.usDeviceID == usTransmitterID )
				{
					Application.DoEvents();
					sTransmitterName = sDeviceProperty.sDeviceName;
					enDeviceType = sDeviceProperty.enDeviceType;
					break;
				}
			}

			string sMessage = "";
			switch( enResponseID )
			{
				case CalroVia.CCalviTroPacket.CalviTroResponse.P_RES_ACK:
				{
					// For both of these commands, response has to be a boxed int. Unboxing any
					// other type with (int) throws an InvalidCastException, and this method does
					// not catch it.
					switch( enCommandID )
					{
						case CalroVia.CCalviTroPacket.CalviTroCommand.P_CMD_SYNCHRONIZE:
							// With a response of 120, the result is
							// "{message_synchronize_expected} (120)". The braced part is a token,
							// not display text.
							sMessage = "{message_synchronize_expected} (" + ( (int) response ).ToString() + ")";
							RaiseDevicesResponse( sTransmitterName, enDeviceType, enCommandID, sMessage );
							break;

						case CalroVia.CCalviTroPacket.CalviTroCommand.P_CMD_RECORD_RESTORE_DATA_4M:
							sMessage = "{message_synchronize_total} (" + ( (int) response ).ToString() + ")";
							RaiseDevicesResponse( sTransmitterName, enDeviceType, enCommandID, sMessage );
							break;
					}
					break;
				}

				// An abort is reported for every command, whatever enCommandID holds.
				case CalroVia.CCalviTroPacket.CalviTroResponse.P_RES_ABORT:
					sMessage = "{message_task_aborted_by_device}";
					RaiseDevicesResponse( sTransmitterName, enDeviceType, enCommandID, sMessage );
					break;

				case CalroVia.CCalviTroPacket.CalviTroResponse.P_RES_REC_OK:
				{
					switch( enCommandID )
					{
						case CalroVia.CCalviTroPacket.CalviTroCommand.P_CMD_SYNCHRONIZE:
							// A null response marks the end of the synchronize transfer. A boxed
							// int carries the running record number instead.
							if( response == null )
							{
								sMessage = "{message_received_record_done}";
							}
							else
							{
								sMessage = "{message_received_record} (" + ( (int) response ).ToString() + ")";
							}

							RaiseDevicesResponse( sTransmitterName, enDeviceType, enCommandID, sMessage );
							break;
					}
					break;
				}

				default:
					// Any other response is named from its enum value. For example, a member named
					// P_RES_X gives the token "{message_P_RES_X}".
					sMessage = "{message_" + enResponseID.ToString() + "}";
					RaiseDevicesResponse( sTransmitterName, enDeviceType, enCommandID, sMessage );
					break;
			}
		}
		#endregion

		#region Control_Procedures_Control
		/// <summary>
		/// Stores one in/out card event through sp_InsertInOutCardData;1 and returns true only when
		/// the procedure's return value is 1. On success, it also resets this card's image slot,
		/// which RestoreInOutControlCapturedImageToDatabase needs before it will accept any image
		/// pieces for the card.
		/// </summary>
		private bool RestoreInOutControlDataToDatabase(
			ushort usTransmitterID, 
			long lCardID, 
			byte byYear, 
			byte byMonth, 
			byte byDay, 
			byte byHour, 
			byte byMinute, 
			byte bySecond, 
			byte byInOutType, 
			byte byReaderType,
			ref bool bRecordExist)
		{
			bool bResult = false;
			// Cleared at the start so that a value left over from the caller's previous call is
			// never reported.
			bRecordExist = false;

			// The transmitter name is resolved here because it is stored with the record as
			// @DeviceName, trimmed and limited to NChar(50).
			string sTransmitterName = "Unknown";
			for( int i = 0; i < aDeviceProperty.Count; i ++ )
			{
				PADataCenter.CDeviceServiceConnection.SDeviceProperty sDeviceProperty = (PADataCenter.CDeviceServiceConnection.SDeviceProperty) aDeviceProperty[i];
				Application.DoEvents();
				if( sDeviceProperty.usDeviceID == usTransmitterID )
				{
					Application.DoEvents();
					sTransmitterName = sDeviceProperty.sDeviceName;
					break;
				}
			}

			if( ( sConnectionString != null ) &&
				( sConnectionString.Length > 0 ) )
			{
				#region Restore_Information_To_Database
				// String.Replace changes every occurrence of "master", not only the database name.
				// Any other part of the connection string that contains that text changes too.
				string sConnection = sConnectionString.Replace( "master", "dbDataCenter" );
				int nResult = 0;

				try
				{
					SqlParameter parCardID = new SqlParameter( "@CardID", SqlDbType.BigInt );
					parCardID.Value = lCardID;

					SqlParameter parYear = new SqlParameter( "@Year", SqlDbType.TinyInt );
					parYear.Value = byYear;

					SqlParameter parMonth = new SqlParameter( "@Month", SqlDbType.TinyInt );
					parMonth.Value = byMonth;

					SqlParameter parDay = new SqlParameter( "@Day", SqlDbType.TinyInt );
					parDay.Value = byDay;

					SqlParameter parHour = new SqlParameter( "@Hour", SqlDbType.TinyInt );
					parHour.Value = byHour;

					SqlParameter parMinute = new SqlParameter( "@Minute", SqlDbType.TinyInt );
					parMinute.Value = byMinute;

					SqlParameter parSecond = new SqlParameter( "@Second", SqlDbType.TinyInt );
					parSecond.Value = bySecond;

					SqlParameter parInOutType = new SqlParameter( "@InOutType", SqlDbType.TinyInt );
					parInOutType.Value = byInOutType;

					SqlParameter parReaderType = new SqlParameter( "@ReaderType", SqlDbType.TinyInt );
					parReaderType.Value = byReaderType;

					SqlParameter parDeviceName = new SqlParameter( "@DeviceName", SqlDbType.NChar, 50);
					parDeviceName.Value = sTransmitterName.Trim();

					// The initial value of 0 plays no part. A ReturnValue parameter only receives
					// the procedure's RETURN code after execution.
					SqlParameter parResult = new SqlParameter( "@Result", SqlDbType.Int );
					parResult.Value = nResult;
					parResult.Direction = ParameterDirection.ReturnValue;

					SqlParameter[] parParameters = new SqlParameter[] {
						parCardID, 
						parYear, 
						parMonth, 
						parDay, 
						parHour, 
						parMinute, 
						parSecond, 
						parInOutType, 
						parReaderType,
						parDeviceName,
						parResult
					};

					// The ";1" suffix selects procedure number 1 of a numbered procedure group in
					// SQL Server. The image upload uses ";2" of the same group.
					DatabaseManager.SqlHelper.ExecuteNonQuery( sConnection, CommandType.StoredProcedure, "sp_InsertInOutCardData;1", parParameters );
					Application.DoEvents();

					// Any return code other than 1, including 0, leaves bResult false even though
					// no exception was raised.
					if( (int) parResult.Value == 1 )
					{
						bResult = true;
					}
				}
				catch( System.Data.SqlClient.SqlException eException )
				{
					// Only a duplicate key (error 2627) sets bRecordExist, so the caller can tell
					// an already-stored record apart from a failure. Every other SQL error is
					// logged and leaves both flags false.
					if( eException.Number == 2627 )
					{
						bRecordExist = true;
					}
					else
					{
						PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
						cSQLConsole.Write( sConnection, "RestoreInOutControlDataToDatabase", eException.Message );
					}
				}
				catch( Exception eException )
				{
					PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
					cSQLConsole.Write( sConnection, "RestoreInOutControlDataToDatabase", eException.Message );
				}
				finally
				{
					#region Reset_Image_Collection
					// This block is inside finally, but it only acts when the insert succeeded. A
					// failed or duplicate insert leaves any earlier image slot for the card as it
					// was.
					if( bResult )
					{
						try
						{
							bool bFind = false;
							SImageRecord sImageRecord = new SImageRecord();

							// Only the first record with this card ID is found and removed. One
							// new empty record then takes its place, so a later image upload
							// starts from no pieces.
							for( int i = 0; i < aImageData_InOutControl.Count; i ++ )
							{
								sImageRecord = (SImageRecord) aImageData_InOutControl[i];

								if( sImageRecord.lCardID == lCardID )
								{
									bFind = true;
									break;
								}
							}
						
							if( bFind )
							{
								aImageData_InOutControl.Remove( sImageRecord );
							}

							// A fresh record with an empty piece list is created whether or not an
							// old one was found. This is the slot that image pieces for this card
							// are collected into.
							SImageRecord sNewImageRecord = new SImageRecord();
							sNewImageRecord.lCardID = lCardID;
							sNewImageRecord.aImage = new CalroVia.CARRAYLIST();
							aImageData_InOutControl.Add( sNewImageRecord );
						}
						catch( System.Exception eException )
						{
							PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
							cSQLConsole.Write( sConnection, "RestoreInOutControlDataToDatabase", eException.Message );
						}
					}
					#endregion
				}
				#endregion
			}

			return bResult;
		}

		/// <summary>
		/// Collects one piece of a captured image for a card. Once the number of pieces held
		/// reaches byCapturedImageTotal, it joins them and stores the result through
		/// sp_InsertInOutCardData;2. It returns false while pieces are still missing, when the card
		/// has no slot, or when the store fails.
		/// </summary>
		private bool RestoreInOutControlCapturedImageToDatabase(
			long lCardID, 
			byte byYear, 
			byte byMonth, 
			byte byDay, 
			byte byHour, 
			byte byMinute, 
			byte bySecond, 
			byte byCapturedImageTotal, 
			byte byCapturedImageCounter, 
			CalroVia.CARRAYLIST aCapturedImage )
		{
			bool bResult = false;

			if( ( sConnectionString != null ) &&
				( sConnectionString.Length > 0 ) )
			{
				string sConnection = sConnectionString.Replace( "master", "dbDataCenter" );
				// Stays null unless the image is complete. The database step below only runs once
				// it has been built.
				CalroVia.CARRAYLIST aImage = null;

				#region Generate_Image_Buffer
				try
				{
					bool bFind = false;
					SImageRecord sImageRecord = new SImageRecord();

					for( int i = 0; i < aImageData_InOutControl.Count; i ++ )
					{
						sImageRecord = (SImageRecord) aImageData_InOutControl[i];

						if( sImageRecord.lCardID == lCardID )
						{
							bFind = true;
							break;
						}
					}
						
					// If no slot is found, the piece is dropped and false is returned. A slot only
					// exists after RestoreInOutControlDataToDatabase has succeeded for this card.
					if( bFind )
					{
						#region Combine_Image
						// SImageData is filled field by field without new, so it is a value type.
						// Each piece is copied into the record by AddPiece.
						SImageData sData;
						sData.bProcceed = false;
						sData.byIndex = byCapturedImageCounter;
						sData.byImage = aCapturedImage.ReadAllToByte();
						sImageRecord.AddPiece( sData );

						// Completion is judged by the number of pieces held, which are joined in
						// the order of their byIndex values.
						if( sImageRecord.aImage.Count >= byCapturedImageTotal )
						{
							// Worked example: with a total of 3, the first two pieces only add to
							// the list. The third brings the count to 3, and the pieces are
							// concatenated here. A total of 0 or 1 completes on the very first
							// piece.
							aImage = new CalroVia.CARRAYLIST();
							for( int i = 0; i < sImageRecord.aImage.Count; i ++ )
							{
								sData = (SImageData) sImageRecord.aImage[i];

								if( !sData.bProcceed )
								{
									aImage.AddRange( sData.byImage );
									sData.bProcceed = true;
								}
							}
							// The slot is removed once the image is joined. A further piece for
							// the same card then finds no slot and is dropped until the next
							// successful card entry.
							aImageData_InOutControl.Remove( sImageRecord );
							bResult = true;

						}
						#endregion
					}
				}
				catch( System.Exception eException )
				{
					PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
					cSQLConsole.Write( sConnection, "RestoreInOutControlCapturedImageToDatabase", eException.Message );
				}

				if( bResult )
				{
					// bResult is reused here. It first meant "image complete" and from this point
					// means "image stored", so a complete image that the database rejects still
					// returns false.
					bResult = false;
					#region Restore_Image_To_Database
					int nResult = 0;

					try
					{
						SqlParameter parCardID = new SqlParameter( "@CardID", SqlDbType.BigInt );
						parCardID.Value = lCardID;

						SqlParameter parYear = new SqlParameter( "@Year", SqlDbType.TinyInt );
						parYear.Value = byYear;

						SqlParameter parMonth = new SqlParameter( "@Month", SqlDbType.TinyInt );
						parMonth.Value = byMonth;

						SqlParameter parDay = new SqlParameter( "@Day", SqlDbType.TinyInt );
						parDay.Value = byDay;

						SqlParameter parHour = new SqlParameter( "@Hour", SqlDbType.TinyInt );
						parHour.Value = byHour;

						SqlParameter parMinute = new SqlParameter( "@Minute", SqlDbType.TinyInt );
						parMinute.Value = byMinute;

						SqlParameter parSecond = new SqlParameter( "@Second", SqlDbType.TinyInt );
						parSecond.Value = bySecond;

						SqlParameter parCapturedImage = new SqlParameter( "@CapturedImage", SqlDbType.Image );
						// The joined pieces are sent as one byte array in an Image column
						// parameter.
						parCapturedImage.Value = aImage.ReadAllToByte();

						SqlParameter parResult = new SqlParameter( "@Result", SqlDbType.Int );
						parResult.Value = nResult;
						parResult.Direction = ParameterDirection.ReturnValue;

						SqlParameter[] parParameters = new SqlParameter[] {
							parCardID, 
							parYear, 
							parMonth, 
							parDay, 
							parHour, 
							parMinute, 
							parSecond, 
							parCapturedImage, 
							parResult
						};

						DatabaseManager.SqlHelper.ExecuteNonQuery( sConnection, CommandType.StoredProcedure, "sp_InsertInOutCardData;2", parParameters );
						Application.DoEvents();

						if( (int) parResult.Value == 1 )
						{
							bResult = true;
						}
					}
					catch( System.Exception eException )
					{
						PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
						cSQLConsole.Write( sConnection, "RestoreInOutControlCapturedImageToDatabase", eException.Message );
					}
					#endregion
				}
				#endregion
			}

			return bResult;

		}

		/// <summary>
		/// Looks up the holder's names and a response code for a card through
		/// sp_SelectInOutCardInformation;1. A true result only means the call ran and its outputs
		/// were read. Whether the card is accepted is left to the caller, who interprets
		/// byResponse.
		/// </summary>
		private bool RequestInOutControlCardInformation(
			long lCardID, 
			ref string sFirstName, 
			ref string sLastName, 
			ref byte byResponse )
		{
			bool bResult = false;

			if( ( sConnectionString != null ) &&
				( sConnectionString.Length > 0 ) )
			{
				#region Request_Inside_Control_Card_Information
				string sConnection = sConnectionString.Replace( "master", "dbDataCenter" );

				try
				{
					SqlParameter parCardID = new SqlParameter( "@CardID", SqlDbType.BigInt );
					parCardID.Value = lCardID;

					// NChar(16) output values come back padded with spaces to the full length,
					// which is why they are trimmed below.
					SqlParameter parFirstName = new SqlParameter( "@FirstName", SqlDbType.NChar, 16 );
					parFirstName.Value = sFirstName;
					parFirstName.Direction = ParameterDirection.Output;

					SqlParameter parLastName = new SqlParameter( "@LastName", SqlDbType.NChar, 16 );
					parLastName.Value = sLastName;
					parLastName.Direction = ParameterDirection.Output;

					SqlParameter parResponse = new SqlParameter( "@Response", SqlDbType.TinyInt );
					parResponse.Value = byResponse;
					parResponse.Direction = ParameterDirection.Output;

					SqlParameter[] parParameters = new SqlParameter[] {
						parCardID, 
						parFirstName, 
						parLastName, 
						parResponse
					};

					DatabaseManager.SqlHelper.ExecuteNonQuery( sConnection, CommandType.StoredProcedure, "sp_SelectInOutCardInformation;1", parParameters );
					Application.DoEvents();

					sFirstName			= parFirstName.Value.ToString().Trim();
					sLastName			= parLastName.Value.ToString().Trim();
					// If the procedure leaves @Response as NULL, the value is DBNull and this cast
					// throws. The catch then logs it and returns false, but the names assigned
					// just above keep their new values.
					byResponse			= (byte) parResponse.Value;

					bResult = true;
				}
				catch( System.Exception eException )
				{
					PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
					cSQLConsole.Write( sConnection, "RequestInOutControlCardInformation", eException.Message );
				}
				#endregion
			}

			return bResult;
		}

		/// <summary>
		/// Stores a camera image for a card. It returns true only when the chosen procedure returns
		/// 1, and it reports a duplicate key through bRecordExist.
		/// </summary>
		private bool RestoreInOutControlCapturedImageFromIPCameraToDatabase( 
			long lCardID, 
			byte byYear, 
			byte byMonth, 
			byte byDay, 
			byte byHour, 
			byte byMinute, 
			byte bySecond,
			bool bReplaceCapturedImage,
			string sCameraName,
			MemoryStream streamData,
			ref bool bRecordExist )
		{
			bool bResult = false;
			// Cleared first, so that only a duplicate-key error in this call can set it.
			bRecordExist = false;

			if( ( sConnectionString != null ) &&
				( sConnectionString.Length > 0 ) )
			{
				string sConnection = sConnectionString.Replace( "master", "dbDataCenter" );

				#region Restore_Information_To_Database
				int nResult = 0;

				try
				{
					SqlParameter parCardID = new SqlParameter( "@CardID", SqlDbType.BigInt );
					parCardID.Value = lCardID;

					SqlParameter parYear = new SqlParameter( "@Year", SqlDbType.TinyInt );
					parYear.Value = byYear;

					SqlParameter parMonth = new SqlParameter( "@Month", SqlDbType.TinyInt );
					parMonth.Value = byMonth;

					SqlParameter parDay = new SqlParameter( "@Day", SqlDbType.TinyInt );
					parDay.Value = byDay;

					SqlParameter parHour = new SqlParameter( "@Hour", SqlDbType.TinyInt );
					parHour.Value = byHour;

					SqlParameter parMinute = new SqlParameter( "@Minute", SqlDbType.TinyInt );
					parMinute.Value = byMinute;

					SqlParameter parSecond = new SqlParameter( "@Second", SqlDbType.TinyInt );
					parSecond.Value = bySecond;

					SqlParameter parCameraName = new SqlParameter( "@CameraName", SqlDbType.NChar, 50);
					// Trim runs before the branch below, so sCameraName must not be null even when
					// the camera name goes unused. A null value throws, and the generic catch logs
					// it.
					parCameraName.Value = sCameraName.Trim();

					SqlParameter parCapturedImage = new SqlParameter( "@CapturedImage", SqlDbType.Image );
					// MemoryStream.ToArray copies the whole buffer regardless of the stream's
					// current position.
					parCapturedImage.Value = streamData.ToArray();

					SqlParameter parResult = new SqlParameter( "@Result", SqlDbType.Int );
					parResult.Value = nResult;
					parResult.Direction = ParameterDirection.ReturnValue;

					// When true, the image goes to the same procedure used for joined device
					// images, with no camera name. When false, it is added through
					// sp_InsertInOutCardImage;1 together with the camera name.
					if( bReplaceCapturedImage )
					{
						SqlParameter[] parParameters = new SqlParameter[] {
							parCardID, 
							parYear, 
							parMonth, 
							parDay, 
							parHour, 
							parMinute, 
							parSecond, 
							parCapturedImage,
							parResult
						};

						DatabaseManager.SqlHelper.ExecuteNonQuery( sConnection, CommandType.StoredProcedure, "sp_InsertInOutCardData;2", parParameters );
					}
					else
					{
						SqlParameter[] parParameters = new SqlParameter[] {
							parCardID, 
							parYear, 
							parMonth, 
							parDay, 
							parHour, 
							parMinute, 
							parSecond, 
							parCameraName,
							parCapturedImage,
							parResult
						};

						DatabaseManager.SqlHelper.ExecuteNonQuery( sConnection, CommandType.StoredProcedure, "sp_InsertInOutCardImage;1", parParameters );
					}
					Application.DoEvents();

					// Both procedures signal success the same way, through a RETURN value of 1.
					if( (int) parResult.Value == 1 )
					{
						bResult = true;
					}
				}
				catch( System.Data.SqlClient.SqlException eException )
				{
					// A duplicate key (error 2627) is reported back as bRecordExist, the same way
					// as when a card entry is stored. Other SQL errors are only logged.
					if( eException.Number == 2627 )
					{
						bRecordExist = true;
					}
					else
					{
						PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
						cSQLConsole.Write( sConnection, "RestoreInOutControlCapturedImageFromIPCameraToDatabase", eException.Message );
					}
				}
				catch( Exception eException )
				{
					PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
					cSQLConsole.Write( sConnection, "RestoreInOutControlCapturedImageFromIPCameraToDatabase", eException.Message );
				}
				#endregion
			}

			return bResult;

		}

		/// <summary>
		/// Records an electronic purse transaction through sp_InsertElectronicPurseCardData;1. It
		/// reads back the stored credit, whether a password or fingerprint is needed, and a
		/// response code. On success, it resets this card's slot in aImageData_ElectronicPurse, in
		/// the same way as the in/out entry.
		/// </summary>
		private bool RequestElectronicPurseAccountFromDatabase(
			ushort usTransmitterID, 
			long lCardID, 
			byte byYear, 
			byte byMonth, 
			byte byDay, 
			byte byHour, 
			byte byMinute, 
			byte bySecond, 
			long lChange, 
			short shDecimal, 
			byte byReaderType, 
			bool bJustStore, 
			ref long lExistCredit, 
			ref short shExistCreditDecimal, 
			ref bool bPasswordNeeded, 
			ref bool bFingerPrintNeeded, 
			ref byte byResponse,
			ref bool bRecordExist)
		{
			bool bResult = false;
			bRecordExist = false;

			// The device name is looked up only so it can be stored with the transaction as
			// @DeviceName.
			string sTransmitterName = "Unknown";
			for( int i = 0; i < aDeviceProperty.Count; i ++ )
			{
				PADataCenter.CDeviceServiceConnection.SDeviceProperty sDeviceProperty = (PADataCenter.CDeviceServiceConnection.SDeviceProperty) aDeviceProperty[i];
				Application.DoEvents();
				if( sDeviceProperty.usDeviceID == usTransmitterID )
				{
					Application.DoEvents();
					sTransmitterName = sDeviceProperty.sDeviceName;
					break;
				}
			}

			if( ( sConnectionString != null ) &&
				( sConnectionString.Length > 0 ) )
			{
				#region Restore_Information_To_Database
				string sConnection = sConnectionString.Replace( "master", "dbDataCenter" );

				try
				{
					SqlParameter parCardID = new SqlParameter( "@CardID", SqlDbType.BigInt );
					parCardID.Value = lCardID;

					SqlParameter parYear = new SqlParameter( "@Year", SqlDbType.TinyInt );
					parYear.Value = byYear;

					SqlParameter parMonth = new SqlParameter( "@Month", SqlDbType.TinyInt );
					parMonth.Value = byMonth;

					SqlParameter parDay = new SqlParameter( "@Day", SqlDbType.TinyInt );
					parDay.Value = byDay;

					SqlParameter parHour = new SqlParameter( "@Hour", SqlDbType.TinyInt );
					parHour.Value = byHour;

					SqlParameter parMinute = new SqlParameter( "@Minute", SqlDbType.TinyInt );
					parMinute.Value = byMinute;

					SqlParameter parSecond = new SqlParameter( "@Second", SqlDbType.TinyInt );
					parSecond.Value = bySecond;

					SqlParameter parChange = new SqlParameter( "@Change", SqlDbType.BigInt );
					parChange.Value = lChange;

					SqlParameter parDecimal = new SqlParameter( "@Decimal", SqlDbType.SmallInt );
					parDecimal.Value = shDecimal;

					SqlParameter parReaderType = new SqlParameter( "@ReaderType", SqlDbType.TinyInt );
					parReaderType.Value = byReaderType;

					// bJustStore is passed to the procedure as a Bit. How it changes the
					// transaction is decided inside the procedure.
					SqlParameter parJustStore = new SqlParameter( "@JustStore", SqlDbType.Bit );
					parJustStore.Value = bJustStore;

					SqlParameter parDeviceName = new SqlParameter( "@DeviceName", SqlDbType.NChar, 50);
					parDeviceName.Value = sTransmitterName.Trim();

					SqlParameter parExistCredit = new SqlParameter( "@ExistCredit", SqlDbType.BigInt );
					parExistCredit.Value = lExistCredit;
					parExistCredit.Direction = ParameterDirection.Output;

					SqlParameter parExistCreditDecimal = new SqlParameter( "@ExistCreditDecimal", SqlDbType.SmallInt );
					parExistCreditDecimal.Value = shExistCreditDecimal;
					parExistCreditDecimal.Direction = ParameterDirection.Output;

					SqlParameter parPasswordNeeded = new SqlParameter( "@PasswordNeeded", SqlDbType.Bit );
					parPasswordNeeded.Value = bPasswordNeeded;
					parPasswordNeeded.Direction = ParameterDirection.Output;

					SqlParameter parFingerPrintNeeded = new SqlParameter( "@FingerPrintNeeded", SqlDbType.Bit );
					parFingerPrintNeeded.Value = bFingerPrintNeeded;
					parFingerPrintNeeded.Direction = ParameterDirection.Output;

					SqlParameter parResponse = new SqlParameter( "@Response", SqlDbType.TinyInt );
					parResponse.Value = byResponse;
					parResponse.Direction = ParameterDirection.Output;

					SqlParameter[] parParameters = new SqlParameter[] {
						parCardID, 
						parYear, 
						parMonth, 
						parDay, 
						parHour, 
						parMinute, 
						parSecond, 
						parChange,
						parDecimal,
						parReaderType,
						parJustStore,
						parDeviceName,
						parExistCredit,
						parExistCreditDecimal,
						parPasswordNeeded,
						parFingerPrintNeeded,
						parResponse
					};

					DatabaseManager.SqlHelper.ExecuteNonQuery( sConnection, CommandType.StoredProcedure, "sp_InsertElectronicPurseCardData;1", parParameters );
					Application.DoEvents();

					// These unboxing casts need non-NULL outputs of exactly these types. A NULL
					// output throws, and the catch logs it, leaving bResult false and skipping the
					// image slot reset.
					lExistCredit				= (long) parExistCredit.Value;
					shExistCreditDecimal		= (short) parExistCreditDecimal.Value;
					bPasswordNeeded				= (bool) parPasswordNeeded.Value;
					bFingerPrintNeeded			= (bool) parFingerPrintNeeded.Value;
					byResponse					= (byte) parResponse.Value;

					// True means the procedure ran and every output was read. Whether the purse
					// change was accepted is carried by byResponse.
					bResult = true;
				}
				catch( System.Data.SqlClient.SqlException eException )
				{
					// A duplicate key (error 2627) is reported back as bRecordExist instead of
					// being logged. The purse outputs keep the values they had before the call.
					if( eException.Number == 2627 )
					{
						bRecordExist = true;
					}
					else
					{
						PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
						cSQLConsole.Write( sConnection, "RequestElectronicPurseAccountFromDatabase", eException.Message );
					}
				}
				catch( Exception eException )
				{
					PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
					cSQLConsole.Write( sConnection, "RequestElectronicPurseAccountFromDatabase", eException.Message );
				}
				finally
				{
					#region Reset_Image_Collection
					// The purse slot is reset only after a successful call, using the same
					// remove-then-add pattern as the in/out slot.
					if( bResult )
					{
						try
						{
							bool bFind = false;
							SImageRecord sImageRecord = new SImageRecord();

							for( int i = 0; i < aImageData_ElectronicPurse.Count; i ++ )
							{
								sImageRecord = (SImageRecord) aImageData_ElectronicPurse[i];

								if( sImageRecord.lCardID == lCardID )
								{
									bFind = true;
									break;
								}
							}
						
							if( bFind )
							{
								aImageData_ElectronicPurse.Remove( sImageRecord );
							}

							SImageRecord sNewImageRecord = new SImageRecord();
							sNewImageRecord.lCardID = lCardID;
							sNewImageRecord.aImage = new CalroVia.CARRAYLIST();
							aImageData_ElectronicPurse.Add( sNewImageRecord );
						}
						catch( System.Exception eException )
						{
							PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
							cSQLConsole.Write( sConnection, "RequestElectronicPurseAccountFromDatabase", eException.Message );
						}
					}
					#endregion
				}
				#endregion
			}

			return bResult;
		}

		/// <summary>
		/// Checks a card's password against sp_SelectElectronicPurseCardData;2 and reads back
		/// whether a password or fingerprint is still needed, along with a response code. True only
		/// means the call completed and its outputs were read.
		/// </summary>
		private bool IsElectronicPursePasswordOrFingerPrintNeeded(
			long lCardID, 
			ushort usPassword, 
			ref bool bPasswordNeeded,
			ref bool bFingerPrintNeeded, 
			ref byte byResponse )
		{
			bool bResult = false;

			if( ( sConnectionString != null ) &&
				( sConnectionString.Length > 0 ) )
			{
				#region Restore_Information_To_Database
				string sConnection = sConnectionString.Replace( "master", "dbDataCenter" );

				try
				{
					SqlParameter parCardID = new SqlParameter( "@CardID", SqlDbType.BigInt );
					parCardID.Value = lCardID;
					
					// The 16-bit password goes into the last two bytes of a zeroed 50-byte buffer,
					// high byte first. For example, 0x1234 gives aPassword[48] = 0x12 and
					// aPassword[49] = 0x34, with the other 48 bytes left as 0.
					byte[] aPassword = new byte[50];
					aPassword[48] = (byte) ( usPassword >> 0x08 );
					aPassword[49] = (byte) usPassword;
					
					// The size of 50 matches the buffer built above, so the whole array is sent as
					// Binary(50).
					SqlParameter parPassword = new SqlParameter( "@Password", SqlDbType.Binary, 50);
					parPassword.Value = aPassword;

					SqlParameter parPasswordNeeded = new SqlParameter( "@PasswordNeeded", SqlDbType.Bit );
					parPasswordNeeded.Value = bPasswordNeeded;
					parPasswordNeeded.Direction = ParameterDirection.Output;

					SqlParameter parFingerPrintNeeded = new SqlParameter( "@FingerPrintNeeded", SqlDbType.Bit );
					parFingerPrintNeeded.Value = bFingerPrintNeeded;
					parFingerPrintNeeded.Direction = ParameterDirection.Output;

					SqlParameter parResponse = new SqlParameter( "@Response", SqlDbType.TinyInt );
					parResponse.Value = byResponse;
					parResponse.Direction = ParameterDirection.Output;

					SqlParameter[] parParameters = new SqlParameter[] {
						parCardID, 
						parPassword,
						parPasswordNeeded,
						parFingerPrintNeeded,
						parResponse
					};

					DatabaseManager.SqlHelper.ExecuteNonQuery( sConnection, CommandType.StoredProcedure, "sp_SelectElectronicPurseCardData;2", parParameters );
					Application.DoEvents();

					// As in the purse request, a NULL output would make these casts throw. That
					// case is logged and returns false.
					bPasswordNeeded				= (bool) parPasswordNeeded.Value;
					bFingerPrintNeeded			= (bool) parFingerPrintNeeded.Value;
					byResponse					= (byte) parResponse.Value;

					bResult = true;
				}
				catch( System.Exception eException )
				{
					PADataCenterCommon.CSQLConsole cSQLConsole = new PADataCenterCommon.CSQLConsole();
					cSQLConsole.Write( sConnection, "IsElectronicPursePasswordOrFingerPrintNeeded", eException.Message );
				}
				#endregion
			}

			return bResult;
		}
		#endregion

	}
}

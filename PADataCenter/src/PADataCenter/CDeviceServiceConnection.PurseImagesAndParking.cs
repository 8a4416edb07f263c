/*
 * Moves electronic purse and parking card data between the device service and the dbDataCenter SQL
 * Server database through stored procedures. Each method turns sConnectionString into a
 * data-center connection string, builds SqlParameters, runs one procedure through
 * SqlHelper.ExecuteNonQuery, and copies output values back into its ref arguments. On any
 * exception the error is written through CSQLConsole and the method returns false. Three lists on
 * the class are shared: aImageData_ElectronicPurse holds per-card image chunks until an image is
 * complete, aImageData_Parking gets a fresh empty record for a card after each successful parking
 * request, and aDeviceProperty maps transmitter IDs to device names. If sConnectionString is null
 * or empty, every method returns false without touching the database.
 */
using System;
using System.ServiceProcess;

using System.Configuration.Install;
using System.Drawing;
using System.Management;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Principal;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using System.Net.Sockets;
using System.Net.NetworkInformation;
using DatabaseManager;
using PADataCenterCommon;
using CalroVia;

namespace PADataCenter
{
    public partial class CDeviceServiceConnection
    {
        /// <summary>
        /// Adds one received chunk of a purse card's captured image to that card's pending record
        /// in aImageData_ElectronicPurse. Once enough chunks are present, it joins them and inserts
        /// the whole image with the card ID and timestamp. It returns true only when the image was
        /// complete and the procedure's return value is 1. A chunk that does not complete its image
        /// returns false, so false alone does not mean an error. byTransactionType is accepted but
        /// not read here.
        /// </summary>
        private bool RestoreElectronicPurseCapturedImageToDatabase(byte byTransactionType,
            long lCardID,
            byte byYear,
            byte byMonth,
            byte byDay,
            byte byHour,
            byte byMinute,
            byte bySecond,
            byte byCapturedImageTotal,
            byte byCapturedImageCounter,
            CARRAYLIST aCapturedImage)
        {
            bool bReturn = false;

            // With no connection string the chunk is not stored either, so it is lost and the
            // pending record does not grow.
            if (sConnectionString != null && sConnectionString.Length > 0)
            {
                // Every occurrence of "master" is replaced, which points the connection at the
                // data-center database. For example "Initial Catalog=master" becomes "Initial
                // Catalog=dbDataCenter".
                string sConnectionString_Cloned = sConnectionString.Replace("master", "dbDataCenter");
                // Stays null unless the image is complete, and the database step runs only in that
                // case.
                CARRAYLIST aElectronicPurseCapturedImage = null;
                #region Assemble Captured Image
                try
                {
                    // A linear search on lCardID in which the first matching record wins. SData is
                    // reassigned on each pass, so bFound is what tells a real match apart from the
                    // last record visited.
                    bool bFound = false;
                    SImageRecord SData = new SImageRecord();
                    for (Int32 nIndex = 0; nIndex < aImageData_ElectronicPurse.Count; nIndex++)
                    {
                        SData = (SImageRecord)aImageData_ElectronicPurse[nIndex];
                        if (SData.lCardID == lCardID)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    // When no record exists for this card, the chunk is dropped and the method
                    // returns false without any database call.
                    if (bFound)
                    {
                        SImageData SIntermediateData;
                        SIntermediateData.bProcceed = false;
                        // The device's chunk counter is stored as the chunk's index, and the chunk
                        // bytes are copied out of aCapturedImage.
                        SIntermediateData.byIndex = byCapturedImageCounter;
                        SIntermediateData.byImage = aCapturedImage.ReadAllToByte();
                        SData.AddPiece(SIntermediateData);
                        // The image counts as complete once the number of stored chunks reaches
                        // the total the device announced. Chunks are joined in byIndex order.
                        if (SData.aImage.Count >= byCapturedImageTotal)
                        {
                            // Worked example: with byCapturedImageTotal = 3, the first two calls
                            // only store chunks and return false. On the third call the count
                            // reaches 3, the chunks are concatenated here, and the insert runs. If
                            // the total is 0, the first chunk already completes the image.
                            aElectronicPurseCapturedImage = new CARRAYLIST();
                            for (Int32 nImageIndex = 0; nImageIndex < SData.aImage.Count; nImageIndex++)
                            {
                                SIntermediateData = (SImageData)SData.aImage[nImageIndex];
                                if (!SIntermediateData.bProcceed)
                                {
                                    aElectronicPurseCapturedImage.AddRange(SIntermediateData.byImage);
                                    SIntermediateData.bProcceed = true;
                                }
                            }
                            // The pending record is removed as soon as the image is assembled,
                            // before the insert runs. If the insert then fails, the chunks are no
                            // longer kept and a later chunk for this card finds no record.
                            aImageData_ElectronicPurse.Remove(SData);
                            bReturn = true;
                        }
                    }
                }
                catch (Exception ee)
                {
                    CSQLConsole consoleObj = new CSQLConsole();
                    consoleObj.Write(sConnectionString_Cloned, "RestoreElectronicPurseCapturedImageToDatabase", ee.Message);
                }
                #endregion
                #region Restore to, database
                if (bReturn)
                {
                    // Reset so that the result now reflects the database insert rather than the
                    // assembly step.
                    bReturn = false;
                    Int32 nResult = 0;
                    try
                    {
                        SqlParameter sparCardID = new SqlParameter("@CardID", SqlDbType.BigInt);
                        sparCardID.Value = lCardID;

                        SqlParameter sparYear = new SqlParameter("@Year", SqlDbType.TinyInt);
                        sparYear.Value = byYear;

                        SqlParameter sparMonth = new SqlParameter("@Month", SqlDbType.TinyInt);
                        sparMonth.Value = byMonth;

                        SqlParameter sparDay = new SqlParameter("@Day", SqlDbType.TinyInt);
                        sparDay.Value = byDay;

                        SqlParameter sparHour = new SqlParameter("@Hour", SqlDbType.TinyInt);
                        sparHour.Value = byHour;

                        SqlParameter sparMinute = new SqlParameter("@Minute", SqlDbType.TinyInt);
                        sparMinute.Value = byMinute;

                        SqlParameter sparSecond = new SqlParameter("@Second", SqlDbType.TinyInt);
                        sparSecond.Value = bySecond;

                        SqlParameter sparCapturedImage = new SqlParameter("@CapturedImage", SqlDbType.Image);
                        // The assembled chunk list is flattened into one byte array and sent as an
                        // SQL image value.
                        sparCapturedImage.Value = aElectronicPurseCapturedImage.ReadAllToByte();

                        SqlParameter sparResult = new SqlParameter("@Result", SqlDbType.Int);
                        sparResult.Value = nResult;
                        // A ReturnValue parameter receives the stored procedure's RETURN code. The
                        // 0 set just above is replaced when the call completes.
                        sparResult.Direction = ParameterDirection.ReturnValue;

                        SqlParameter[] sParameters1 = new SqlParameter[] { sparCardID, sparYear, sparMonth, sparDay, sparHour, sparMinute, sparSecond, sparCapturedImage, sparResult };

                        // In SQL Server, the ";2" suffix selects procedure number 2 in the
                        // sp_InsertElectronicPurseCardData group. The IP-camera path below calls
                        // the same numbered procedure when it replaces an image.
                        SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, "sp_InsertElectronicPurseCardData;2", sParameters1);
                        // Processes pending Windows messages on the calling thread before the
                        // result is read.
                        System.Windows.Forms.Application.DoEvents();

                        // Only a RETURN code of exactly 1 counts as success. Any other value
                        // leaves the method returning false without logging anything.
                        if (((Int32)sparResult.Value) == 1)
                            bReturn = true;
                    }
                    catch (Exception ee)
                    {
                        CSQLConsole consoleObj = new CSQLConsole();
                        consoleObj.Write(sConnectionString_Cloned, "RestoreElectronicPurseCapturedImageToDatabase", ee.Message);
                    }
                }
                #endregion
            }

            return bReturn;
        }

        /// <summary>
        /// Looks up the holder's first and last name and a response code for a purse card through
        /// an output-only procedure call. It returns true when the call and the conversions
        /// succeed, whatever response code comes back. If an exception occurs, the ref arguments
        /// keep the values they had on entry.
        /// </summary>
        private bool RequestElectronicPurseCardInformation(long lCardID,
            ref string sFirstName,
            ref string sLastName,
            ref byte byResponse)
        {
            bool bReturn = false;

            if (sConnectionString != null && sConnectionString.Length > 0)
            {
                string sConnectionString_Cloned = sConnectionString.Replace("master", "dbDataCenter");
                #region Request from database
                try
                {
                    SqlParameter sparCardID = new SqlParameter("@CardID", SqlDbType.BigInt);
                    sparCardID.Value = lCardID;

                    // NChar(16) is fixed width, so returned names come back padded with spaces,
                    // which the Trim calls below remove.
                    SqlParameter sparFirstName = new SqlParameter("@FirstName", SqlDbType.NChar, 16);
                    sparFirstName.Value = sFirstName;
                    // With Output direction, the value assigned from the ref argument is not sent
                    // to the procedure. It is overwritten by the value the procedure writes.
                    sparFirstName.Direction = ParameterDirection.Output;

                    SqlParameter sparLastName = new SqlParameter("@LastName", SqlDbType.NChar, 16);
                    sparLastName.Value = sLastName;
                    sparLastName.Direction = ParameterDirection.Output;

                    SqlParameter sparResponse = new SqlParameter("@Response", SqlDbType.TinyInt);
                    sparResponse.Value = byResponse;
                    sparResponse.Direction = ParameterDirection.Output;

                    SqlParameter[] sParameters1 = new SqlParameter[] { sparCardID, sparFirstName, sparLastName, sparResponse };

                    SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, "sp_SelectElectronicPurseCardInformation;1", sParameters1);
                    System.Windows.Forms.Application.DoEvents();

                    // A NULL name from the database arrives as DBNull, whose ToString() is an
                    // empty string, so a missing name yields "" rather than an exception.
                    sFirstName = sparFirstName.Value.ToString().Trim();
                    sLastName = sparLastName.Value.ToString().Trim();

                    // The direct cast requires a non-NULL tinyint. If the procedure leaves
                    // @Response NULL, the cast throws and the method logs the error and returns
                    // false, even though the names were already updated.
                    byResponse = (byte)sparResponse.Value;

                    bReturn = true;
                }
                catch (Exception ee)
                {
                    CSQLConsole consoleObj = new CSQLConsole();
                    consoleObj.Write(sConnectionString_Cloned, "RequestElectronicPurseCardInformation", ee.Message);
                }
                #endregion
            }

            return bReturn;
        }

        /// <summary>
        /// Stores an image captured by an IP camera for a purse card. When bReplaceCapturedImage is
        /// true it uses the same numbered procedure as the chunked path, and the camera name is not
        /// passed. Otherwise it calls the per-camera image procedure with sCameraName. The method
        /// returns true when the procedure returns 1. bRecordExist reports a duplicate-key
        /// rejection separately from other failures. byTransactionType is not read here.
        /// </summary>
        private bool RestoreElectronicPurseCapturedImageFromIPCameraToDatabase(byte byTransactionType,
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
            ref bool bRecordExist)
        {
            bool bReturn = false;
            // Cleared before anything else, so the caller never sees a stale true, even when the
            // connection string is empty.
            bRecordExist = false;

            if (sConnectionString != null && sConnectionString.Length > 0)
            {
                string sConnectionString_Cloned = sConnectionString.Replace("master", "dbDataCenter");
                #region Restore to database
                Int32 nResult = 0;
                try
                {
                    SqlParameter sparCardID = new SqlParameter("@CardID", SqlDbType.BigInt);
                    sparCardID.Value = lCardID;

                    SqlParameter sparYear = new SqlParameter("@Year", SqlDbType.TinyInt);
                    sparYear.Value = byYear;

                    SqlParameter sparMonth = new SqlParameter("@Month", SqlDbType.TinyInt);
                    sparMonth.Value = byMonth;

                    SqlParameter sparDay = new SqlParameter("@Day", SqlDbType.TinyInt);
                    sparDay.Value = byDay;

                    SqlParameter sparHour = new SqlParameter("@Hour", SqlDbType.TinyInt);
                    sparHour.Value = byHour;

                    SqlParameter sparMinute = new SqlParameter("@Minute", SqlDbType.TinyInt);
                    sparMinute.Value = byMinute;

                    SqlParameter sparSecond = new SqlParameter("@Second", SqlDbType.TinyInt);
                    sparSecond.Value = bySecond;

                    SqlParameter sparCameraName = new SqlParameter("@CameraName", SqlDbType.NChar, 50);
                    // sCameraName is trimmed even on the replace path where it is not sent, so a
                    // null name throws here and ends in the general catch.
                    sparCameraName.Value = sCameraName.Trim();

                    SqlParameter sparCapturedImage = new SqlParameter("@CapturedImage", SqlDbType.Image);
                    // MemoryStream.ToArray copies the whole stream content whatever the current
                    // Position is, so the caller does not need to rewind the stream.
                    sparCapturedImage.Value = streamData.ToArray();

                    SqlParameter sparResult = new SqlParameter("@Result", SqlDbType.Int);
                    sparResult.Value = nResult;
                    sparResult.Direction = ParameterDirection.ReturnValue;

                    // The two branches differ only in the procedure called and in whether
                    // @CameraName is included. Both read the same @Result return code afterwards.
                    if (bReplaceCapturedImage)
                    {
                        SqlParameter[] sParameters1 = new SqlParameter[] { sparCardID, sparYear, sparMonth, sparDay, sparHour, sparMinute, sparSecond, sparCapturedImage, sparResult };

                        SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, "sp_InsertElectronicPurseCardData;2", sParameters1);
                    }
                    else
                    {
                        SqlParameter[] sParameters1 = new SqlParameter[] { sparCardID, sparYear, sparMonth, sparDay, sparHour, sparMinute, sparSecond, sparCameraName, sparCapturedImage, sparResult };

                        SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, "sp_InsertElectronicPurseCardImage;1", sParameters1);
                    }
                    System.Windows.Forms.Application.DoEvents();

                    // As in the chunked path, only a RETURN code of 1 counts as success. A
                    // duplicate key instead surfaces as the SqlException handled below.
                    if (((Int32)sparResult.Value) == 1)
                        bReturn = true;
                }
                catch (SqlException sExp)
                {
                    // A duplicate key (error 2627) is treated as "the record already exists". It
                    // sets bRecordExist and is not logged. Any other SqlException is logged.
                    if (sExp.Number == 2627)
                        bRecordExist = true;
                    else
                    {
                        CSQLConsole consoleObj = new CSQLConsole();
                        consoleObj.Write(sConnectionString_Cloned, "RestoreElectronicPurseCapturedImageFromIPCameraToDatabase", sExp.Message);
                    }
                }
                catch (Exception ee)
                {
                    CSQLConsole consoleObj = new CSQLConsole();
                    consoleObj.Write(sConnectionString_Cloned, "RestoreElectronicPurseCapturedImageFromIPCameraToDatabase", ee.Message);

                }
                #endregion
            }

            return bReturn;
        }

        private bool RequestParkingPlaceFromDatabase(UInt16 usTransmitterID,
            long lCardID,
            byte byYear,
            byte byMonth,
            byte byDay,
            byte byHour,
            byte byMinute,
            byte bySecond,
            UInt16 usUserCode,
            Int16 shCarTypeCode,
            Int16 shCarNameCode,
            Int16 shCarColorCode,
            Int16 shCarCityCode,
            string sCarNumber,
            string sCarExtraNumber,
            byte byReaderType,
            bool bJustStore,
            ref byte byResponse)
        {
            bool bReturn = false;
            // Used when no entry in aDeviceProperty has the transmitter's ID, so the procedure
            // always receives some device name.
            String sDeviceName = "Unknown";
            // A linear search on usDeviceID in which the first match wins. Window messages are
            // pumped on each pass, so events can be handled while the list is scanned.
            for (Int32 nDeviceIndex = 0; nDeviceIndex < aDeviceProperty.Count; nDeviceIndex++)
            {
                SDeviceProperty SData = (SDeviceProperty)aDeviceProperty[nDeviceIndex];
                System.Windows.Forms.Application.DoEvents();
                if (SData.usDeviceID == usTransmitterID)
                {
                    System.Windows.Forms.Application.DoEvents();
                    sDeviceName = SData.sDeviceName;
                    break;
                }
            }

            // The device lookup above has already run even when this check fails and nothing is
            // sent.
            if (sConnectionString != null && sConnectionString.Length > 0)
            {
                string sConnectionString_Cloned = sConnectionString.Replace("master", "dbDataCenter");
                #region Request from database
                try
                {
                    SqlParameter sparCardID = new SqlParameter("@CardID", SqlDbType.BigInt);
                    sparCardID.Value = lCardID;

                    SqlParameter sparYear = new SqlParameter("@Year", SqlDbType.TinyInt);
                    sparYear.Value = byYear;

                    SqlParameter sparMonth = new SqlParameter("@Month", SqlDbType.TinyInt);
                    sparMonth.Value = byMonth;

                    SqlParameter sparDay = new SqlParameter("@Day", SqlDbType.TinyInt);
                    sparDay.Value = byDay;

                    SqlParameter sparHour = new SqlParameter("@Hour", SqlDbType.TinyInt);
                    sparHour.Value = byHour;

                    SqlParameter sparMinute = new SqlParameter("@Minute", SqlDbType.TinyInt);
                    sparMinute.Value = byMinute;

                    SqlParameter sparSecond = new SqlParameter("@Second", SqlDbType.TinyInt);
                    sparSecond.Value = bySecond;

                    SqlParameter sparUserCode = new SqlParameter("@UserCode", SqlDbType.SmallInt);
                    sparUserCode.Value = usUserCode;

                    SqlParameter sparCarTypeCode = new SqlParameter("@CarTypeCode", SqlDbType.SmallInt);
                    sparCarTypeCode.Value = shCarTypeCode;

                    SqlParameter sparCarNameCode = new SqlParameter("@CarNameCode", SqlDbType.SmallInt);
                    sparCarNameCode.Value = shCarNameCode;

                    SqlParameter sparCarColorCode = new SqlParameter("@ColorCode", SqlDbType.SmallInt);
                    sparCarColorCode.Value = shCarColorCode;

                    SqlParameter sparCarCityCode = new SqlParameter("@CityCode", SqlDbType.SmallInt);
                    sparCarCityCode.Value = shCarCityCode;

                    SqlParameter sparCarNumber = new SqlParameter("@CarNumber", SqlDbType.NChar, 10);
                    // Both plate strings are trimmed before sending, so a null sCarNumber or
                    // sCarExtraNumber throws, is logged, and makes the method return false.
                    sparCarNumber.Value = sCarNumber.Trim();

                    SqlParameter sparCarExtraNumber = new SqlParameter("@CarExtraNumber", SqlDbType.NChar, 10);
                    sparCarExtraNumber.Value = sCarExtraNumber.Trim();

                    SqlParameter sparReaderType = new SqlParameter("@ReaderType", SqlDbType.TinyInt);
                    sparReaderType.Value = byReaderType;

                    SqlParameter sparJustStore = new SqlParameter("@JustStore", SqlDbType.Bit);
                    // The bool maps to an SQL bit. How JustStore changes the procedure's behaviour
                    // is decided inside sp_InsertParkingCardData1.
                    sparJustStore.Value = bJustStore;

                    SqlParameter sparDeviceName = new SqlParameter("@DeviceName", SqlDbType.NChar, 50);
                    sparDeviceName.Value = sDeviceName.Trim();

                    SqlParameter sparResponse = new SqlParameter("@Response", SqlDbType.TinyInt);
                    sparResponse.Value = byResponse;
                    sparResponse.Direction = ParameterDirection.Output;

                    SqlParameter[] sParameters1 = new SqlParameter[] { sparCardID, sparYear, sparMonth, sparDay, sparHour, sparMinute, sparSecond, sparUserCode, sparCarColorCode, sparCarTypeCode, sparCarNameCode, sparCarCityCode, sparCarNumber, sparCarExtraNumber, sparReaderType, sparJustStore, sparDeviceName, sparResponse };

                    SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, "sp_InsertParkingCardData1", sParameters1);
                    System.Windows.Forms.Application.DoEvents();

                    // @Response must come back non-NULL. A NULL makes the cast throw, so bReturn
                    // stays false and the image record reset in the finally block is skipped.
                    byResponse = (byte)sparResponse.Value;

                    bReturn = true;
                }
                catch (Exception ee)
                {
                    CSQLConsole consoleObj = new CSQLConsole();
                    consoleObj.Write(sConnectionString_Cloned, "RequestParkingPlaceFromDatabase", ee.Message);
                }
                finally
                {
                    // The finally block runs after the try or the catch, but the reset happens
                    // only when the database step succeeded.
                    if (bReturn)
                    {
                        try
                        {
                            // Any existing record for this card is removed, and then a new one
                            // with an empty image list is appended. Chunks gathered earlier for
                            // the card are discarded, and this path never leaves two records for
                            // the same card.
                            bool bFound = false;
                            SImageRecord SData = new SImageRecord();
                            for (Int32 nIndex = 0; nIndex < aImageData_Parking.Count; nIndex++)
                            {
                                SData = (SImageRecord)aImageData_Parking[nIndex];
                                if (SData.lCardID == lCardID)
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                            if (bFound)
                                aImageData_Parking.Remove(SData);

                            SImageRecord SImage;
                            SImage.lCardID = lCardID;
                            SImage.aImage = new CARRAYLIST();
                            aImageData_Parking.Add(SImage);
                        }
                        catch (Exception ee)
                        {
                            // A failure here is logged but does not change the true result,
                            // because the database step has already succeeded.
                            CSQLConsole consoleObj = new CSQLConsole();
                            consoleObj.Write(sConnectionString_Cloned, "RequestParkingPlaceFromDatabase", ee.Message);
                        }
                    }
                }
                #endregion
            }

            return bReturn;
        }

        /// <summary>
        /// Records a parking card read and gets back the billing details: stay duration, change
        /// with its decimal count, and for both the parking and the purse account the existing
        /// credit, its decimal count, and the password and fingerprint flags. Three response bytes
        /// are also returned. On success it resets the card's pending parking image record, in the
        /// same way as RequestParkingPlaceFromDatabase. It returns true only when every output
        /// value was converted.
        /// </summary>
        private bool RequestParkingAccountFromDatabase(UInt16 usTransmitterID,
            long lCardID,
            byte byYear,
            byte byMonth,
            byte byDay,
            byte byHour,
            byte byMinute,
            byte bySecond,
            UInt16 usUserCode,
            byte byReaderType,
            bool bJustStore,
            ref Int32 nDuration,
            ref Int64 lChange,
            ref Int16 shDecimal,
            ref Int64 lExistCredit_PK,
            ref Int16 shExistCreditDecimal_PK,
            ref bool bPasswordNeeded_PK,
            ref bool bFingerPrintNeeded_PK,
            ref Int64 lExistCredit_EP,
            ref Int16 shExistCreditDecimal_EP,
            ref bool bPasswordNeeded_EP,
            ref bool bFingerPrintNeeded_EP,
            ref byte byResponse,
            ref byte byResponseCreditParking,
            ref byte byResponseCreditElectronicPurse)
        {
            // Same device-name lookup as in RequestParkingPlaceFromDatabase, with "Unknown" as the
            // fallback when no transmitter ID matches.
            bool bReturn = false;
            String sDeviceName = "Unknown";
            for (Int32 nDeviceIndex = 0; nDeviceIndex < aDeviceProperty.Count; nDeviceIndex++)
            {
                SDeviceProperty SData = (SDeviceProperty)aDeviceProperty[nDeviceIndex];
                System.Windows.Forms.Application.DoEvents();
                if (SData.usDeviceID == usTransmitterID)
                {
                    System.Windows.Forms.Application.DoEvents();
                    sDeviceName = SData.sDeviceName;
                    break;
                }
            }

            if (sConnectionString != null && sConnectionString.Length > 0)
            {
                string sConnectionString_Cloned = sConnectionString.Replace("master", "dbDataCenter");
                #region Request from database
                try
                {
                    SqlParameter sparCardID = new SqlParameter("@CardID", SqlDbType.BigInt);
                    sparCardID.Value = lCardID;

                    SqlParameter sparYear = new SqlParameter("@Year", SqlDbType.TinyInt);
                    sparYear.Value = byYear;

                    SqlParameter sparMonth = new SqlParameter("@Month", SqlDbType.TinyInt);
                    sparMonth.Value = byMonth;

                    SqlParameter sparDay = new SqlParameter("@Day", SqlDbType.TinyInt);
                    sparDay.Value = byDay;

                    SqlParameter sparHour = new SqlParameter("@Hour", SqlDbType.TinyInt);
                    sparHour.Value = byHour;

                    SqlParameter sparMinute = new SqlParameter("@Minute", SqlDbType.TinyInt);
                    sparMinute.Value = byMinute;

                    SqlParameter sparSecond = new SqlParameter("@Second", SqlDbType.TinyInt);
                    sparSecond.Value = bySecond;

                    SqlParameter sparUserCode = new SqlParameter("@UserCode", SqlDbType.SmallInt);
                    sparUserCode.Value = usUserCode;

                    SqlParameter sparReaderType = new SqlParameter("@ReaderType", SqlDbType.TinyInt);
                    sparReaderType.Value = byReaderType;

                    SqlParameter sparJustStore = new SqlParameter("@JustStore", SqlDbType.Bit);
                    sparJustStore.Value = bJustStore;

                    SqlParameter sparDeviceName = new SqlParameter("@DeviceName", SqlDbType.NChar, 50);
                    sparDeviceName.Value = sDeviceName.Trim();

                    // Every parameter from here to @ResponseCreditElectronicPurse is output-only.
                    // Their starting values come from the ref arguments but are overwritten by the
                    // procedure.
                    SqlParameter sparStayDurarion = new SqlParameter("@StayDuration", SqlDbType.Int);
                    sparStayDurarion.Value = nDuration;
                    sparStayDurarion.Direction = ParameterDirection.Output;

                    SqlParameter sparChange = new SqlParameter("@Change", SqlDbType.BigInt);
                    sparChange.Value = lChange;
                    sparChange.Direction = ParameterDirection.Output;

                    SqlParameter sparDecimal = new SqlParameter("@Decimal", SqlDbType.SmallInt);
                    sparDecimal.Value = shDecimal;
                    sparDecimal.Direction = ParameterDirection.Output;

                    SqlParameter spar_PK_ExistCredit = new SqlParameter("@PK_ExistCredit", SqlDbType.BigInt);
                    spar_PK_ExistCredit.Value = lExistCredit_PK;
                    spar_PK_ExistCredit.Direction = ParameterDirection.Output;

                    SqlParameter spar_PK_ExistCreditDecimal = new SqlParameter("@PK_ExistCreditDecimal", SqlDbType.SmallInt);
                    spar_PK_ExistCreditDecimal.Value = shExistCreditDecimal_PK;
                    spar_PK_ExistCreditDecimal.Direction = ParameterDirection.Output;

                    SqlParameter spar_PK_PasswordNeeded = new SqlParameter("@PK_PasswordNeeded", SqlDbType.Bit);
                    spar_PK_PasswordNeeded.Value = bPasswordNeeded_PK;
                    spar_PK_PasswordNeeded.Direction = ParameterDirection.Output;

                    SqlParameter spar_PK_FingerPrintNeeded = new SqlParameter("@PK_FingerPrintNeeded", SqlDbType.Bit);
                    spar_PK_FingerPrintNeeded.Value = bFingerPrintNeeded_PK;
                    spar_PK_FingerPrintNeeded.Direction = ParameterDirection.Output;

                    SqlParameter spar_EP_ExistCredit = new SqlParameter("@EP_ExistCredit", SqlDbType.BigInt);
                    spar_EP_ExistCredit.Value = lExistCredit_EP;
                    spar_EP_ExistCredit.Direction = ParameterDirection.Output;

                    SqlParameter spar_EP_ExistCreditDecimal = new SqlParameter("@EP_ExistCreditDecimal", SqlDbType.SmallInt);
                    spar_EP_ExistCreditDecimal.Value = shExistCreditDecimal_EP;
                    spar_EP_ExistCreditDecimal.Direction = ParameterDirection.Output;

                    SqlParameter spar_EP_PasswordNeeded = new SqlParameter("@EP_PasswordNeeded", SqlDbType.Bit);
                    spar_EP_PasswordNeeded.Value = bPasswordNeeded_EP;
                    spar_EP_PasswordNeeded.Direction = ParameterDirection.Output;

                    SqlParameter spar_EP_FingerPrintNeeded = new SqlParameter("@EP_FingerPrintNeeded", SqlDbType.Bit);
                    spar_EP_FingerPrintNeeded.Value = bFingerPrintNeeded_EP;
                    spar_EP_FingerPrintNeeded.Direction = ParameterDirection.Output;

                    SqlParameter sparResponse = new SqlParameter("@Response", SqlDbType.TinyInt);
                    sparResponse.Value = byResponse;
                    sparResponse.Direction = ParameterDirection.Output;

                    SqlParameter sparResponseCreditParking = new SqlParameter("@ResponseCreditParking", SqlDbType.TinyInt);
                    sparResponseCreditParking.Value = byResponseCreditParking;
                    sparResponseCreditParking.Direction = ParameterDirection.Output;

                    SqlParameter sparResponseCreditElectronicPurse = new SqlParameter("@ResponseCreditElectronicPurse", SqlDbType.TinyInt);
                    sparResponseCreditElectronicPurse.Value = byResponseCreditElectronicPurse;
                    sparResponseCreditElectronicPurse.Direction = ParameterDirection.Output;

                    SqlParameter[] sParameters1 = new SqlParameter[] { sparCardID, sparYear, sparMonth, sparDay, sparHour, sparMinute, sparSecond, sparUserCode, sparReaderType, sparJustStore, sparDeviceName, sparStayDurarion, sparChange, sparDecimal, spar_PK_ExistCredit, spar_PK_ExistCreditDecimal, spar_PK_PasswordNeeded, spar_PK_FingerPrintNeeded, spar_EP_ExistCredit, spar_EP_ExistCreditDecimal, spar_EP_PasswordNeeded, spar_EP_FingerPrintNeeded, sparResponse, sparResponseCreditParking, sparResponseCreditElectronicPurse };

                    SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, "sp_InsertParkingCardData2", sParameters1);
                    System.Windows.Forms.Application.DoEvents();

                    // The outputs are copied back one after another with direct casts. If any of
                    // them is NULL, the cast throws part-way through: the ref arguments before it
                    // are already updated, the later ones keep their entry values, and the method
                    // returns false.
                    nDuration = (Int32)sparStayDurarion.Value;
                    lChange = (Int64)sparChange.Value;
                    shDecimal = (Int16)sparDecimal.Value;
                    lExistCredit_PK = (Int64)spar_PK_ExistCredit.Value;
                    shExistCreditDecimal_PK = (Int16)spar_PK_ExistCreditDecimal.Value;
                    bPasswordNeeded_PK = (bool)spar_PK_PasswordNeeded.Value;
                    bFingerPrintNeeded_PK = (bool)spar_PK_FingerPrintNeeded.Value;
                    lExistCredit_EP = (Int64)spar_EP_ExistCredit.Value;
                    shExistCreditDecimal_EP = (Int16)spar_EP_ExistCreditDecimal.Value;
                    bPasswordNeeded_EP = (bool)spar_EP_PasswordNeeded.Value;
                    bFingerPrintNeeded_EP = (bool)spar_EP_FingerPrintNeeded.Value;


                    // The three response bytes are converted last, so a NULL in any earlier output
                    // prevents them from being updated.
                    byResponse = (byte)sparResponse.Value;
                    byResponseCreditParking = (byte)sparResponseCreditParking.Value;
                    byResponseCreditElectronicPurse = (byte)sparResponseCreditElectronicPurse.Value;

                    bReturn = true;
                }
                catch (Exception ee)
                {
                    CSQLConsole consoleObj = new CSQLConsole();
                    consoleObj.Write(sConnectionString_Cloned, "RequestParkingAccountFromDatabase", ee.Message);
                }
                finally
                {
                    // Runs only after every output above converted. It discards any pending
                    // parking image chunks for this card and starts an empty record.
                    if (bReturn)
                    {
                        try
                        {
                            bool bFound = false;
                            SImageRecord SData = new SImageRecord();
                            for (Int32 nIndex = 0; nIndex < aImageData_Parking.Count; nIndex++)
                            {
                                SData = (SImageRecord)aImageData_Parking[nIndex];
                                if (SData.lCardID == lCardID)
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                            if (bFound)
                                aImageData_Parking.Remove(SData);

                            SImageRecord SImage;
                            SImage.lCardID = lCardID;
                            SImage.aImage = new CARRAYLIST();
                            aImageData_Parking.Add(SImage);
                        }
                        catch (Exception ee)
                        {
                            CSQLConsole consoleObj = new CSQLConsole();
                            consoleObj.Write(sConnectionString_Cloned, "RequestParkingAccountFromDatabase", ee.Message);
                        }
                    }
                }
                #endregion
            }

            return bReturn;
        }

        /// <summary>
        /// Reads the car details stored for a parking card, including type, name, colour and city
        /// names, plate numbers, stay duration, change with its decimal count, and a response byte.
        /// Everything comes back through the ref arguments. It returns true when the call and every
        /// conversion succeed.
        /// </summary>
        private bool RequestCarSpecificationFromDatabase(long lCardID,
            ref string sCarTypeName,
            ref string sCarName,
            ref string sCarColorName,
            ref string sCarCityName,
            ref string sCarNumber,
            ref string sCarExtraNumber,
            ref Int32 nDuration,
            ref Int64 lChange,
            ref Int16 shDecimal,
            ref byte byResponse)
        {
            bool bReturn = false;
            if (sConnectionString != null && sConnectionString.Length > 0)
            {
                string sConnectionString_Cloned = sConnectionString.Replace("master", "dbDataCenter");
                #region Request from database
                try
                {
                    SqlParameter sparCardID = new SqlParameter("@CardID", SqlDbType.BigInt);
                    sparCardID.Value = lCardID;

                    SqlParameter sparCarTypeName = new SqlParameter("@CarTypeName", SqlDbType.NChar, 50);
                    // The ref strings are trimmed before the call even though these are
                    // output-only parameters. Callers must therefore pass non-null strings, or the
                    // method throws, logs and returns false before reaching the database.
                    sparCarTypeName.Value = sCarTypeName.Trim();
                    sparCarTypeName.Direction = ParameterDirection.Output;

                    SqlParameter sparCarName = new SqlParameter("@CarName", SqlDbType.NChar, 50);
                    sparCarName.Value = sCarName.Trim();
                    sparCarName.Direction = ParameterDirection.Output;

                    SqlParameter sparCarColorName = new SqlParameter("@ColorName", SqlDbType.NChar, 50);
                    sparCarColorName.Value = sCarColorName.Trim();
                    sparCarColorName.Direction = ParameterDirection.Output;

                    SqlParameter sparCarCityName = new SqlParameter("@CityName", SqlDbType.NChar, 50);
                    sparCarCityName.Value = sCarCityName.Trim();
                    sparCarCityName.Direction = ParameterDirection.Output;

                    SqlParameter sparCarNumber = new SqlParameter("@CarNumber", SqlDbType.NChar, 10);
                    sparCarNumber.Value = sCarNumber.Trim();
                    sparCarNumber.Direction = ParameterDirection.Output;

                    SqlParameter sparCarExtraNumber = new SqlParameter("@CarExtraNumber", SqlDbType.NChar, 10);
                    sparCarExtraNumber.Value = sCarExtraNumber.Trim();
                    sparCarExtraNumber.Direction = ParameterDirection.Output;

                    SqlParameter sparStayDurarion = new SqlParameter("@StayDuration", SqlDbType.Int);
                    sparStayDurarion.Value = nDuration;
                    sparStayDurarion.Direction = ParameterDirection.Output;

                    SqlParameter sparChange = new SqlParameter("@Change", SqlDbType.BigInt);
                    sparChange.Value = lChange;
                    sparChange.Direction = ParameterDirection.Output;

                    SqlParameter sparDecimal = new SqlParameter("@Decimal", SqlDbType.SmallInt);
                    sparDecimal.Value = shDecimal;
                    sparDecimal.Direction = ParameterDirection.Output;

                    SqlParameter sparResponse = new SqlParameter("@Response", SqlDbType.TinyInt);
                    sparResponse.Value = byResponse;
                    sparResponse.Direction = ParameterDirection.Output;

                    SqlParameter[] sParameters1 = new SqlParameter[] { sparCardID, sparCarTypeName, sparCarName, sparCarColorName, sparCarCityName, sparCarNumber, sparCarExtraNumber, sparStayDurarion, sparChange, sparDecimal, sparResponse };

                    SqlHelper.ExecuteNonQuery(sConnectionString_Cloned, CommandType.StoredProcedure, "sp_SelectParkingCarData;1", sParameters1);
                    System.Windows.Forms.Application.DoEvents();

                    // The names are fixed-width NChar values, so Trim strips their padding. NULL
                    // columns become "" through DBNull.ToString().
                    sCarTypeName = sparCarTypeName.Value.ToString().Trim();
                    sCarName = sparCarName.Value.ToString().Trim();
                    sCarColorName = sparCarColorName.Value.ToString().Trim();
                    sCarCityName = sparCarCityName.Value.ToString().Trim();
                    sCarNumber = sparCarNumber.Value.ToString().Trim();
                    sCarExtraNumber = sparCarExtraNumber.Value.ToString().Trim();
                    // The numeric outputs use direct casts, so a NULL duration, change or decimal
                    // count throws after the strings were already updated, and the method returns
                    // false.
                    nDuration = (Int32)sparStayDurarion.Value;
                    lChange = (Int64)sparChange.Value;
                    shDecimal = (Int16)sparDecimal.Value;

                    byResponse = (byte)sparResponse.Value;

                    bReturn = true;
                }
                catch (Exception ee)
                {
                    CSQLConsole consoleObj = new CSQLConsole();
                    consoleObj.Write(sConnectionString_Cloned, "RequestCarSpecificationFromDatabase", ee.Message);
                }
                #endregion
            }

            // False covers both an empty connection string and any failure that was caught and
            // logged. The two cases cannot be told apart from the return value.
            return bReturn;
        }

    }
}

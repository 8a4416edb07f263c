/*
 * Runs the worker loop that takes device packets from qPacket, acts on each one by its response ID
 * and command ID, and answers the device through paDeviceClient. NAK and See_CommandID_NAK packets
 * open or abort a credit table download and are passed to DevicesResponse and the log file. ACK
 * packets carry the device's own requests: their fields are decoded from packed BCD and big-endian
 * bytes, checked or stored through the database methods, can start IP camera snapshots, and most
 * get a reply built in place in the same packet object. The loop waits for the exit and record
 * events only after a pass that found no packet.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using System.Data.SqlClient;

using System.Drawing;
using System.Drawing.Imaging;

using PADataCenterCommon;
using SoltaBex;
using CalroVia;

namespace PADataCenter
{
    public partial class CDeviceServiceConnection
    {
        /// <summary>
        /// Thread body. oParameters must be a CParameters, whose exit event ends the loop and whose
        /// record event wakes it early. Everything kept from one packet to the next, such as the
        /// record counters, lives in locals of this method, so it lasts exactly as long as the
        /// thread does.
        /// </summary>
        private void PacketReceived(object oParameters)
        {
            CParameters oParam = (CParameters)oParameters;

            // The order of the handles matters: WaitAny at the end of the loop returns the index
            // of the signalled handle, and the code reads 0 as exit and 1 as a new record.
            WaitHandle[] waitHandles = new WaitHandle[2];
            waitHandles[0] = oParam._exitThreadEvent;
            waitHandles[1] = oParam._recordReceivedEvent;

            // Count of records handled in the current in/out credit download, one slot per
            // transmitter, indexed directly by usTransmitterID. It is raised by one for each
            // record that is answered, reported to DevicesResponse after each record, and set back
            // to 0 when a download ends or the device sends NAK for it.
            int[] oBuffer = new int[65535];

            // Set only when WaitAny reports the exit event. It is checked after the wait, so a
            // pass that handled a packet never ends the loop.
            bool bExitThread = false;
            CCalviTroPacket poPacket = null;

            while (true)
            {

                // Cleared on every pass, so a pass that finds the queue empty leaves poPacket null
                // and falls through to the wait below instead of handling the previous packet a
                // second time.
                poPacket = null;
                // qPacket is read under a lock on the queue object itself. Any thread that fills
                // the queue has to lock the same object, so that Count and Data are read together.
                lock (qPacket)
                {
                    if (qPacket.Count > 0)
                    {
                        poPacket = (CCalviTroPacket)qPacket.Data;
                    }
                }
                // Everything from here to the end of the dispatch works on this one packet.
                // Several branches overwrite its byData and header fields to turn it into the
                // reply, so the received values are gone once a reply has been built.
                if (poPacket != null)
                {


                    // Response code that a reply carries unless its branch sets another one. The
                    // in/out download records start from this value and do not reset it between
                    // records.
                    CCalviTroPacket.CalviTroResponse enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                    // The packet is sorted first by the device's response ID, then by its command
                    // ID. NAK and See_CommandID_NAK only matter for the two credit table
                    // downloads; ACK carries the device's requests; any other response ID goes
                    // straight to DevicesResponse.
                    switch (poPacket.enResponseID)
                    {
                        // A NAK for one of the credit table downloads brings the number of records
                        // the device is about to send. No reply packet is sent back for it.
                        case CCalviTroPacket.CalviTroResponse.NAK:
                            Application.DoEvents();
                            switch (poPacket.enCommandID)
                            {

                                case CCalviTroPacket.CalviTroCommand.DOWNLOAD_ELECTRONIC_PURSE_CREDIT_TABLE:
                                    {
                                        // Called before _CSynchronizationProperties is read below
                                        // for the log switch and the log file name.
                                        RefreshSynchronizationOptions();
                                        // iTotalRec counts the data bytes seen so far;
                                        // iTotalRecord collects the first four of them into the
                                        // expected record count.
                                        int iTotalRec = 0;
                                        int iTotalRecord = 0;
                                        byte[] byData = poPacket.byData;

                                        try
                                        {
                                            // Every data byte is visited, but only the first four
                                            // are used; they form a big-endian count. A null
                                            // byData throws on Length inside the try and is
                                            // swallowed by the empty catch, which leaves the count
                                            // at 0.
                                            for (int i = 0; i < byData.Length; i++)
                                            {
                                                byte b = byData[i];
                                                Application.DoEvents();
                                                switch (iTotalRec)
                                                {
                                                    case 0:
                                                        // Byte 0 is the most significant. With data 00 00 01
                                                        // F4 the count is built as 0, then 0, then 256, and
                                                        // finally 256 + 244 = 500.
                                                        iTotalRecord = b * 16777216;
                                                        break;
                                                    case 1:
                                                        iTotalRecord = iTotalRecord + (b * 65536);
                                                        break;
                                                    case 2:
                                                        iTotalRecord = iTotalRecord + (b * 256);
                                                        break;
                                                    case 3:
                                                        iTotalRecord = iTotalRecord + (b);
                                                        break;
                                                    // Bytes after the fourth still advance iTotalRec but
                                                    // add nothing to the count.
                                                    default:
                                                        break;
                                                }
                                                iTotalRec += 1;
                                            }
                                        }
                                        catch { }

                                        // Reports the expected record count for this transmitter.
                                        // With empty data it stays at its start value of 0.
                                        DevicesResponse(poPacket.usTransmitterID, CCalviTroPacket.CalviTroResponse.NAK, CCalviTroPacket.CalviTroCommand.DOWNLOAD_ELECTRONIC_PURSE_CREDIT_TABLE, iTotalRecord);

                                        // The log block runs only when logging is enabled in the
                                        // settings. Any failure while finding the name or writing
                                        // the file is dropped by the empty catch, so the packet
                                        // loop always goes on.
                                        if (_CSynchronizationProperties.bMessageLogEnabled == true)
                                        {
                                            try
                                            {
                                                // The default name is written when the transmitter
                                                // is missing from aDeviceProperty.
                                                string sDeviceName = "Not recognized";
                                                // Linear scan of aDeviceProperty; the first entry
                                                // whose usDeviceID equals the transmitter ID gives
                                                // the name, and the break stops at that first match.
                                                for (int i = 0; i < aDeviceProperty.Count; i++)
                                                {
                                                    SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                    if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                    {
                                                        sDeviceName = sDeviceProperty.sDeviceName;
                                                        break;
                                                    }
                                                }

                                                // File.AppendText creates the log file if it does
                                                // not exist and otherwise adds to its end, so
                                                // entries from every device pile up in one file in
                                                // the order they were handled.
                                                StreamWriter sw = File.AppendText(_CSynchronizationProperties.sLogFileName);

                                                // PadLeft(100, '#') on a one-character string gives
                                                // a line of 100 '#' characters. The banner character
                                                // tells the kinds of entry apart: '#' for a purse
                                                // download start or an exception, '*' for an in/out
                                                // download start, '&' for an abort, '=' for a
                                                // finished download, '!' for a record that was not
                                                // stored.
                                                sw.WriteLine("#".PadLeft(100, '#'));
                                                // The date and time come from the server clock and
                                                // use the current culture's short formats, not the
                                                // time the device reported.
                                                sw.WriteLine("Device Name: " + sDeviceName + ", Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                                sw.WriteLine("Total synchronization record expected: " + iTotalRecord.ToString());
                                                sw.WriteLine("#".PadLeft(100, '#'));
                                                sw.WriteLine();
                                                sw.AutoFlush = true;
                                                sw.Flush();
                                                sw.Close();
                                            }
                                            catch { }
                                        }
                                    }
                                    break;
                                // Same count decoding as the purse download above, for the in/out
                                // control download. This case also clears the transmitter's record
                                // counter, so the ACK records that follow are numbered from 1.
                                case CCalviTroPacket.CalviTroCommand.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE:
                                    {
                                        RefreshSynchronizationOptions();

                                        int iTotalRec = 0;
                                        // Starts at 1 here, not 0. With empty data the reported
                                        // count stays at 1, and with a null byData the exception
                                        // is caught before anything changes it. Any data
                                        // overwrites it, because the first byte assigns rather
                                        // than adds.
                                        int iTotalRecord = 1;
                                        byte[] byData = poPacket.byData;
                                        try
                                        {
                                            for (int i = 0; i < byData.Length; i++)
                                            {
                                                byte b = byData[i];
                                                Application.DoEvents();
                                                switch (iTotalRec)
                                                {
                                                    case 0:
                                                        // Same big-endian assembly as above: 00 00 00 0A
                                                        // gives 10.
                                                        iTotalRecord = b * 16777216;
                                                        break;
                                                    case 1:
                                                        iTotalRecord = iTotalRecord + (b * 65536);
                                                        break;
                                                    case 2:
                                                        iTotalRecord = iTotalRecord + (b * 256);
                                                        break;
                                                    case 3:
                                                        iTotalRecord = iTotalRecord + (b);
                                                        break;
                                                    default:
                                                        break;
                                                }
                                                iTotalRec += 1;
                                            }
                                        }
                                        catch { }
                                        // Passes the decoded count for the in/out download to the
                                        // callback.
                                        DevicesResponse(poPacket.usTransmitterID, CCalviTroPacket.CalviTroResponse.NAK, CCalviTroPacket.CalviTroCommand.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, iTotalRecord);

                                        if (_CSynchronizationProperties.bMessageLogEnabled == true)
                                        {
                                            try
                                            {
                                                string sDeviceName = "Not recognized";
                                                for (int i = 0; i < aDeviceProperty.Count; i++)
                                                {
                                                    SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                    if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                    {
                                                        sDeviceName = sDeviceProperty.sDeviceName;
                                                        break;
                                                    }
                                                }
                                                StreamWriter sw = File.AppendText(_CSynchronizationProperties.sLogFileName);

                                                // '*' banner, which marks the start of an in/out
                                                // download in the log.
                                                sw.WriteLine("*".PadLeft(100, '*'));
                                                sw.WriteLine("Device Name: " + sDeviceName + ", Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                                sw.WriteLine("Total synchronization record expected: " + iTotalRecord.ToString());
                                                sw.WriteLine("*".PadLeft(100, '*'));
                                                sw.WriteLine();
                                                sw.AutoFlush = true;
                                                sw.Flush();
                                                sw.Close();
                                            }
                                            catch { }
                                        }
                                        // Resets this transmitter's running record count, so the
                                        // first ACK record of the coming download is reported as
                                        // 1. The purse case above does not touch the counter.
                                        oBuffer[poPacket.usTransmitterID] = 0;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;

                        // See_CommandID_NAK during either credit download means the device stopped
                        // it. The packet's own command ID is handed on, so the callback learns
                        // which of the two downloads ended; no count is passed and no reply is
                        // sent.
                        case CCalviTroPacket.CalviTroResponse.See_CommandID_NAK:
                            switch (poPacket.enCommandID)
                            {
                                case CCalviTroPacket.CalviTroCommand.DOWNLOAD_ELECTRONIC_PURSE_CREDIT_TABLE:
                                case CCalviTroPacket.CalviTroCommand.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE:
                                    RefreshSynchronizationOptions();
                                    // null in place of a count marks an abort for the callback.
                                    DevicesResponse(poPacket.usTransmitterID, CCalviTroPacket.CalviTroResponse.See_CommandID_NAK, poPacket.enCommandID, null);

                                    if (_CSynchronizationProperties.bMessageLogEnabled == true)
                                    {
                                        try
                                        {
                                            string sDeviceName = "Not recognized";
                                            for (int i = 0; i < aDeviceProperty.Count; i++)
                                            {
                                                SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                {
                                                    sDeviceName = sDeviceProperty.sDeviceName;
                                                    break;
                                                }
                                            }
                                            StreamWriter sw = File.AppendText(_CSynchronizationProperties.sLogFileName);

                                            sw.WriteLine("&".PadLeft(100, '&'));
                                            sw.WriteLine("Device Name: " + sDeviceName + ", Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                            // Written the same way for both download kinds; the
                                            // log does not record which download was stopped.
                                            sw.WriteLine("Synchronization Failed(Aborted by device).");
                                            sw.WriteLine("&".PadLeft(100, '&'));
                                            sw.WriteLine();
                                            sw.AutoFlush = true;
                                            sw.Flush();
                                            sw.Close();
                                        }
                                        catch { }
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;
                        //Main Control
                        #region Main Control
                        case CCalviTroPacket.CalviTroResponse.ACK:
                            // ACK packets carry the device's own requests and uploads. Each
                            // command below decodes its own fixed layout. Most of them answer
                            // through the same reply steps; the captured image uploads and unknown
                            // commands get no answer.
                            switch (poPacket.enCommandID)
                            {
                                //Synchronization
                                #region Download In Out Control Credit Table Related [On Device Request]
                                case CCalviTroPacket.CalviTroCommand.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE:
                                    {
                                        //if Downloading finished
                                        if (poPacket.byData != null && poPacket.byData.Length > 0 && poPacket.byData[0] == 0x00)
                                        {
                                            // A first data byte of 0x00 marks the end of the
                                            // in/out download. The reply carries NAK, the record
                                            // counter is cleared, and DevicesResponse gets ACK
                                            // with no count, which sets it apart from the
                                            // per-record ACK calls that carry a number.
                                            enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                            if (_CSynchronizationProperties.bMessageLogEnabled == true)
                                            {
                                                try
                                                {
                                                    string sDeviceName = "Not recognized";
                                                    for (int i = 0; i < aDeviceProperty.Count; i++)
                                                    {
                                                        SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                        if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                        {
                                                            sDeviceName = sDeviceProperty.sDeviceName;
                                                            break;
                                                        }
                                                    }
                                                    StreamWriter sw = File.AppendText(_CSynchronizationProperties.sLogFileName);

                                                    // '=' banner, written once per finished download.
                                                    sw.WriteLine("=".PadLeft(100, '='));
                                                    sw.WriteLine("Device Name: " + sDeviceName + ", Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                                    sw.WriteLine("Synchronization Done.");
                                                    sw.WriteLine("=".PadLeft(100, '='));
                                                    sw.WriteLine();
                                                    sw.AutoFlush = true;
                                                    sw.Flush();
                                                    sw.Close();
                                                }
                                                catch { }
                                            }
                                            // Clears the counter before the callback, so the next
                                            // download's records are numbered from 1 again.
                                            oBuffer[poPacket.usTransmitterID] = 0;
                                            Application.DoEvents();

                                            //[Callback Event]
                                            DevicesResponse(poPacket.usTransmitterID, CCalviTroPacket.CalviTroResponse.ACK, CCalviTroPacket.CalviTroCommand.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, null);
                                            // The reply reuses the received packet:
                                            // SwapTransmission runs first, then the transmitter ID
                                            // is set to 0xFFFF and the response ID is replaced.
                                            // CompositePacket builds the bytes that SendCommand
                                            // frames. When CompositePacket returns false, nothing
                                            // is sent and the device gets no answer.
                                            poPacket.SwapTransmission();
                                            poPacket.usTransmitterID = 0xFFFF;
                                            poPacket.enResponseID = enResponse;

                                            if (poPacket.CompositePacket())
                                            {
                                                // SendCommand adds the two-byte length. On a broken
                                                // or missing link it closes the link and raises the
                                                // no-connection packet instead of throwing, so this
                                                // loop keeps running.
                                                paDeviceClient.SendCommand(poPacket);
                                                Application.DoEvents();
                                            }
                                            // Leaves the command switch, so the finish packet is
                                            // not parsed as records.
                                            break;
                                        }

                                        //Reset variables
                                        int iByteIndex = 0;
                                        // iByteIndex counts bytes across the whole packet;
                                        // iFieldIndex counts bytes inside the current record and
                                        // starts again at 0 for each record; uiLine collects the
                                        // device type from bytes 1 and 2.
                                        int iFieldIndex = 0;
                                        ushort uiLine = 0;
                                        // Set by the last field of a record, whatever the device
                                        // type. It makes the code below store and answer the
                                        // record before the next byte is read, and is cleared
                                        // again afterwards.
                                        bool bFormCreditLine = false;

                                        // Read once per packet from bytes 1 and 2, so every record
                                        // in one packet is parsed with the layout of that one
                                        // device type.
                                        SoltaBex.DeviceType enDeviceType = SoltaBex.DeviceType.Unspecified;
                                        long lData = 0;
                                        byte bYear = 0, bMonth = 0, bDay = 0, bHour = 0, bMin = 0, bSec = 0;
                                        PADeviceClient.EntryType enEntry = PADeviceClient.EntryType.IN;
                                        PADeviceClient.ReaderType enReader = PADeviceClient.ReaderType.MAIN_READER;
                                        // Counter fields of OUTPUT_PRINTER_WITH_COUNTER records.
                                        // They are cleared when the device type bytes are read and
                                        // again after each record, so values never carry from one
                                        // record to the next.
                                        long lCounter = 0;
                                        Int16 siCounter = 0;

                                        try
                                        {
                                            // Walks every data byte once. Byte 0 is the finish
                                            // flag tested above and is nonzero on this path. Bytes
                                            // 1 and 2 are the device type. The rest is a run of
                                            // fixed-size records whose length depends on that
                                            // type: 13 bytes for gate, printer and purse option
                                            // devices, 18 for counter printers.
                                            foreach (byte number in poPacket.byData)
                                            {
                                                Application.DoEvents();
                                                switch (iByteIndex)
                                                {
                                                    // Byte 0 was already tested for the finish flag, so
                                                    // it is skipped here.
                                                    case 0:
                                                        break;

                                                    //Device type
                                                    case 1:
                                                        {
                                                            // Low byte of the device type.
                                                            uiLine = number;
                                                            break;
                                                        }
                                                    case 2:
                                                        {
                                                            // Record state is cleared here, so the first record
                                                            // of the packet starts at field 0 with empty
                                                            // counters.
                                                            iFieldIndex = 0;
                                                            lCounter = 0;
                                                            siCounter = 0;
                                                            // High byte of the device type, which is
                                                            // little-endian: 05 00 gives 5, 00 01 gives 256.
                                                            uiLine += (ushort)(number * 256);
                                                            try
                                                            {
                                                                enDeviceType = (SoltaBex.DeviceType)uiLine;
                                                            }
                                                            catch
                                                            {
                                                                enDeviceType = SoltaBex.DeviceType.Unspecified;
                                                            }

                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            // Fields 0 to 10 are the same for every device type:
                                                            // a ten-digit card ID in five packed BCD bytes, then
                                                            // the time stamp as YY, MM, DD, hh, mm and ss in six
                                                            // BCD bytes.
                                                            switch (iFieldIndex)
                                                            {
                                                                //Card ID
                                                                case 0:
                                                                    {
                                                                        // number / 16 * 10 + number % 16 turns one packed
                                                                        // BCD byte into its two decimal digits: 0x59 gives 5
                                                                        // * 10 + 9 = 59. The five bytes are weighted 10^8,
                                                                        // 10^6, 10^4, 100 and 1, so 12 34 56 78 90 gives
                                                                        // 1234567890.
                                                                        lData = (number / 16 * 10 + number % 16) * 100000000L;
                                                                        break;
                                                                    }
                                                                case 1:
                                                                    {
                                                                        lData += (number / 16 * 10 + number % 16) * 1000000L;
                                                                        break;
                                                                    }
                                                                case 2:
                                                                    {
                                                                        lData += (number / 16 * 10 + number % 16) * 10000L;
                                                                        break;
                                                                    }
                                                                case 3:
                                                                    {
                                                                        lData += (number / 16 * 10 + number % 16) * 100L;
                                                                        break;
                                                                    }
                                                                case 4:
                                                                    {
                                                                        // Last two digits of the card ID; after this field
                                                                        // lData holds the whole ten-digit number.
                                                                        lData += (number / 16 * 10 + number % 16);
                                                                        break;
                                                                    }
                                                                //BYTE [Date: YYMMDDhhmmss]
                                                                case 5:
                                                                    {
                                                                        // Two-digit year, decoded like every BCD byte; the
                                                                        // century is not sent.
                                                                        bYear = (byte)(number / 16 * 10 + number % 16);
                                                                        break;
                                                                    }
                                                                case 6:
                                                                    {
                                                                        // Month in BCD: 0x12 gives 12, while 0x0C would give
                                                                        // 0 * 10 + 12 = 12 as well, because the low nibble
                                                                        // is added as it is.
                                                                        bMonth = (byte)(number / 16 * 10 + number % 16);
                                                                        break;
                                                                    }
                                                                case 7:
                                                                    {
                                                                        bDay = (byte)(number / 16 * 10 + number % 16);
                                                                        break;
                                                                    }
                                                                case 8:
                                                                    {
                                                                        bHour = (byte)(number / 16 * 10 + number % 16);
                                                                        break;
                                                                    }
                                                                case 9:
                                                                    {
                                                                        bMin = (byte)(number / 16 * 10 + number % 16);
                                                                        break;
                                                                    }
                                                                case 10:
                                                                    {
                                                                        bSec = (byte)(number / 16 * 10 + number % 16);
                                                                        break;
                                                                    }
                                                                default:
                                                                    {
                                                                        // Fields from 11 on depend on the device type read
                                                                        // from bytes 1 and 2, and the last field of each
                                                                        // type sets bFormCreditLine.
                                                                        switch (enDeviceType)
                                                                        {
                                                                            // Gate and plain printer records end at field 12:
                                                                            // field 11 is the entry type and field 12 the
                                                                            // reader, 13 bytes in all.
                                                                            case DeviceType.OUTPUT_PRINTER:
                                                                            case DeviceType.MAIN_GATE_SYSTEM:
                                                                                {
                                                                                    switch (iFieldIndex)
                                                                                    {
                                                                                        case 11:
                                                                                            {
                                                                                                // The raw byte is taken as the enum value as it is;
                                                                                                // it is not BCD.
                                                                                                enEntry = (PADeviceClient.EntryType)number;
                                                                                            }
                                                                                            break;
                                                                                        case 12:
                                                                                            {
                                                                                                enReader = (PADeviceClient.ReaderType)number;
                                                                                                // Marks the record as complete. It is stored after
                                                                                                // iByteIndex has moved on, so a failure while
                                                                                                // storing it does not upset the byte count.
                                                                                                bFormCreditLine = true;
                                                                                            }
                                                                                            break;
                                                                                    }
                                                                                }
                                                                                break;

                                                                            // Counter printer records run to field 17, 18 bytes
                                                                            // in all: two big-endian 16-bit halves of the
                                                                            // counter, a one-byte remainder, a sign byte and the
                                                                            // reader.
                                                                            case DeviceType.OUTPUT_PRINTER_WITH_COUNTER:
                                                                                {
                                                                                    switch (iFieldIndex)
                                                                                    {
                                                                                        //Counter [Credit_I(4bytes)Rem(2bytes)]
                                                                                        case 11:
                                                                                            {
                                                                                                // Fields 11 to 14 give (b11 * 256 + b12) * 10000 +
                                                                                                // b13 * 256 + b14, so bytes 00 01 00 32 give 1 *
                                                                                                // 10000 + 50 = 10050.
                                                                                                lCounter = number * 256;
                                                                                            }
                                                                                            break;
                                                                                        case 12:
                                                                                            {
                                                                                                lCounter += number;
                                                                                                // The first half is scaled by 10000 before the
                                                                                                // second half is added, so the second half acts as
                                                                                                // the four low decimal digits.
                                                                                                lCounter *= 10000;
                                                                                            }
                                                                                            break;
                                                                                        case 13:
                                                                                            {
                                                                                                lCounter += number * 256;
                                                                                            }
                                                                                            break;
                                                                                        case 14:
                                                                                            {
                                                                                                lCounter += number;
                                                                                            }
                                                                                            break;
                                                                                        case 15:
                                                                                            {
                                                                                                // Remainder part, kept apart from lCounter and
                                                                                                // passed on as its own value.
                                                                                                siCounter = number;
                                                                                            }
                                                                                            break;
                                                                                        case 16:
                                                                                            {
                                                                                                // Any other value leaves both parts positive. Both
                                                                                                // change sign together, so 10050 and 7 with a sign
                                                                                                // byte of 0x00 become -10050 and -7.
                                                                                                if (number == 0x00)//0x00:negative
                                                                                                {
                                                                                                    lCounter = -lCounter;
                                                                                                    siCounter = (Int16)(-siCounter);
                                                                                                }
                                                                                            }
                                                                                            break;
                                                                                        case 17:
                                                                                            {
                                                                                                // The reader byte ends the counter record.
                                                                                                enReader = (PADeviceClient.ReaderType)number;
                                                                                                bFormCreditLine = true;
                                                                                            }
                                                                                            break;
                                                                                    }
                                                                                }
                                                                                break;

                                                                            // Purse option records also end at field 12; field
                                                                            // 11 is read past but not kept.
                                                                            case DeviceType.OUTPUT_PRINTER_WITH_ELECTRONIC_PURSE_OPTION:
                                                                                {
                                                                                    switch (iFieldIndex)
                                                                                    {
                                                                                        case 11:
                                                                                            {
                                                                                            }
                                                                                            break;
                                                                                        case 12:
                                                                                            {
                                                                                                enReader = (PADeviceClient.ReaderType)number;
                                                                                                bFormCreditLine = true;
                                                                                            }
                                                                                            break;
                                                                                    }
                                                                                }
                                                                                break;

                                                                            // For any other device type no field ever sets
                                                                            // bFormCreditLine, so bytes after field 10 only
                                                                            // raise iFieldIndex and nothing is stored or
                                                                            // answered for them.
                                                                            default:
                                                                                {
                                                                                }
                                                                                break;
                                                                        }
                                                                    }
                                                                    break;
                                                            }
                                                            // Advances within the record for every byte after
                                                            // the two device type bytes.
                                                            iFieldIndex += 1;
                                                            break;
                                                        }
                                                }
                                                // Counted before the record is handled below, so
                                                // iByteIndex always equals the number of bytes
                                                // consumed so far.
                                                iByteIndex += 1;

                                                //After Each Credit Line Is Formed
                                                if (bFormCreditLine == true)
                                                {
                                                    // The finished record is handled by device type.
                                                    // Whatever the type, the code after this switch then
                                                    // counts the record and sends one reply for it.
                                                    switch (enDeviceType)
                                                    {
                                                        case DeviceType.OUTPUT_PRINTER:
                                                        case DeviceType.MAIN_GATE_SYSTEM:
                                                            {
                                                                bool bInvalidCardTypePresent = false;
                                                                // A true return gives a NAK reply. A false return
                                                                // with bInvalidCardTypePresent set also gives NAK
                                                                // and is not logged. Any other false return gives
                                                                // See_CommandID_NAK and a log entry describing the
                                                                // record.
                                                                if (RestoreInOutControlDataToDatabase(poPacket.usTransmitterID, lData, bYear, bMonth, bDay, bHour, bMin, bSec, (byte)enEntry, (byte)enReader, ref bInvalidCardTypePresent))
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                }
                                                                else if (bInvalidCardTypePresent == true)
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                }
                                                                else
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                    if (_CSynchronizationProperties.bMessageLogEnabled == true)
                                                                    {
                                                                        try
                                                                        {
                                                                            string sDeviceName = "Not recognized";
                                                                            for (int i = 0; i < aDeviceProperty.Count; i++)
                                                                            {
                                                                                SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                                                if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                                                {
                                                                                    sDeviceName = sDeviceProperty.sDeviceName;
                                                                                    break;
                                                                                }
                                                                            }
                                                                            StreamWriter sw = File.AppendText(_CSynchronizationProperties.sLogFileName);

                                                                            sw.WriteLine("!".PadLeft(100, '!'));
                                                                            sw.WriteLine("Device Name: " + sDeviceName + ", Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                                                            // The record is logged as the card ID padded to ten
                                                                            // digits, then YY/MM/DD - hh:mm:ss, then entry and
                                                                            // reader as number and enum name: card 12345 is
                                                                            // written as 0000012345.
                                                                            sw.WriteLine("Can not restore record to database." +
                                                                                "{ " +
                                                                                lData.ToString().Trim().PadLeft(10, '0') + " - " +
                                                                                bYear.ToString().Trim().PadLeft(2, '0') + "/" +
                                                                                bMonth.ToString().Trim().PadLeft(2, '0') + "/" +
                                                                                bDay.ToString().Trim().PadLeft(2, '0') + " - " +
                                                                                bHour.ToString().Trim().PadLeft(2, '0') + ":" +
                                                                                bMin.ToString().Trim().PadLeft(2, '0') + ":" +
                                                                                bSec.ToString().Trim().PadLeft(2, '0') + " - " +
                                                                                ((byte)enEntry).ToString().Trim() + "[" + enEntry.ToString() + "] - " +
                                                                                ((byte)enReader).ToString().Trim() + "[" + enReader.ToString() + "] }");
                                                                            sw.WriteLine("!".PadLeft(100, '!'));
                                                                            sw.WriteLine();
                                                                            sw.AutoFlush = true;
                                                                            sw.Flush();
                                                                            sw.Close();
                                                                        }
                                                                        catch { }
                                                                    }
                                                                }
                                                            }
                                                            break;

                                                        case DeviceType.OUTPUT_PRINTER_WITH_COUNTER:
                                                            {
                                                                // Out values of the database call. Only
                                                                // bResponseCode and bInvalidCredit decide the reply
                                                                // and the log message here.
                                                                long lBalance = 0;
                                                                Int16 siRebateBalance = 0;
                                                                bool bPasswordOrFingerPrintNeeded = false;
                                                                bool bUseHolidayCredit = false;
                                                                byte bResponseCode = 0;
                                                                string sMessage = "";
                                                                bool bInvalidCredit = false;

                                                                // The true argument is where the BOARD_TEST request
                                                                // passes false. A true return or a set
                                                                // bInvalidCredit gives NAK, which bResponseCode
                                                                // refines below; a false return gives
                                                                // See_CommandID_NAK with a fixed message.
                                                                if (RequestElectronicPurseAccountFromDatabase(poPacket.usTransmitterID, lData, bYear, bMonth, bDay, bHour, bMin, bSec, lCounter, siCounter, (byte)enReader, true, ref lBalance, ref siRebateBalance, ref bPasswordOrFingerPrintNeeded, ref bUseHolidayCredit, ref bResponseCode, ref bInvalidCredit))
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                }
                                                                else if (bInvalidCredit == true)
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                }
                                                                else
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                    sMessage = "Can not restore record to database.";
                                                                }
                                                                // bResponseCode is looked at only for a NAK; a
                                                                // See_CommandID_NAK from a false return keeps its
                                                                // fixed message.
                                                                if (enResponse == CCalviTroPacket.CalviTroResponse.NAK)
                                                                {
                                                                    // Codes refine the NAK: 0 stays NAK and logs
                                                                    // nothing, 10 stays NAK but is logged, while 1, 8
                                                                    // and any code not listed turn the reply into
                                                                    // See_CommandID_NAK and are logged with their
                                                                    // message.
                                                                    switch (bResponseCode)
                                                                    {
                                                                        case 0:
                                                                            {
                                                                                sMessage = "";
                                                                            }
                                                                            break;
                                                                        case 1:
                                                                            {
                                                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                                sMessage = "Card ID not found on 'Credit Table'.";
                                                                            }
                                                                            break;
                                                                        case 8:
                                                                            {
                                                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                                sMessage = "Can not update 'Credit Table'.";
                                                                            }
                                                                            break;
                                                                        case 10:
                                                                            {
                                                                                sMessage = "Record Already Exist.";
                                                                            }
                                                                            break;
                                                                        default:
                                                                            {
                                                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                                sMessage = "Unknown response received when storing data into database.";
                                                                            }
                                                                            break;
                                                                    }
                                                                }

                                                                // Written only when a message was set, so a plain
                                                                // success (code 0) leaves no trace in the log.
                                                                if ((_CSynchronizationProperties.bMessageLogEnabled == true) && (sMessage.Length > 0))
                                                                {
                                                                    try
                                                                    {
                                                                        string sDeviceName = "Not recognized";
                                                                        for (int i = 0; i < aDeviceProperty.Count; i++)
                                                                        {
                                                                            SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                                            if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                                            {
                                                                                sDeviceName = sDeviceProperty.sDeviceName;
                                                                                break;
                                                                            }
                                                                        }
                                                                        StreamWriter sw = File.AppendText(_CSynchronizationProperties.sLogFileName);

                                                                        sw.WriteLine("!".PadLeft(100, '!'));
                                                                        sw.WriteLine("Device Name: " + sDeviceName + ", Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                                                        // The counter is logged as lCounter, a dot, and the
                                                                        // absolute remainder padded to two digits: -10050
                                                                        // with -7 gives -10050.07, and 10050 with 7 gives
                                                                        // 10050.07.
                                                                        sw.WriteLine(sMessage +
                                                                            "{ " +
                                                                            lData.ToString().Trim().PadLeft(10, '0') + " - " +
                                                                            bYear.ToString().Trim().PadLeft(2, '0') + "/" +
                                                                            bMonth.ToString().Trim().PadLeft(2, '0') + "/" +
                                                                            bDay.ToString().Trim().PadLeft(2, '0') + " - " +
                                                                            bHour.ToString().Trim().PadLeft(2, '0') + ":" +
                                                                            bMin.ToString().Trim().PadLeft(2, '0') + ":" +
                                                                            bSec.ToString().Trim().PadLeft(2, '0') + " - " +
                                                                            lCounter.ToString().Trim() + "." + Math.Abs(siCounter).ToString().Trim().PadLeft(2, '0') + " - " +
                                                                            ((byte)enReader).ToString().Trim() + "[" + enReader.ToString() + "] }");
                                                                        sw.WriteLine("!".PadLeft(100, '!'));
                                                                        sw.WriteLine();
                                                                        sw.AutoFlush = true;
                                                                        sw.Flush();
                                                                        sw.Close();
                                                                    }
                                                                    catch { }
                                                                }
                                                            }
                                                            break;
                                                        // No store call for this type. The reply below
                                                        // carries enResponse as it stands: See_CommandID_NAK
                                                        // for the packet's first record, or the previous
                                                        // record's value after that.
                                                        case DeviceType.OUTPUT_PRINTER_WITH_ELECTRONIC_PURSE_OPTION:
                                                            {
                                                            }
                                                            break;
                                                        default:
                                                            {
                                                            }
                                                            break;
                                                    }
                                                    // Clears the per-record fields, so the next byte
                                                    // starts field 0 of a new record. Card ID and date
                                                    // need no clearing, because the next record
                                                    // overwrites them field by field.
                                                    iFieldIndex = 0;
                                                    lCounter = 0;
                                                    siCounter = 0;
                                                    // Counts this record for the transmitter. The
                                                    // running total goes to the callback, so the third
                                                    // record since the last reset reports 3, even when
                                                    // it arrives in a later packet than the first two.
                                                    oBuffer[poPacket.usTransmitterID]++;
                                                    Application.DoEvents();

                                                    //[Callback Event]
                                                    DevicesResponse(poPacket.usTransmitterID, CCalviTroPacket.CalviTroResponse.ACK, CCalviTroPacket.CalviTroCommand.DOWNLOAD_IN_OUT_CONTROL_CREDIT_TABLE, oBuffer[poPacket.usTransmitterID]);
                                                    // Each record is answered before the next record of
                                                    // the same packet is parsed. foreach read
                                                    // poPacket.byData once at its start, so the
                                                    // remaining bytes are taken from that same array.
                                                    poPacket.SwapTransmission();
                                                    poPacket.usTransmitterID = 0xFFFF;
                                                    poPacket.enResponseID = enResponse;
                                                    if (poPacket.CompositePacket())
                                                    {
                                                        paDeviceClient.SendCommand(poPacket);
                                                        Application.DoEvents();
                                                    }
                                                    // The next line of the packet is again the device's.
                                                    poPacket.SwapTransmission();
                                                    // Cleared so the next record's bytes are parsed
                                                    // before anything is stored again.
                                                    bFormCreditLine = false;
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // An exception stops parsing of this packet. Records
                                            // already answered stay answered, the rest of the
                                            // packet gets no reply, and the exception text with
                                            // its stack trace is logged under a '#' banner.
                                            if (_CSynchronizationProperties.bMessageLogEnabled == true)
                                            {
                                                try
                                                {
                                                    string sDeviceName = "Not recognized";
                                                    for (int i = 0; i < aDeviceProperty.Count; i++)
                                                    {
                                                        SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                        if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                        {
                                                            sDeviceName = sDeviceProperty.sDeviceName;
                                                            break;
                                                        }
                                                    }
                                                    StreamWriter sw = File.AppendText(_CSynchronizationProperties.sLogFileName);

                                                    sw.WriteLine("#".PadLeft(100, '#'));
                                                    sw.WriteLine("Device Name: " + sDeviceName + ", Current Date - Time: " + DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToShortTimeString());
                                                    sw.WriteLine("Exception: " + e.ToString());
                                                    sw.WriteLine("#".PadLeft(100, '#'));
                                                    sw.WriteLine();
                                                    sw.AutoFlush = true;
                                                    sw.Flush();
                                                    sw.Close();
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    break;
                                #endregion

                                #region In Out Control Related [On Device Request]
                                // A single live in/out record of exactly 13 bytes: five BCD card
                                // ID bytes, six BCD time bytes, the entry byte and the reader
                                // byte. Any other length is answered with See_CommandID_NAK and
                                // the data sent back unchanged.
                                case CCalviTroPacket.CalviTroCommand.UPLOAD_INOUT_CONTROL_DATA:
                                    {
                                        if (poPacket.byData.Length == 13)
                                        {
                                            long lCardID = 0;
                                            // Same BCD decoding as the download records: 00 00 01
                                            // 23 45 gives 12345.
                                            lCardID = (poPacket.byData[0] / 16 * 10 + poPacket.byData[0] % 16) * 100000000L;
                                            lCardID += (poPacket.byData[1] / 16 * 10 + poPacket.byData[1] % 16) * 1000000L;
                                            lCardID += (poPacket.byData[2] / 16 * 10 + poPacket.byData[2] % 16) * 10000L;
                                            lCardID += (poPacket.byData[3] / 16 * 10 + poPacket.byData[3] % 16) * 100L;
                                            lCardID += (poPacket.byData[4] / 16 * 10 + poPacket.byData[4] % 16);
                                            byte bYear = (byte)(poPacket.byData[5] / 16 * 10 + poPacket.byData[5] % 16);
                                            byte bMonth = (byte)(poPacket.byData[6] / 16 * 10 + poPacket.byData[6] % 16);
                                            byte bDay = (byte)(poPacket.byData[7] / 16 * 10 + poPacket.byData[7] % 16);
                                            byte bHour = (byte)(poPacket.byData[8] / 16 * 10 + poPacket.byData[8] % 16);
                                            byte bMin = (byte)(poPacket.byData[9] / 16 * 10 + poPacket.byData[9] % 16);
                                            byte bSec = (byte)(poPacket.byData[10] / 16 * 10 + poPacket.byData[10] % 16);
                                            // Entry and reader bytes are used as received, not as
                                            // BCD.
                                            byte bEntry = poPacket.byData[11];
                                            byte bReader = poPacket.byData[12];

                                            bool bInvalidCardTypePresent = false;
                                            byte bResponseCode = 0;
                                            string sCandidateCode = "";
                                            string sServiceCode = "";
                                            // On a true return the reply is NAK and carries the
                                            // card's candidate and service codes after the
                                            // received bytes. On a false return it is
                                            // See_CommandID_NAK and the 13 bytes go back as they
                                            // came.
                                            if (RestoreInOutControlDataToDatabase(poPacket.usTransmitterID, lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, bEntry, bReader, ref bInvalidCardTypePresent))
                                            {
                                                enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                // Fills the two codes for the card; either may stay
                                                // empty, and an empty code is sent as a zero length
                                                // byte with no text.
                                                RequestInOutControlCardInformation(lCardID, ref sCandidateCode, ref sServiceCode, ref bResponseCode);

                                                CMessageConvert oConverter = new CMessageConvert();
                                                //Candidate
                                                if (sCandidateCode.Length > 0)
                                                {
                                                    // Each code is cut to its first 16 characters, a
                                                    // space is added before
                                                    // ConvertWinMessageToDosMessage, and Trim removes it
                                                    // again afterwards.
                                                    if (sCandidateCode.Length > 16)
                                                    {
                                                        sCandidateCode = sCandidateCode.Substring(0, 16);
                                                    }
                                                    sCandidateCode += " ";
                                                    sCandidateCode = oConverter.ConvertWinMessageToDosMessage(sCandidateCode).Trim();
                                                }
                                                //Service
                                                if (sServiceCode.Length > 0)
                                                {
                                                    if (sServiceCode.Length > 16)
                                                    {
                                                        sServiceCode = sServiceCode.Substring(0, 16);
                                                    }
                                                    sServiceCode += " ";
                                                    sServiceCode = oConverter.ConvertWinMessageToDosMessage(sServiceCode).Trim();
                                                }

                                                // The received bytes are kept at the front of the
                                                // reply and the codes are added after them: codes of
                                                // 3 and 2 characters give 13 + 1 + 3 + 1 + 2 = 20
                                                // bytes.
                                                byte[] byReceivedData = new byte[poPacket.byData.Length];
                                                poPacket.byData.CopyTo(byReceivedData, 0);
                                                poPacket.byData = new byte[poPacket.byData.Length + 1 + sCandidateCode.Length + 1 + sServiceCode.Length];
                                                byReceivedData.CopyTo(poPacket.byData, 0);

                                                int index = byReceivedData.Length;
                                                poPacket.byData[index++] = (byte)sCandidateCode.Length;
                                                for (int i = 0; i < sCandidateCode.Length; i++)
                                                {
                                                    // Each character is cast to byte, which keeps only
                                                    // its low eight bits, so each character takes
                                                    // exactly one byte and the length byte matches the
                                                    // text.
                                                    poPacket.byData[index++] = (byte)sCandidateCode[i];
                                                }
                                                poPacket.byData[index++] = (byte)sServiceCode.Length;
                                                for (int i = 0; i < sServiceCode.Length; i++)
                                                {
                                                    poPacket.byData[index++] = (byte)sServiceCode[i];
                                                }

                                                // The device's name and type select the camera links
                                                // below. An unknown transmitter keeps "Unknown" and
                                                // Unspecified, which match only links that carry
                                                // those same values.
                                                string sDeviceName = "Unknown";
                                                DeviceType enType = DeviceType.Unspecified;
                                                for (int i = 0; i < aDeviceProperty.Count; i++)
                                                {
                                                    SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                    if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                    {
                                                        sDeviceName = sDeviceProperty.sDeviceName;
                                                        enType = sDeviceProperty.enDeviceType;
                                                        break;
                                                    }
                                                }

                                                //[Capture IP Camera]
                                                RefreshDevicesCamerasLinkProperties();
                                                // Link settings are read again before each use. A
                                                // link matches when its device name and type equal
                                                // this device's and its packet type is StoreData;
                                                // every camera whose name equals the link's camera
                                                // name gets a snapshot.
                                                for (int i = 0; i < _DevicesCamerasLinkProperties.Count; i++)
                                                {
                                                    CDevicesCamerasLinkProperties oDevicesCamerasLinkProperties = (CDevicesCamerasLinkProperties)_DevicesCamerasLinkProperties[i];
                                                    if (oDevicesCamerasLinkProperties.sDeviceName.Equals(sDeviceName))
                                                    {
                                                        if (oDevicesCamerasLinkProperties.enDeviceType == enType)
                                                        {
                                                            if (oDevicesCamerasLinkProperties.enPacketType == CDevicesCamerasLinkProperties.EPacketType.StoreData)
                                                            {
                                                                for (int j = 0; j < aCameraProperty.Count; j++)
                                                                {
                                                                    SCameraProperty oSCameraProperty = (SCameraProperty)aCameraProperty[j];
                                                                    if (oSCameraProperty.sCameraName.Equals(oDevicesCamerasLinkProperties.sCameraName))
                                                                    {
                                                                        // Camera settings are copied field by field from
                                                                        // SCameraProperty into the CCamerasProperties that
                                                                        // the capture object takes; sURI goes into sURL.
                                                                        CCamerasProperties oCamerasProperties = new CCamerasProperties();
                                                                        oCamerasProperties.sCameraName = oSCameraProperty.sCameraName;
                                                                        oCamerasProperties.sDomain = oSCameraProperty.sDomain;
                                                                        oCamerasProperties.sUserName = oSCameraProperty.sUserName;
                                                                        oCamerasProperties.sPassword = oSCameraProperty.sPassword;
                                                                        oCamerasProperties.bUseProxy = oSCameraProperty.bUseProxy;
                                                                        oCamerasProperties.bBypassOnLocal = oSCameraProperty.bBypassOnLocal;
                                                                        oCamerasProperties.sProxyAddress = oSCameraProperty.sProxyAddress;
                                                                        oCamerasProperties.sBypassList = oSCameraProperty.sBypassList;
                                                                        oCamerasProperties.sURL = oSCameraProperty.sURI;

                                                                        // One new capture object for each matching camera,
                                                                        // given the card ID, the record time, and the link's
                                                                        // device type and replace flag. Its result comes
                                                                        // back through
                                                                        // _CCaptureIPCamera_CaptureIPCameraDataReceivedEvent.
                                                                        CCaptureIPCamera oCaptureIPCamera = new CCaptureIPCamera(lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, oDevicesCamerasLinkProperties.enDeviceType, oDevicesCamerasLinkProperties.bReplaceCapturedImage);
                                                                        oCaptureIPCamera.CaptureIPCameraDataReceivedEvent += new CCaptureIPCamera.DCaptureIPCameraDataReceived(_CCaptureIPCamera_CaptureIPCameraDataReceivedEvent);
                                                                        oCaptureIPCamera.CamerasProperties = oCamerasProperties;
                                                                        // Started only after the handler and the camera
                                                                        // settings are set. No TransactionType is set on
                                                                        // this path, while the purse, login and vehicle
                                                                        // paths below set 1, 1, 2 and 4.
                                                                        oCaptureIPCamera.Snapshot();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The record was not stored; no camera is triggered
                                                // and no codes are added.
                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                            }
                                        }
                                        else
                                        {
                                            // Wrong length; nothing is decoded or stored.
                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                        }

                                        //Send response packet
                                        poPacket.SwapTransmission();
                                        poPacket.usTransmitterID = 0xFFFF;
                                        poPacket.enResponseID = enResponse;
                                        // Same reply steps as in the download case: swap,
                                        // transmitter 0xFFFF, the chosen response, then compose
                                        // and send.
                                        if (poPacket.CompositePacket())
                                        {
                                            paDeviceClient.SendCommand(poPacket);
                                            Application.DoEvents();
                                        }
                                        break;
                                    }
                                #endregion

                                #region In Out Control Captured Image Related [On Device Request]
                                // Image upload. Thirteen header bytes laid out like the in/out
                                // record, then the image bytes. Null or shorter data is dropped,
                                // and this command gets no reply in any case.
                                case CCalviTroPacket.CalviTroCommand.UPLOAD_INOUT_CONTROL_CAPTURED_IMAGE:
                                    {
                                        if (poPacket.byData == null || poPacket.byData.Length < 13)
                                        {
                                            break;
                                        }
                                        long lCardID = 0;
                                        lCardID = (poPacket.byData[0] / 16 * 10 + poPacket.byData[0] % 16) * 100000000L;
                                        lCardID += (poPacket.byData[1] / 16 * 10 + poPacket.byData[1] % 16) * 1000000L;
                                        lCardID += (poPacket.byData[2] / 16 * 10 + poPacket.byData[2] % 16) * 10000L;
                                        lCardID += (poPacket.byData[3] / 16 * 10 + poPacket.byData[3] % 16) * 100L;
                                        lCardID += (poPacket.byData[4] / 16 * 10 + poPacket.byData[4] % 16);
                                        byte bYear = (byte)(poPacket.byData[5] / 16 * 10 + poPacket.byData[5] % 16);
                                        byte bMonth = (byte)(poPacket.byData[6] / 16 * 10 + poPacket.byData[6] % 16);
                                        byte bDay = (byte)(poPacket.byData[7] / 16 * 10 + poPacket.byData[7] % 16);
                                        byte bHour = (byte)(poPacket.byData[8] / 16 * 10 + poPacket.byData[8] % 16);
                                        byte bMin = (byte)(poPacket.byData[9] / 16 * 10 + poPacket.byData[9] % 16);
                                        byte bSec = (byte)(poPacket.byData[10] / 16 * 10 + poPacket.byData[10] % 16);
                                        // Decision and board test bytes go to the database method
                                        // as received.
                                        byte bInOutDecision = poPacket.byData[11];
                                        byte bBoardTestBit = poPacket.byData[12];

                                        //Captured Image
                                        CARRAYLIST oCapturedImage = new CARRAYLIST();
                                        // Every byte from index 13 to the end is added to the
                                        // CARRAYLIST one at a time; a 13-byte packet gives an
                                        // empty image.
                                        for (int i = 13; i < poPacket.byData.Length; i++)
                                        {
                                            oCapturedImage.Add(poPacket.byData[i]);
                                        }

                                        // Stores the image under the decoded card and time; the
                                        // loop then moves on without answering the device.
                                        RestoreInOutControlCapturedImageToDatabase(lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, bInOutDecision, bBoardTestBit, oCapturedImage);
                                        break;
                                    }
                                #endregion

                                #region Electronic Purse Related [On Device Request]
                                // Electronic purse requests. Byte 0 selects the sub-command and
                                // iLength walks the fields after it. An empty packet gets
                                // See_CommandID_NAK with no data; an unknown sub-command gets NAK
                                // with the single data byte 5.
                                case CCalviTroPacket.CalviTroCommand.GET_CARD_INFORMATION_UNDER_NEGATIVE_CONDITION:
                                    {
                                        int iLength = 0;
                                        if (poPacket.byData.Length >= 1)
                                        {
                                            // The post-increment reads byte 0 and leaves iLength
                                            // at 1, the first field of the sub-command.
                                            switch ((EElectronicPurseCommand)poPacket.byData[iLength++])
                                            {
                                                //Board Test
                                                #region Board Test
                                                case EElectronicPurseCommand.BOARD_TEST:
                                                    {
                                                        // BOARD_TEST needs 21 bytes: sub-command, five BCD
                                                        // card ID bytes, six BCD time bytes, a four-byte
                                                        // big-endian amount, a count byte, a sign byte, the
                                                        // reader byte and a two-byte big-endian counter. Any
                                                        // other length gets See_CommandID_NAK.
                                                        if (poPacket.byData.Length == 21)
                                                        {
                                                            long lCardID = 0;
                                                            byte bYear = 0;
                                                            byte bMonth = 0;
                                                            byte bDay = 0;
                                                            byte bHour = 0;
                                                            byte bMin = 0;
                                                            byte bSec = 0;
                                                            long lData = 0;
                                                            short siCount = 0;
                                                            long lBalance = 0;
                                                            short siRebateBalance = 0;
                                                            byte bReaderID = 0;
                                                            UInt16 uiCounter = 0;

                                                            // Card ID and time decode as in the in/out record,
                                                            // only one byte later because of the sub-command
                                                            // byte.
                                                            lCardID = (poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16) * 100000000L;
                                                            iLength++;
                                                            lCardID += (poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16) * 1000000L;
                                                            iLength++;
                                                            lCardID += (poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16) * 10000L;
                                                            iLength++;
                                                            lCardID += (poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16) * 100L;
                                                            iLength++;
                                                            lCardID += (poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16);
                                                            iLength++;
                                                            bYear = (byte)(poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16);
                                                            iLength++;
                                                            bMonth = (byte)(poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16);
                                                            iLength++;
                                                            bDay = (byte)(poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16);
                                                            iLength++;
                                                            bHour = (byte)(poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16);
                                                            iLength++;
                                                            bMin = (byte)(poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16);
                                                            iLength++;
                                                            bSec = (byte)(poPacket.byData[iLength] / 16 * 10 + poPacket.byData[iLength] % 16);
                                                            iLength++;

                                                            // The amount is plain big-endian, not BCD: 00 00 27
                                                            // 10 gives 10000.
                                                            lData = poPacket.byData[iLength] * 16777216;
                                                            iLength++;
                                                            lData += poPacket.byData[iLength] * 65536;
                                                            iLength++;
                                                            lData += poPacket.byData[iLength] * 256;
                                                            iLength++;
                                                            lData += poPacket.byData[iLength];
                                                            iLength++;

                                                            // Count byte, passed on apart from the amount.
                                                            siCount = poPacket.byData[iLength];
                                                            iLength++;
                                                            // Sign byte after the count. As in the download
                                                            // records, 0x00 makes both the amount and the count
                                                            // negative; any other value keeps them positive.
                                                            if (poPacket.byData[iLength] == 0x00)//0x00:negative
                                                            {
                                                                lData = -lData;
                                                                siCount = (Int16)(-siCount);
                                                            }
                                                            iLength++;

                                                            bReaderID = poPacket.byData[iLength];
                                                            iLength++;

                                                            // Counter in two big-endian bytes: 01 2C gives 300.
                                                            // It is used for the password check below.
                                                            uiCounter = (ushort)(poPacket.byData[iLength] * 256);
                                                            iLength++;
                                                            uiCounter += poPacket.byData[iLength];
                                                            iLength++;

                                                            // Out values of the account call; they start at zero
                                                            // for each request.
                                                            lBalance = 0;
                                                            siRebateBalance = 0;

                                                            bool bPasswordOrFingerPrintNeeded = false;
                                                            bool bUseHolidayCredit = false;
                                                            byte bResponseCode = 0;
                                                            string sCandidateCode = "";
                                                            string sServiceCode = "";

                                                            // Prints card ID and counter to the console, for
                                                            // example 1234567890 - 300.
                                                            System.Console.WriteLine(lCardID.ToString() + " - " + uiCounter.ToString());

                                                            // When this check returns true and the card needs a
                                                            // password or fingerprint or uses holiday credit,
                                                            // the reply is three status bytes and
                                                            // RequestElectronicPurseAccountFromDatabase is not
                                                            // called. A false return gives See_CommandID_NAK
                                                            // with no data.
                                                            if (IsElectronicPursePasswordOrFingerPrintNeeded(lCardID, uiCounter, ref bPasswordOrFingerPrintNeeded, ref bUseHolidayCredit, ref bResponseCode) == true)
                                                            {
                                                                if ((bPasswordOrFingerPrintNeeded == true) || (bUseHolidayCredit == true))
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                    // Byte 0 maps the check's code (0 to 3, 1 to 4, 2 to
                                                                    // 17, anything else to 64), byte 1 is 18 or 19 for
                                                                    // the password flag, byte 2 is 34 or 35 for the
                                                                    // holiday flag. Code 0 with a password and no
                                                                    // holiday gives 3, 18, 35.
                                                                    poPacket.byData = new byte[3];
                                                                    if (bResponseCode == 0)
                                                                    {
                                                                        poPacket.byData[0] = 3;
                                                                    }
                                                                    else if (bResponseCode == 1)
                                                                    {
                                                                        poPacket.byData[0] = 4;
                                                                    }
                                                                    else if (bResponseCode == 2)
                                                                    {
                                                                        poPacket.byData[0] = 17;
                                                                    }
                                                                    else
                                                                    {
                                                                        poPacket.byData[0] = 64;
                                                                    }

                                                                    if (bPasswordOrFingerPrintNeeded == true)
                                                                    {
                                                                        poPacket.byData[1] = 18;
                                                                    }
                                                                    else
                                                                    {
                                                                        poPacket.byData[1] = 19;
                                                                    }

                                                                    if (bUseHolidayCredit == true)
                                                                    {
                                                                        poPacket.byData[2] = 34;
                                                                    }
                                                                    else
                                                                    {
                                                                        poPacket.byData[2] = 35;
                                                                    }
                                                                    // Leaves the sub-command switch; the reply at the
                                                                    // end of the command is still sent with these three
                                                                    // bytes.
                                                                    break;
                                                                }

                                                                bool bInvalidCardTypePassed = false;
                                                                // Passes false where the download path passes true.
                                                                // A true return gives NAK with data chosen by
                                                                // bResponseCode; a false return gives
                                                                // See_CommandID_NAK with no data.
                                                                if (RequestElectronicPurseAccountFromDatabase(poPacket.usTransmitterID, lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, lData, siCount, bReaderID, false, ref lBalance, ref siRebateBalance, ref bPasswordOrFingerPrintNeeded, ref bUseHolidayCredit, ref bResponseCode, ref bInvalidCardTypePassed))
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                    // Code 0 sends the balance and card codes. Codes 1
                                                                    // to 9 each send one status byte: 1 gives 4, 2 to 6
                                                                    // give 48 to 52, 7 gives 2, 8 gives 53, 9 gives 64.
                                                                    // Any other code sends 0.
                                                                    switch (bResponseCode)
                                                                    {
                                                                        case 0:
                                                                            {
                                                                                // Overwrites bResponseCode, but the switch has
                                                                                // already chosen this case, so the new value does
                                                                                // not change what is sent.
                                                                                RequestElectronicPurseCardInformation(lCardID, ref sCandidateCode, ref sServiceCode, ref bResponseCode);

                                                                                CMessageConvert oConverter = new CMessageConvert();
                                                                                //Candidate
                                                                                if (sCandidateCode.Length > 0)
                                                                                {
                                                                                    if (sCandidateCode.Length > 16)
                                                                                    {
                                                                                        sCandidateCode = sCandidateCode.Substring(0, 16);
                                                                                    }
                                                                                    sCandidateCode += " ";
                                                                                    sCandidateCode = oConverter.ConvertWinMessageToDosMessage(sCandidateCode).Trim();
                                                                                }
                                                                                //Service
                                                                                if (sServiceCode.Length > 0)
                                                                                {
                                                                                    if (sServiceCode.Length > 16)
                                                                                    {
                                                                                        sServiceCode = sServiceCode.Substring(0, 16);
                                                                                    }
                                                                                    sServiceCode += " ";
                                                                                    sServiceCode = oConverter.ConvertWinMessageToDosMessage(sServiceCode).Trim();
                                                                                }
                                                                                // The data is status 1, four balance bytes, one
                                                                                // rebate byte, then a length byte with the candidate
                                                                                // code and a length byte with the service code,
                                                                                // which makes 7 + candidate + 1 + service bytes.
                                                                                poPacket.byData = new byte[7 + sCandidateCode.Length + 1 + sServiceCode.Length];
                                                                                int index = 0;
                                                                                poPacket.byData[index++] = 1;

                                                                                // Only the absolute balance is sent, big-endian in
                                                                                // four bytes, and this reply has no sign byte: 70000
                                                                                // gives 0, 1, 17, 112.
                                                                                poPacket.byData[index++] = (byte)(Math.Abs(lBalance) / 16777216);
                                                                                poPacket.byData[index++] = (byte)((Math.Abs(lBalance) % 16777216) / 65536);
                                                                                poPacket.byData[index++] = (byte)(((Math.Abs(lBalance) % 16777216) % 65536) / 256);
                                                                                poPacket.byData[index++] = (byte)(((Math.Abs(lBalance) % 16777216) % 65536) % 256);
                                                                                // The cast to byte keeps the low eight bits of the
                                                                                // absolute rebate balance.
                                                                                poPacket.byData[index++] = (byte)Math.Abs(siRebateBalance);

                                                                                // Codes are written the same way as in the in/out
                                                                                // reply, a length byte and one byte per character.
                                                                                poPacket.byData[index++] = (byte)sCandidateCode.Length;
                                                                                for (int i = 0; i < sCandidateCode.Length; i++)
                                                                                {
                                                                                    poPacket.byData[index++] = (byte)sCandidateCode[i];
                                                                                }
                                                                                poPacket.byData[index++] = (byte)sServiceCode.Length;
                                                                                for (int i = 0; i < sServiceCode.Length; i++)
                                                                                {
                                                                                    poPacket.byData[index++] = (byte)sServiceCode[i];
                                                                                }

                                                                                // Looks up name and type for the camera links, as in
                                                                                // the in/out case.
                                                                                string sDeviceName = "Unknown";
                                                                                DeviceType enType = DeviceType.Unspecified;
                                                                                for (int i = 0; i < aDeviceProperty.Count; i++)
                                                                                {
                                                                                    SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                                                    if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                                                    {
                                                                                        sDeviceName = sDeviceProperty.sDeviceName;
                                                                                        enType = sDeviceProperty.enDeviceType;
                                                                                        break;
                                                                                    }
                                                                                }

                                                                                //[Capture IP Camera]
                                                                                RefreshDevicesCamerasLinkProperties();
                                                                                // Same matching as in the in/out case, but the
                                                                                // link's packet type must be CheckAccount.
                                                                                for (int i = 0; i < _DevicesCamerasLinkProperties.Count; i++)
                                                                                {
                                                                                    CDevicesCamerasLinkProperties oDevicesCamerasLinkProperties = (CDevicesCamerasLinkProperties)_DevicesCamerasLinkProperties[i];
                                                                                    if (oDevicesCamerasLinkProperties.sDeviceName.Equals(sDeviceName))
                                                                                    {
                                                                                        if (oDevicesCamerasLinkProperties.enDeviceType == enType)
                                                                                        {
                                                                                            if (oDevicesCamerasLinkProperties.enPacketType == CDevicesCamerasLinkProperties.EPacketType.CheckAccount)
                                                                                            {
                                                                                                for (int j = 0; j < aCameraProperty.Count; j++)
                                                                                                {
                                                                                                    SCameraProperty oSCameraProperty = (SCameraProperty)aCameraProperty[j];
                                                                                                    if (oSCameraProperty.sCameraName.Equals(oDevicesCamerasLinkProperties.sCameraName))
                                                                                                    {
                                                                                                        CCamerasProperties oCamerasProperties = new CCamerasProperties();
                                                                                                        oCamerasProperties.sCameraName = oSCameraProperty.sCameraName;
                                                                                                        oCamerasProperties.sDomain = oSCameraProperty.sDomain;
                                                                                                        oCamerasProperties.sUserName = oSCameraProperty.sUserName;
                                                                                                        oCamerasProperties.sPassword = oSCameraProperty.sPassword;
                                                                                                        oCamerasProperties.bUseProxy = oSCameraProperty.bUseProxy;
                                                                                                        oCamerasProperties.bBypassOnLocal = oSCameraProperty.bBypassOnLocal;
                                                                                                        oCamerasProperties.sProxyAddress = oSCameraProperty.sProxyAddress;
                                                                                                        oCamerasProperties.sBypassList = oSCameraProperty.sBypassList;
                                                                                                        oCamerasProperties.sURL = oSCameraProperty.sURI;

                                                                                                        CCaptureIPCamera oCaptureIPCamera = new CCaptureIPCamera(lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, oDevicesCamerasLinkProperties.enDeviceType, oDevicesCamerasLinkProperties.bReplaceCapturedImage);
                                                                                                        oCaptureIPCamera.CaptureIPCameraDataReceivedEvent += new CCaptureIPCamera.DCaptureIPCameraDataReceived(_CCaptureIPCamera_CaptureIPCameraDataReceivedEvent);
                                                                                                        oCaptureIPCamera.CamerasProperties = oCamerasProperties;
                                                                                                        // Tags these snapshots with transaction type 1.
                                                                                                        oCaptureIPCamera.TransactionType = 1;
                                                                                                        oCaptureIPCamera.Snapshot();
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                            break;
                                                                        case 1:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 4;
                                                                            break;
                                                                        case 2:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 48;
                                                                            break;
                                                                        case 3:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 49;
                                                                            break;
                                                                        case 4:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 50;
                                                                            break;
                                                                        case 5:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 51;
                                                                            break;
                                                                        case 6:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 52;
                                                                            break;
                                                                        case 7:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 2;
                                                                            break;
                                                                        case 8:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 53;
                                                                            break;
                                                                        case 9:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 64;
                                                                            break;
                                                                        // Codes not listed above send a single 0 byte.
                                                                        default:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 0;
                                                                            break;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Account call returned false; the reply has no
                                                                    // data.
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                    poPacket.byData = null;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Password check returned false.
                                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                poPacket.byData = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Wrong length for BOARD_TEST.
                                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                            poPacket.byData = null;
                                                        }
                                                    }
                                                    break;
                                                #endregion

                                                // Unknown purse sub-command: NAK with data byte 5.
                                                default:
                                                    {
                                                        enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                        poPacket.byData = new byte[1];
                                                        poPacket.byData[0] = 5;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Empty packet: no sub-command to read.
                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                            poPacket.byData = null;
                                        }

                                        //Send response packet
                                        poPacket.SwapTransmission();
                                        poPacket.usTransmitterID = 0xFFFF;
                                        poPacket.enResponseID = enResponse;
                                        // Same reply steps as the other device requests.
                                        if (poPacket.CompositePacket())
                                        {
                                            paDeviceClient.SendCommand(poPacket);
                                            Application.DoEvents();
                                        }
                                        break;
                                    }
                                #endregion

                                #region Electronic Purse Credit Captured Image Related [On Device Request]
                                // Purse image upload: sub-command byte, five BCD card ID bytes,
                                // six BCD time bytes, transaction type and board test bytes, then
                                // the image from index 14. Fewer than 14 bytes are dropped. No
                                // reply is sent, and both outcomes of the store leave the case the
                                // same way.
                                case CCalviTroPacket.CalviTroCommand.UPLOAD_ELECTRONIC_PURSE_CAPTURED_IMAGE:
                                    {
                                        if (poPacket.byData == null || poPacket.byData.Length < 14)
                                        {
                                            break;
                                        }
                                        // The sub-command byte at the front shifts every other
                                        // field one place later than in the in/out image.
                                        byte bSubCommand = poPacket.byData[0];
                                        long lCardID = 0;
                                        lCardID = (poPacket.byData[1] / 16 * 10 + poPacket.byData[1] % 16) * 100000000L;
                                        lCardID += (poPacket.byData[2] / 16 * 10 + poPacket.byData[2] % 16) * 1000000L;
                                        lCardID += (poPacket.byData[3] / 16 * 10 + poPacket.byData[3] % 16) * 10000L;
                                        lCardID += (poPacket.byData[4] / 16 * 10 + poPacket.byData[4] % 16) * 100L;
                                        lCardID += (poPacket.byData[5] / 16 * 10 + poPacket.byData[5] % 16);
                                        byte bYear = (byte)(poPacket.byData[6] / 16 * 10 + poPacket.byData[6] % 16);
                                        byte bMonth = (byte)(poPacket.byData[7] / 16 * 10 + poPacket.byData[7] % 16);
                                        byte bDay = (byte)(poPacket.byData[8] / 16 * 10 + poPacket.byData[8] % 16);
                                        byte bHour = (byte)(poPacket.byData[9] / 16 * 10 + poPacket.byData[9] % 16);
                                        byte bMin = (byte)(poPacket.byData[10] / 16 * 10 + poPacket.byData[10] % 16);
                                        byte bSec = (byte)(poPacket.byData[11] / 16 * 10 + poPacket.byData[11] % 16);
                                        byte bTransactionType = poPacket.byData[12];
                                        byte bBoardTestBit = poPacket.byData[13];

                                        //Captured Image
                                        CARRAYLIST oCapturedImage = new CARRAYLIST();
                                        // Image bytes start after the 14-byte header.
                                        for (int i = 14; i < poPacket.byData.Length; i++)
                                        {
                                            oCapturedImage.Add(poPacket.byData[i]);
                                        }

                                        if (RestoreElectronicPurseCapturedImageToDatabase(bSubCommand, lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, bTransactionType, bBoardTestBit, oCapturedImage) == false)
                                        {
                                            break;
                                        }
                                        break;
                                    }
                                #endregion

                                //Parking
                                #region Parking Related
                                case CCalviTroPacket.CalviTroCommand.PAYING_PARK_COMMAND:
                                    {
                                        // Parking commands. Byte 0 is the sub-command and iIndex
                                        // walks the fields after it. An empty packet gets
                                        // See_CommandID_NAK; an unknown sub-command gets NAK with
                                        // data byte 5.
                                        int iIndex = 0;
                                        if (poPacket.byData.Length >= 1)
                                        {
                                            switch ((EParkingCommand)poPacket.byData[iIndex++])
                                            {
                                                //User code password checking
                                                #region User code password checking
                                                case EParkingCommand.PARKING_USER_CODE_CHECKING:
                                                    {
                                                        // User code checking needs 11 bytes: the
                                                        // sub-command, a two-byte big-endian sequence number
                                                        // and eight password bytes. Any other length gets
                                                        // See_CommandID_NAK.
                                                        if (poPacket.byData.Length == 11)
                                                        {
                                                            // Sequence number, big-endian: 00 07 gives 7. It
                                                            // also takes the card ID's place in the snapshot
                                                            // below.
                                                            UInt16 uiSequenceNumber = (ushort)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            uiSequenceNumber += poPacket.byData[iIndex];
                                                            iIndex++;
                                                            string sPassword = "";
                                                            bool bDigitTerminationFound = false;
                                                            // Password bytes 0 to 9 become decimal digits. The
                                                            // first byte above 9 ends the password, and later
                                                            // bytes are skipped even if they are digits: 01 02
                                                            // 03 0A 04 gives "123". All eight bytes are always
                                                            // stepped over.
                                                            for (int i = 0; i < 8; i++)
                                                            {
                                                                if (poPacket.byData[iIndex] >= 0x00 && poPacket.byData[iIndex] <= 0x09 && bDigitTerminationFound == false)
                                                                {
                                                                    sPassword += poPacket.byData[iIndex].ToString();
                                                                }
                                                                else
                                                                {
                                                                    bDigitTerminationFound = true;
                                                                }
                                                                iIndex++;
                                                            }

                                                            // The request carries no time, so the time for the
                                                            // check and for any snapshot is read from the server
                                                            // clock.
                                                            DateTime dtNow = DateTime.Now;
                                                            // Only the last two digits of the year are kept,
                                                            // matching the two-digit years that the devices
                                                            // send.
                                                            byte bYear = (byte)(dtNow.Year % 100);
                                                            byte bMonth = (byte)dtNow.Month;
                                                            byte bDay = (byte)dtNow.Day;
                                                            byte bHour = (byte)dtNow.Hour;
                                                            byte bMin = (byte)dtNow.Minute;
                                                            byte bSec = (byte)dtNow.Second;

                                                            byte bResponseCode = 0;
                                                            string sName = "";

                                                            // A true return gives NAK with data by
                                                            // bResponseCode; a false return gives
                                                            // See_CommandID_NAK with no data.
                                                            if (IsParkigUserCodePasswordValid(poPacket.usTransmitterID, uiSequenceNumber, bYear, bMonth, bDay, bHour, bMin, bSec, sPassword, ref sName, ref bResponseCode) == true)
                                                            {
                                                                enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                switch (bResponseCode)
                                                                {
                                                                    case 0:
                                                                        {
                                                                            // Code 0 without a name sends 6, 10, 0. With a name
                                                                            // it sends 6, 9, the length and the converted name
                                                                            // of at most 16 characters.
                                                                            if (sName.Length == 0)
                                                                            {
                                                                                poPacket.byData = new byte[3];
                                                                                poPacket.byData[0] = 6;
                                                                                poPacket.byData[1] = 10;
                                                                                poPacket.byData[2] = 0;
                                                                            }
                                                                            else
                                                                            {
                                                                                CMessageConvert oConverter = new CMessageConvert();
                                                                                if (sName.Length > 16)
                                                                                {
                                                                                    sName = sName.Substring(0, 16);
                                                                                }
                                                                                sName += " ";
                                                                                sName = oConverter.ConvertWinMessageToDosMessage(sName).Trim();

                                                                                // A four-character name such as ABCD gives 2 + 4 + 1
                                                                                // = 7 bytes: 6, 9, 4 and the four characters.
                                                                                poPacket.byData = new byte[2 + sName.Length + 1];
                                                                                poPacket.byData[0] = 6;
                                                                                poPacket.byData[1] = 9;
                                                                                poPacket.byData[2] = (byte)sName.Length;
                                                                                int jIndex = 0;
                                                                                int xIndex = 3;
                                                                                while (jIndex < sName.Length)
                                                                                {
                                                                                    poPacket.byData[xIndex] = (byte)sName[jIndex];
                                                                                    jIndex++;
                                                                                    xIndex++;
                                                                                }
                                                                            }

                                                                            // Name and type for the Login camera links below.
                                                                            string sDeviceName = "Unknown";
                                                                            DeviceType enType = DeviceType.Unspecified;
                                                                            for (int i = 0; i < aDeviceProperty.Count; i++)
                                                                            {
                                                                                SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                                                if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                                                {
                                                                                    sDeviceName = sDeviceProperty.sDeviceName;
                                                                                    enType = sDeviceProperty.enDeviceType;
                                                                                    break;
                                                                                }
                                                                            }

                                                                            //[Capture IP Camera]
                                                                            RefreshDevicesCamerasLinkProperties();
                                                                            // Same matching as in the in/out case, for links
                                                                            // whose packet type is Login.
                                                                            for (int i = 0; i < _DevicesCamerasLinkProperties.Count; i++)
                                                                            {
                                                                                CDevicesCamerasLinkProperties oDevicesCamerasLinkProperties = (CDevicesCamerasLinkProperties)_DevicesCamerasLinkProperties[i];
                                                                                if (oDevicesCamerasLinkProperties.sDeviceName.Equals(sDeviceName))
                                                                                {
                                                                                    if (oDevicesCamerasLinkProperties.enDeviceType == enType)
                                                                                    {
                                                                                        if (oDevicesCamerasLinkProperties.enPacketType == CDevicesCamerasLinkProperties.EPacketType.Login)
                                                                                        {
                                                                                            for (int j = 0; j < aCameraProperty.Count; j++)
                                                                                            {
                                                                                                SCameraProperty oSCameraProperty = (SCameraProperty)aCameraProperty[j];
                                                                                                if (oSCameraProperty.sCameraName.Equals(oDevicesCamerasLinkProperties.sCameraName))
                                                                                                {
                                                                                                    CCamerasProperties oCamerasProperties = new CCamerasProperties();
                                                                                                    oCamerasProperties.sCameraName = oSCameraProperty.sCameraName;
                                                                                                    oCamerasProperties.sDomain = oSCameraProperty.sDomain;
                                                                                                    oCamerasProperties.sUserName = oSCameraProperty.sUserName;
                                                                                                    oCamerasProperties.sPassword = oSCameraProperty.sPassword;
                                                                                                    oCamerasProperties.bUseProxy = oSCameraProperty.bUseProxy;
                                                                                                    oCamerasProperties.bBypassOnLocal = oSCameraProperty.bBypassOnLocal;
                                                                                                    oCamerasProperties.sProxyAddress = oSCameraProperty.sProxyAddress;
                                                                                                    oCamerasProperties.sBypassList = oSCameraProperty.sBypassList;
                                                                                                    oCamerasProperties.sURL = oSCameraProperty.sURI;

                                                                                                    // The sequence number is passed where the other
                                                                                                    // paths pass a card ID.
                                                                                                    CCaptureIPCamera oCaptureIPCamera = new CCaptureIPCamera(uiSequenceNumber, bYear, bMonth, bDay, bHour, bMin, bSec, oDevicesCamerasLinkProperties.enDeviceType, oDevicesCamerasLinkProperties.bReplaceCapturedImage);
                                                                                                    oCaptureIPCamera.CaptureIPCameraDataReceivedEvent += new CCaptureIPCamera.DCaptureIPCameraDataReceived(_CCaptureIPCamera_CaptureIPCameraDataReceivedEvent);
                                                                                                    oCaptureIPCamera.CamerasProperties = oCamerasProperties;
                                                                                                    // Login snapshots are also tagged with transaction
                                                                                                    // type 1.
                                                                                                    oCaptureIPCamera.TransactionType = 1;
                                                                                                    oCaptureIPCamera.Snapshot();
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        break;
                                                                    // Codes 1, 2 and 3 send 7, 8 and 11; any other code
                                                                    // sends 0.
                                                                    case 1:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 7;
                                                                        break;
                                                                    case 2:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 8;
                                                                        break;
                                                                    case 3:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 11;
                                                                        break;
                                                                    default:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 0;
                                                                        break;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Check returned false; the reply has no data.
                                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                poPacket.byData = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Wrong length for user code checking.
                                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                            poPacket.byData = null;
                                                        }
                                                    }
                                                    break;
                                                #endregion

                                                //Account Checking
                                                #region Account Checking
                                                case EParkingCommand.PARKING_ACCOUNT_CHECKING:
                                                    {
                                                        // Account checking needs 41 bytes: 22 bytes of fixed
                                                        // fields (sub-command, card ID, time, counter,
                                                        // rebate balance, second counter, default fee,
                                                        // rebate), two length-prefixed strings and the
                                                        // reader byte. With that fixed total, the two
                                                        // strings together fill 16 bytes.
                                                        if (poPacket.byData.Length == 41)
                                                        {
                                                            long lCardID = 0;
                                                            lCardID = (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 100000000L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 1000000L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 10000L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 100L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bYear = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bMonth = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bDay = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bHour = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bMin = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bSec = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;

                                                            // Unsigned big-endian counter: 01 00 gives 256.
                                                            UInt16 uiCounter = (ushort)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            uiCounter += poPacket.byData[iIndex];
                                                            iIndex++;

                                                            // Signed 16-bit big-endian. The short arithmetic
                                                            // wraps, so FF FE gives -256 + 254 = -2, and 00 64
                                                            // gives 100.
                                                            short siRebateBalance = (short)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            siRebateBalance += poPacket.byData[iIndex];
                                                            iIndex++;

                                                            // Same signed decoding for the second counter, the
                                                            // default fee and the rebate that follow.
                                                            short siCounter = (short)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            siCounter += poPacket.byData[iIndex];
                                                            iIndex++;

                                                            short siDefaultFee = (short)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            siDefaultFee += poPacket.byData[iIndex];
                                                            iIndex++;

                                                            short siRebate = (short)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            siRebate += poPacket.byData[iIndex];
                                                            iIndex++;

                                                            // Location ID: a length byte, then that many bytes.
                                                            // Characters are taken up to the first 0x00, but
                                                            // iIndex still steps over the whole declared length:
                                                            // length 4 with 41 42 00 43 gives "AB".
                                                            byte bLocationIDLength = poPacket.byData[iIndex];
                                                            iIndex++;
                                                            string sLocationID = "";
                                                            bool bLocationIDDigitTerminationFound = false;
                                                            for (int i = 0; i < bLocationIDLength; i++)
                                                            {
                                                                if (bLocationIDDigitTerminationFound == false)
                                                                {
                                                                    if (poPacket.byData[iIndex] == 0x00)
                                                                    {
                                                                        bLocationIDDigitTerminationFound = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        sLocationID += ((char)poPacket.byData[iIndex]).ToString();
                                                                    }
                                                                }
                                                                iIndex++;
                                                            }

                                                            // Transaction ID, read the same way right after the
                                                            // location ID.
                                                            byte bTransactionIDLength = poPacket.byData[iIndex];
                                                            iIndex++;
                                                            string sTransactionID = "";
                                                            bool bTransactionIDDigitTerminationFound = false;
                                                            for (int i = 0; i < bTransactionIDLength; i++)
                                                            {
                                                                if (bTransactionIDDigitTerminationFound == false)
                                                                {
                                                                    if (poPacket.byData[iIndex] == 0x00)
                                                                    {
                                                                        bTransactionIDDigitTerminationFound = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        sTransactionID += ((char)poPacket.byData[iIndex]).ToString();
                                                                    }
                                                                }
                                                                iIndex++;
                                                            }

                                                            // The reader byte comes after both strings, so its
                                                            // position depends on their declared lengths.
                                                            byte bReaderID = poPacket.byData[iIndex];
                                                            iIndex++;

                                                            byte bResponseCode = 0;
                                                            // Passes false for the boolean argument. A true
                                                            // return gives NAK with a reply byte chosen by
                                                            // bResponseCode; a false return gives
                                                            // See_CommandID_NAK with no data.
                                                            if (RequestParkingPlaceFromDatabase(poPacket.usTransmitterID, lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, uiCounter, siRebateBalance, siCounter, siDefaultFee, siRebate, sLocationID, sTransactionID, bReaderID, false, ref bResponseCode) == true)
                                                            {
                                                                enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                // Code 0 answers 128 and starts a VehicleInput
                                                                // snapshot. Codes 51 to 61 answer 129 to 139 in
                                                                // order, 62 gives 141, 63 gives 140 and 64 gives
                                                                // 142. Any other code answers 0.
                                                                switch (bResponseCode)
                                                                {
                                                                    case 0:
                                                                        {
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 128;

                                                                            // Name and type for the VehicleInput camera links.
                                                                            string sDeviceName = "Unknown";
                                                                            DeviceType enType = DeviceType.Unspecified;
                                                                            for (int i = 0; i < aDeviceProperty.Count; i++)
                                                                            {
                                                                                SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                                                if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                                                {
                                                                                    sDeviceName = sDeviceProperty.sDeviceName;
                                                                                    enType = sDeviceProperty.enDeviceType;
                                                                                    break;
                                                                                }
                                                                            }

                                                                            //[Capture IP Camera]
                                                                            RefreshDevicesCamerasLinkProperties();
                                                                            for (int i = 0; i < _DevicesCamerasLinkProperties.Count; i++)
                                                                            {
                                                                                CDevicesCamerasLinkProperties oDevicesCamerasLinkProperties = (CDevicesCamerasLinkProperties)_DevicesCamerasLinkProperties[i];
                                                                                if (oDevicesCamerasLinkProperties.sDeviceName.Equals(sDeviceName))
                                                                                {
                                                                                    if (oDevicesCamerasLinkProperties.enDeviceType == enType)
                                                                                    {
                                                                                        // Only links whose packet type is VehicleInput are
                                                                                        // used here.
                                                                                        if (oDevicesCamerasLinkProperties.enPacketType == CDevicesCamerasLinkProperties.EPacketType.VehicleInput)
                                                                                        {
                                                                                            for (int j = 0; j < aCameraProperty.Count; j++)
                                                                                            {
                                                                                                SCameraProperty oSCameraProperty = (SCameraProperty)aCameraProperty[j];
                                                                                                if (oSCameraProperty.sCameraName.Equals(oDevicesCamerasLinkProperties.sCameraName))
                                                                                                {
                                                                                                    CCamerasProperties oCamerasProperties = new CCamerasProperties();
                                                                                                    oCamerasProperties.sCameraName = oSCameraProperty.sCameraName;
                                                                                                    oCamerasProperties.sDomain = oSCameraProperty.sDomain;
                                                                                                    oCamerasProperties.sUserName = oSCameraProperty.sUserName;
                                                                                                    oCamerasProperties.sPassword = oSCameraProperty.sPassword;
                                                                                                    oCamerasProperties.bUseProxy = oSCameraProperty.bUseProxy;
                                                                                                    oCamerasProperties.bBypassOnLocal = oSCameraProperty.bBypassOnLocal;
                                                                                                    oCamerasProperties.sProxyAddress = oSCameraProperty.sProxyAddress;
                                                                                                    oCamerasProperties.sBypassList = oSCameraProperty.sBypassList;
                                                                                                    oCamerasProperties.sURL = oSCameraProperty.sURI;

                                                                                                    CCaptureIPCamera oCaptureIPCamera = new CCaptureIPCamera(lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, oDevicesCamerasLinkProperties.enDeviceType, oDevicesCamerasLinkProperties.bReplaceCapturedImage);
                                                                                                    oCaptureIPCamera.CaptureIPCameraDataReceivedEvent += new CCaptureIPCamera.DCaptureIPCameraDataReceived(_CCaptureIPCamera_CaptureIPCameraDataReceivedEvent);
                                                                                                    oCaptureIPCamera.CamerasProperties = oCamerasProperties;
                                                                                                    // Vehicle input snapshots are tagged with
                                                                                                    // transaction type 2.
                                                                                                    oCaptureIPCamera.TransactionType = 2;
                                                                                                    oCaptureIPCamera.Snapshot();
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        break;
                                                                    case 51:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 129;
                                                                        break;
                                                                    case 52:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 130;
                                                                        break;
                                                                    case 53:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 131;
                                                                        break;
                                                                    case 54:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 132;
                                                                        break;
                                                                    case 55:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 133;
                                                                        break;
                                                                    case 56:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 134;
                                                                        break;
                                                                    case 57:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 135;
                                                                        break;
                                                                    case 58:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 136;
                                                                        break;
                                                                    case 59:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 137;
                                                                        break;
                                                                    case 60:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 138;
                                                                        break;
                                                                    case 61:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 139;
                                                                        break;
                                                                    case 62:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 141;
                                                                        break;
                                                                    case 63:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 140;
                                                                        break;
                                                                    case 64:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 142;
                                                                        break;
                                                                    default:
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 0;
                                                                        break;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Account call returned false.
                                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                poPacket.byData = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Wrong length for account checking.
                                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                            poPacket.byData = null;
                                                        }
                                                    }
                                                    break;
                                                #endregion

                                                //Card Information
                                                #region Card Information
                                                case EParkingCommand.PARKING_REQUEST_FOR_CARD_INFORMATION:
                                                    {
                                                        // Card information needs 17 bytes: sub-command, five
                                                        // BCD card bytes, six BCD time bytes, a two-byte
                                                        // counter, the reader and a two-byte validation
                                                        // counter.
                                                        if (poPacket.byData.Length == 17)
                                                        {
                                                            long lCardID = 0;
                                                            lCardID = (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 100000000L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 1000000L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 10000L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16) * 100L;
                                                            iIndex++;
                                                            lCardID += (poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bYear = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bMonth = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bDay = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bHour = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bMin = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;
                                                            byte bSec = (byte)(poPacket.byData[iIndex] / 16 * 10 + poPacket.byData[iIndex] % 16);
                                                            iIndex++;

                                                            UInt16 uiCounter = (ushort)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            uiCounter += poPacket.byData[iIndex];
                                                            iIndex++;

                                                            // The reader byte sits between the two counters
                                                            // here.
                                                            byte bReaderID = poPacket.byData[iIndex];
                                                            iIndex++;

                                                            // The validation counter feeds only the password
                                                            // check; uiCounter goes to the account call.
                                                            UInt16 uiValidationCounter = (ushort)(poPacket.byData[iIndex] * 256);
                                                            iIndex++;
                                                            uiValidationCounter += poPacket.byData[iIndex];
                                                            iIndex++;

                                                            bool bPasswordOrFingerPrintNeeded = false;
                                                            bool bUseHolidayCredit = false;
                                                            byte bResponseCode = 0;
                                                            // 0xFF start values for the parking and purse codes.
                                                            // If the account call leaves them unchanged, the
                                                            // reply sends 196 and 197 for those parts.
                                                            byte bParkingResponseCode = 0xFF;
                                                            byte bPurseResponseCode = 0xFF;
                                                            int iDiscount = 0;
                                                            long lCustomerBalance = 0;
                                                            short siCustomerRebateBalance = 0;
                                                            long lBalance = 0;
                                                            short siRebateBalance = 0;
                                                            long lParkingBalance = 0;
                                                            short siParkingRebateBalance = 0;
                                                            bool bParkingPasswordOrFingerPrintNeeded = false;
                                                            bool bParkingUseHolidayCredit = false;
                                                            string sParkingCandidateCode = "";
                                                            string sParkingServiceCode = "";
                                                            long lPurseBalance = 0;
                                                            short siPurseRebateBalance = 0;
                                                            bool bPursePasswordOrFingerPrintNeeded = false;
                                                            bool bPurseUseHolidayCredit = false;
                                                            string sPurseCandidateCode = "";
                                                            string sPurseServiceCode = "";

                                                            // Same three-byte password and holiday reply as
                                                            // BOARD_TEST, but the check uses the validation
                                                            // counter.
                                                            if (IsParkingPasswordOrFingerPrintNeeded(lCardID, uiValidationCounter, ref bPasswordOrFingerPrintNeeded, ref bUseHolidayCredit, ref bResponseCode) == true)
                                                            {
                                                                if ((bPasswordOrFingerPrintNeeded == true) || (bUseHolidayCredit == true))
                                                                {
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                    poPacket.byData = new byte[3];

                                                                    if (bResponseCode == 0)
                                                                    {
                                                                        poPacket.byData[0] = 3;
                                                                    }
                                                                    else if (bResponseCode == 1)
                                                                    {
                                                                        poPacket.byData[0] = 4;
                                                                    }
                                                                    else if (bResponseCode == 2)
                                                                    {
                                                                        poPacket.byData[0] = 17;
                                                                    }
                                                                    else
                                                                    {
                                                                        poPacket.byData[0] = 64;
                                                                    }

                                                                    if (bPasswordOrFingerPrintNeeded == true)
                                                                    {
                                                                        poPacket.byData[1] = 18;
                                                                    }
                                                                    else
                                                                    {
                                                                        poPacket.byData[1] = 19;
                                                                    }

                                                                    if (bUseHolidayCredit == true)
                                                                    {
                                                                        poPacket.byData[2] = 34;
                                                                    }
                                                                    else
                                                                    {
                                                                        poPacket.byData[2] = 35;
                                                                    }
                                                                    // Leaves the sub-command switch, so the three status
                                                                    // bytes are sent by the reply at the end.
                                                                    break;
                                                                }

                                                                // Returns separate codes for the parking and purse
                                                                // parts besides bResponseCode. A false return gives
                                                                // See_CommandID_NAK with no data.
                                                                if (RequestParkingAccountFromDatabase(poPacket.usTransmitterID, lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, uiCounter, bReaderID, false, ref iDiscount, ref lBalance, ref siRebateBalance, ref lParkingBalance, ref siParkingRebateBalance, ref bParkingPasswordOrFingerPrintNeeded, ref bParkingUseHolidayCredit, ref lPurseBalance, ref siPurseRebateBalance, ref bPursePasswordOrFingerPrintNeeded, ref bPurseUseHolidayCredit, ref bResponseCode, ref bParkingResponseCode, ref bPurseResponseCode) == true)
                                                                {
                                                                    // bAccessWebCode decides whether the long customer
                                                                    // reply is built; bFirstResponseCode becomes its
                                                                    // first byte.
                                                                    bool bAccessWebCode = false;
                                                                    byte bFirstResponseCode = 0;
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                                    // Code 0 reads the parking and purse card codes and
                                                                    // uses first byte 176. Code 112 uses 192 and leaves
                                                                    // those codes empty. Every other code sends one
                                                                    // status byte and stops here.
                                                                    switch (bResponseCode)
                                                                    {
                                                                        case 0:
                                                                            {
                                                                                // Both lookups write into bResponseCode, which
                                                                                // RequestCarSpecificationFromDatabase sets again
                                                                                // before it is read.
                                                                                RequestParkingCardInformation(lCardID, ref sParkingCandidateCode, ref sParkingServiceCode, ref bResponseCode);

                                                                                RequestElectronicPurseCardInformation(lCardID, ref sPurseCandidateCode, ref sPurseServiceCode, ref bResponseCode);

                                                                                bAccessWebCode = true;
                                                                                bFirstResponseCode = 176;

                                                                                // Name and type for the VehicleOutput camera links.
                                                                                string sDeviceName = "Unknown";
                                                                                DeviceType enType = DeviceType.Unspecified;
                                                                                for (int i = 0; i < aDeviceProperty.Count; i++)
                                                                                {
                                                                                    SDeviceProperty sDeviceProperty = (SDeviceProperty)aDeviceProperty[i];
                                                                                    if (sDeviceProperty.usDeviceID == poPacket.usTransmitterID)
                                                                                    {
                                                                                        sDeviceName = sDeviceProperty.sDeviceName;
                                                                                        enType = sDeviceProperty.enDeviceType;
                                                                                        break;
                                                                                    }
                                                                                }

                                                                                //[Capture IP Camera]
                                                                                RefreshDevicesCamerasLinkProperties();
                                                                                for (int i = 0; i < _DevicesCamerasLinkProperties.Count; i++)
                                                                                {
                                                                                    CDevicesCamerasLinkProperties oDevicesCamerasLinkProperties = (CDevicesCamerasLinkProperties)_DevicesCamerasLinkProperties[i];
                                                                                    if (oDevicesCamerasLinkProperties.sDeviceName.Equals(sDeviceName))
                                                                                    {
                                                                                        if (oDevicesCamerasLinkProperties.enDeviceType == enType)
                                                                                        {
                                                                                            // Only links whose packet type is VehicleOutput are
                                                                                            // used here.
                                                                                            if (oDevicesCamerasLinkProperties.enPacketType == CDevicesCamerasLinkProperties.EPacketType.VehicleOutput)
                                                                                            {
                                                                                                for (int j = 0; j < aCameraProperty.Count; j++)
                                                                                                {
                                                                                                    SCameraProperty oSCameraProperty = (SCameraProperty)aCameraProperty[j];
                                                                                                    if (oSCameraProperty.sCameraName.Equals(oDevicesCamerasLinkProperties.sCameraName))
                                                                                                    {
                                                                                                        CCamerasProperties oCamerasProperties = new CCamerasProperties();
                                                                                                        oCamerasProperties.sCameraName = oSCameraProperty.sCameraName;
                                                                                                        oCamerasProperties.sDomain = oSCameraProperty.sDomain;
                                                                                                        oCamerasProperties.sUserName = oSCameraProperty.sUserName;
                                                                                                        oCamerasProperties.sPassword = oSCameraProperty.sPassword;
                                                                                                        oCamerasProperties.bUseProxy = oSCameraProperty.bUseProxy;
                                                                                                        oCamerasProperties.bBypassOnLocal = oSCameraProperty.bBypassOnLocal;
                                                                                                        oCamerasProperties.sProxyAddress = oSCameraProperty.sProxyAddress;
                                                                                                        oCamerasProperties.sBypassList = oSCameraProperty.sBypassList;
                                                                                                        oCamerasProperties.sURL = oSCameraProperty.sURI;

                                                                                                        CCaptureIPCamera oCaptureIPCamera = new CCaptureIPCamera(lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, oDevicesCamerasLinkProperties.enDeviceType, oDevicesCamerasLinkProperties.bReplaceCapturedImage);
                                                                                                        oCaptureIPCamera.CaptureIPCameraDataReceivedEvent += new CCaptureIPCamera.DCaptureIPCameraDataReceived(_CCaptureIPCamera_CaptureIPCameraDataReceivedEvent);
                                                                                                        oCaptureIPCamera.CamerasProperties = oCamerasProperties;
                                                                                                        // Vehicle output snapshots are tagged with
                                                                                                        // transaction type 4.
                                                                                                        oCaptureIPCamera.TransactionType = 4;
                                                                                                        oCaptureIPCamera.Snapshot();
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                            break;
                                                                        // 101 to 106 map to 177 to 182, 108 to 184, 109 to
                                                                        // 199, 110 to 198 and 111 to 200. 107 is not listed
                                                                        // and, like any other unlisted code, sends 0.
                                                                        case 101:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 177;
                                                                            break;
                                                                        case 102:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 178;
                                                                            break;
                                                                        case 103:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 179;
                                                                            break;
                                                                        case 104:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 180;
                                                                            break;
                                                                        case 105:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 181;
                                                                            break;
                                                                        case 106:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 182;
                                                                            break;
                                                                        case 108:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 184;
                                                                            break;
                                                                        case 109:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 199;
                                                                            break;
                                                                        case 110:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 198;
                                                                            break;
                                                                        case 111:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 200;
                                                                            break;
                                                                        case 112:
                                                                            // Builds the long reply without the parking and
                                                                            // purse card codes, which stay empty.
                                                                            bAccessWebCode = true;
                                                                            bFirstResponseCode = 192;
                                                                            break;
                                                                        default:
                                                                            poPacket.byData = new byte[1];
                                                                            poPacket.byData[0] = 0;
                                                                            break;
                                                                    }
                                                                    // Only codes 0 and 112 go on; for the rest, the
                                                                    // break leaves the sub-command switch and the
                                                                    // one-byte reply is sent.
                                                                    if (bAccessWebCode == false)
                                                                    {
                                                                        break;
                                                                    }
                                                                    // Customer fields start empty. Fields the lookup
                                                                    // leaves empty are sent as zero length with the
                                                                    // empty-field tag.
                                                                    string sCustomerName = "";
                                                                    string sCustomerAddress = "";
                                                                    string sCustomerPointCode = "";
                                                                    string sCustomerVersion = "";
                                                                    string sCustomerDescription = "";
                                                                    string sCustomerDescription2 = "";
                                                                    // Fills the customer fields, the discount and the
                                                                    // customer balance. Code 0 builds the long reply,
                                                                    // the listed codes send one byte, and a false return
                                                                    // sends 177.
                                                                    if (RequestCarSpecificationFromDatabase(lCardID, ref sCustomerName, ref sCustomerAddress, ref sCustomerPointCode, ref sCustomerVersion, ref sCustomerDescription, ref sCustomerDescription2, ref iDiscount, ref lCustomerBalance, ref siCustomerRebateBalance, ref bResponseCode))
                                                                    {
                                                                        switch (bResponseCode)
                                                                        {
                                                                            case 0:
                                                                                {
                                                                                    // The four card codes go through the same cut,
                                                                                    // converter and trim as in the other replies.
                                                                                    CMessageConvert oConverter = new CMessageConvert();
                                                                                    if (sParkingCandidateCode.Length > 0)
                                                                                    {
                                                                                        if (sParkingCandidateCode.Length > 16)
                                                                                        {
                                                                                            sParkingCandidateCode = sParkingCandidateCode.Substring(0, 16);
                                                                                        }
                                                                                        sParkingCandidateCode += " ";
                                                                                        sParkingCandidateCode = oConverter.ConvertWinMessageToDosMessage(sParkingCandidateCode).Trim();
                                                                                    }
                                                                                    if (sParkingServiceCode.Length > 0)
                                                                                    {
                                                                                        if (sParkingServiceCode.Length > 16)
                                                                                        {
                                                                                            sParkingServiceCode = sParkingServiceCode.Substring(0, 16);
                                                                                        }
                                                                                        sParkingServiceCode += " ";
                                                                                        sParkingServiceCode = oConverter.ConvertWinMessageToDosMessage(sParkingServiceCode).Trim();
                                                                                    }
                                                                                    if (sPurseCandidateCode.Length > 0)
                                                                                    {
                                                                                        if (sPurseCandidateCode.Length > 16)
                                                                                        {
                                                                                            sPurseCandidateCode = sPurseCandidateCode.Substring(0, 16);
                                                                                        }
                                                                                        sPurseCandidateCode += " ";
                                                                                        sPurseCandidateCode = oConverter.ConvertWinMessageToDosMessage(sPurseCandidateCode).Trim();
                                                                                    }
                                                                                    if (sPurseServiceCode.Length > 0)
                                                                                    {
                                                                                        if (sPurseServiceCode.Length > 16)
                                                                                        {
                                                                                            sPurseServiceCode = sPurseServiceCode.Substring(0, 16);
                                                                                        }
                                                                                        sPurseServiceCode += " ";
                                                                                        sPurseServiceCode = oConverter.ConvertWinMessageToDosMessage(sPurseServiceCode).Trim();
                                                                                    }

                                                                                    // Each tag starts at the value for an empty field
                                                                                    // and switches when the field has text: name 186 or
                                                                                    // 185, address 188 or 187, point code 190 or 189,
                                                                                    // version 193 or 191, description 195 or 194.
                                                                                    byte bCustomerNameTag = 186;
                                                                                    byte bCustomerAddressTag = 188;
                                                                                    byte bCustomerPointCodeTag = 190;
                                                                                    byte bCustomerVersionTag = 193;
                                                                                    byte bCustomerDescriptionTag = 195;
                                                                                    if (sCustomerName.Length > 0)
                                                                                    {
                                                                                        if (sCustomerName.Length > 16)
                                                                                        {
                                                                                            sCustomerName = sCustomerName.Substring(0, 16);
                                                                                        }
                                                                                        sCustomerName += " ";
                                                                                        sCustomerName = oConverter.ConvertWinMessageToDosMessage(sCustomerName).Trim();
                                                                                        bCustomerNameTag = 185;
                                                                                    }
                                                                                    if (sCustomerAddress.Length > 0)
                                                                                    {
                                                                                        if (sCustomerAddress.Length > 16)
                                                                                        {
                                                                                            sCustomerAddress = sCustomerAddress.Substring(0, 16);
                                                                                        }
                                                                                        sCustomerAddress += " ";
                                                                                        sCustomerAddress = oConverter.ConvertWinMessageToDosMessage(sCustomerAddress).Trim();
                                                                                        bCustomerAddressTag = 187;
                                                                                    }
                                                                                    if (sCustomerPointCode.Length > 0)
                                                                                    {
                                                                                        if (sCustomerPointCode.Length > 16)
                                                                                        {
                                                                                            sCustomerPointCode = sCustomerPointCode.Substring(0, 16);
                                                                                        }
                                                                                        sCustomerPointCode += " ";
                                                                                        sCustomerPointCode = oConverter.ConvertWinMessageToDosMessage(sCustomerPointCode).Trim();
                                                                                        bCustomerPointCodeTag = 189;
                                                                                    }
                                                                                    if (sCustomerVersion.Length > 0)
                                                                                    {
                                                                                        if (sCustomerVersion.Length > 16)
                                                                                        {
                                                                                            sCustomerVersion = sCustomerVersion.Substring(0, 16);
                                                                                        }
                                                                                        sCustomerVersion += " ";
                                                                                        sCustomerVersion = oConverter.ConvertWinMessageToDosMessage(sCustomerVersion).Trim();
                                                                                        bCustomerVersionTag = 191;
                                                                                    }
                                                                                    // The description is only cut to 16 characters and
                                                                                    // does not pass through the converter. The second
                                                                                    // description is sent as it comes, uncut and with a
                                                                                    // length byte but no tag.
                                                                                    if (sCustomerDescription.Length > 0)
                                                                                    {
                                                                                        if (sCustomerDescription.Length > 16)
                                                                                        {
                                                                                            sCustomerDescription = sCustomerDescription.Substring(0, 16);
                                                                                        }
                                                                                        bCustomerDescriptionTag = 194;
                                                                                    }

                                                                                    // The size follows the layout written below: first
                                                                                    // byte; each tagged field as tag, length and text;
                                                                                    // the second description as length and text; six
                                                                                    // discount bytes; two balance blocks of four bytes
                                                                                    // plus rebate and sign; parking and purse blocks of
                                                                                    // status, four balance bytes, rebate and two
                                                                                    // length-prefixed codes. With every text empty it is
                                                                                    // 3 + 2 + 2 + 2 + 2 + 1 + 12 + 6 + 8 + 8 = 46 bytes.
                                                                                    poPacket.byData = new byte[3 + sCustomerName.Length
                                                                                        + 2 + sCustomerAddress.Length
                                                                                        + 2 + sCustomerPointCode.Length
                                                                                        + 2 + sCustomerVersion.Length
                                                                                        + 2 + sCustomerDescription.Length
                                                                                        + 1 + sCustomerDescription2.Length
                                                                                        + 6 + 4 + 1 + 1
                                                                                        + 4 + 1 + 1
                                                                                        + 1 + 4 + 1 + 1 + sParkingCandidateCode.Length + 1 + sParkingServiceCode.Length
                                                                                        + 1 + 4 + 1 + 1 + sPurseCandidateCode.Length + 1 + sPurseServiceCode.Length];
                                                                                    int index = 0;
                                                                                    // 176 after code 0, 192 after code 112.
                                                                                    poPacket.byData[index++] = bFirstResponseCode;
                                                                                    poPacket.byData[index++] = bCustomerNameTag;
                                                                                    poPacket.byData[index++] = (byte)sCustomerName.Length;
                                                                                    for (int i = 0; i < sCustomerName.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sCustomerName[i];
                                                                                    }
                                                                                    poPacket.byData[index++] = bCustomerAddressTag;
                                                                                    poPacket.byData[index++] = (byte)sCustomerAddress.Length;
                                                                                    for (int i = 0; i < sCustomerAddress.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sCustomerAddress[i];
                                                                                    }
                                                                                    poPacket.byData[index++] = bCustomerPointCodeTag;
                                                                                    poPacket.byData[index++] = (byte)sCustomerPointCode.Length;
                                                                                    for (int i = 0; i < sCustomerPointCode.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sCustomerPointCode[i];
                                                                                    }
                                                                                    poPacket.byData[index++] = bCustomerVersionTag;
                                                                                    poPacket.byData[index++] = (byte)sCustomerVersion.Length;
                                                                                    for (int i = 0; i < sCustomerVersion.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sCustomerVersion[i];
                                                                                    }
                                                                                    poPacket.byData[index++] = bCustomerDescriptionTag;
                                                                                    poPacket.byData[index++] = (byte)sCustomerDescription.Length;
                                                                                    for (int i = 0; i < sCustomerDescription.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sCustomerDescription[i];
                                                                                    }
                                                                                    // The second description has a length byte but no
                                                                                    // tag in front of it.
                                                                                    poPacket.byData[index++] = (byte)sCustomerDescription2.Length;
                                                                                    for (int i = 0; i < sCustomerDescription2.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sCustomerDescription2[i];
                                                                                    }
                                                                                    //Discount
                                                                                    poPacket.byData[index++] = (byte)(iDiscount / 100000000);
                                                                                    // The discount goes out as six bytes holding plain
                                                                                    // numbers, not BCD: ten-millions digit groups, then
                                                                                    // two-digit groups. 12345678 gives 0, 1, 2, 34, 56,
                                                                                    // 78.
                                                                                    poPacket.byData[index++] = (byte)((iDiscount % 100000000) / 10000000);
                                                                                    poPacket.byData[index++] = (byte)(((iDiscount % 100000000) % 10000000) / 1000000);
                                                                                    poPacket.byData[index++] = (byte)((((iDiscount % 100000000) % 10000000) % 1000000) / 10000);
                                                                                    poPacket.byData[index++] = (byte)(((((iDiscount % 100000000) % 10000000) % 1000000) % 10000) / 100);
                                                                                    poPacket.byData[index++] = (byte)(((((iDiscount % 100000000) % 10000000) % 1000000) % 10000) % 100);
                                                                                    //Customer balance
                                                                                    poPacket.byData[index++] = (byte)(Math.Abs(lCustomerBalance) / 16777216);
                                                                                    // Customer balance as four big-endian bytes of its
                                                                                    // absolute value, then the absolute rebate byte,
                                                                                    // then a sign byte: 0x00 when either value is
                                                                                    // negative, 0x01 otherwise. A balance of -300 gives
                                                                                    // 0, 0, 1, 44, rebate, 0x00.
                                                                                    poPacket.byData[index++] = (byte)((Math.Abs(lCustomerBalance) % 16777216) / 65536);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lCustomerBalance) % 16777216) % 65536) / 256);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lCustomerBalance) % 16777216) % 65536) % 256);
                                                                                    poPacket.byData[index++] = (byte)Math.Abs(siCustomerRebateBalance);
                                                                                    if ((lCustomerBalance < 0) || (siCustomerRebateBalance < 0))
                                                                                    {
                                                                                        poPacket.byData[index++] = 0x00;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        poPacket.byData[index++] = 0x01;
                                                                                    }
                                                                                    //Balance
                                                                                    poPacket.byData[index++] = (byte)(Math.Abs(lBalance) / 16777216);
                                                                                    // Balance from the account call, written with the
                                                                                    // same layout and sign rule as the customer balance.
                                                                                    poPacket.byData[index++] = (byte)((Math.Abs(lBalance) % 16777216) / 65536);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lBalance) % 16777216) % 65536) / 256);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lBalance) % 16777216) % 65536) % 256);
                                                                                    poPacket.byData[index++] = (byte)Math.Abs(siRebateBalance);
                                                                                    if ((lBalance < 0) || (siRebateBalance < 0))
                                                                                    {
                                                                                        poPacket.byData[index++] = 0x00;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        poPacket.byData[index++] = 0x01;
                                                                                    }
                                                                                    //Parking
                                                                                    switch (bParkingResponseCode)
                                                                                    {
                                                                                        // Parking status byte: codes 0 to 9 map as in the
                                                                                        // purse reply (0 gives 1, 7 gives 2), 0xFF gives
                                                                                        // 196, other codes give 0. index advances once after
                                                                                        // the switch.
                                                                                        case 0:
                                                                                            poPacket.byData[index] = 1;
                                                                                            break;
                                                                                        case 1:
                                                                                            poPacket.byData[index] = 4;
                                                                                            break;
                                                                                        case 2:
                                                                                            poPacket.byData[index] = 48;
                                                                                            break;
                                                                                        case 3:
                                                                                            poPacket.byData[index] = 49;
                                                                                            break;
                                                                                        case 4:
                                                                                            poPacket.byData[index] = 50;
                                                                                            break;
                                                                                        case 5:
                                                                                            poPacket.byData[index] = 51;
                                                                                            break;
                                                                                        case 6:
                                                                                            poPacket.byData[index] = 52;
                                                                                            break;
                                                                                        case 7:
                                                                                            poPacket.byData[index] = 2;
                                                                                            break;
                                                                                        case 8:
                                                                                            poPacket.byData[index] = 53;
                                                                                            break;
                                                                                        case 9:
                                                                                            poPacket.byData[index] = 64;
                                                                                            break;
                                                                                        case 0xFF:
                                                                                            poPacket.byData[index] = 196;
                                                                                            break;
                                                                                        default:
                                                                                            poPacket.byData[index] = 0;
                                                                                            break;
                                                                                    }
                                                                                    index++;
                                                                                    // The parking balance block carries no sign byte;
                                                                                    // only absolute values are sent.
                                                                                    poPacket.byData[index++] = (byte)(Math.Abs(lParkingBalance) / 16777216);
                                                                                    poPacket.byData[index++] = (byte)((Math.Abs(lParkingBalance) % 16777216) / 65536);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lParkingBalance) % 16777216) % 65536) / 256);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lParkingBalance) % 16777216) % 65536) % 256);
                                                                                    poPacket.byData[index++] = (byte)Math.Abs(siParkingRebateBalance);
                                                                                    poPacket.byData[index++] = (byte)sParkingCandidateCode.Length;
                                                                                    for (int i = 0; i < sParkingCandidateCode.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sParkingCandidateCode[i];
                                                                                    }
                                                                                    poPacket.byData[index++] = (byte)sParkingServiceCode.Length;
                                                                                    for (int i = 0; i < sParkingServiceCode.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sParkingServiceCode[i];
                                                                                    }
                                                                                    //Electronic purse
                                                                                    switch (bPurseResponseCode)
                                                                                    {
                                                                                        // The purse status byte uses the same mapping,
                                                                                        // except that 0xFF gives 197.
                                                                                        case 0:
                                                                                            poPacket.byData[index] = 1;
                                                                                            break;
                                                                                        case 1:
                                                                                            poPacket.byData[index] = 4;
                                                                                            break;
                                                                                        case 2:
                                                                                            poPacket.byData[index] = 48;
                                                                                            break;
                                                                                        case 3:
                                                                                            poPacket.byData[index] = 49;
                                                                                            break;
                                                                                        case 4:
                                                                                            poPacket.byData[index] = 50;
                                                                                            break;
                                                                                        case 5:
                                                                                            poPacket.byData[index] = 51;
                                                                                            break;
                                                                                        case 6:
                                                                                            poPacket.byData[index] = 52;
                                                                                            break;
                                                                                        case 7:
                                                                                            poPacket.byData[index] = 2;
                                                                                            break;
                                                                                        case 8:
                                                                                            poPacket.byData[index] = 53;
                                                                                            break;
                                                                                        case 9:
                                                                                            poPacket.byData[index] = 64;
                                                                                            break;
                                                                                        case 0xFF:
                                                                                            poPacket.byData[index] = 197;
                                                                                            break;
                                                                                        default:
                                                                                            poPacket.byData[index] = 0;
                                                                                            break;
                                                                                    }
                                                                                    index++;
                                                                                    poPacket.byData[index++] = (byte)(Math.Abs(lPurseBalance) / 16777216);
                                                                                    poPacket.byData[index++] = (byte)((Math.Abs(lPurseBalance) % 16777216) / 65536);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lPurseBalance) % 16777216) % 65536) / 256);
                                                                                    poPacket.byData[index++] = (byte)(((Math.Abs(lPurseBalance) % 16777216) % 65536) % 256);
                                                                                    poPacket.byData[index++] = (byte)Math.Abs(siPurseRebateBalance);
                                                                                    poPacket.byData[index++] = (byte)sPurseCandidateCode.Length;
                                                                                    for (int i = 0; i < sPurseCandidateCode.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sPurseCandidateCode[i];
                                                                                    }
                                                                                    poPacket.byData[index++] = (byte)sPurseServiceCode.Length;
                                                                                    for (int i = 0; i < sPurseServiceCode.Length; i++)
                                                                                    {
                                                                                        poPacket.byData[index++] = (byte)sPurseServiceCode[i];
                                                                                    }
                                                                                }
                                                                                break;
                                                                            // Single-byte answers to the customer lookup's
                                                                            // codes, mapped as in account checking and in the
                                                                            // account call above.
                                                                            case 51:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 129;
                                                                                break;
                                                                            case 52:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 130;
                                                                                break;
                                                                            case 53:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 131;
                                                                                break;
                                                                            case 54:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 132;
                                                                                break;
                                                                            case 55:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 133;
                                                                                break;
                                                                            case 56:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 134;
                                                                                break;
                                                                            case 57:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 135;
                                                                                break;
                                                                            case 58:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 136;
                                                                                break;
                                                                            case 59:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 137;
                                                                                break;
                                                                            case 60:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 138;
                                                                                break;
                                                                            case 61:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 139;
                                                                                break;
                                                                            case 62:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 141;
                                                                                break;
                                                                            case 63:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 140;
                                                                                break;
                                                                            case 101:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 177;
                                                                                break;
                                                                            case 102:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 178;
                                                                                break;
                                                                            case 103:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 179;
                                                                                break;
                                                                            case 104:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 180;
                                                                                break;
                                                                            case 105:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 181;
                                                                                break;
                                                                            case 106:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 182;
                                                                                break;
                                                                            case 108:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 184;
                                                                                break;
                                                                            case 109:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 199;
                                                                                break;
                                                                            case 110:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 198;
                                                                                break;
                                                                            case 111:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 200;
                                                                                break;
                                                                            default:
                                                                                poPacket.byData = new byte[1];
                                                                                poPacket.byData[0] = 0;
                                                                                break;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Customer lookup returned false: one byte, 177.
                                                                        poPacket.byData = new byte[1];
                                                                        poPacket.byData[0] = 177;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Account call returned false.
                                                                    enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                    poPacket.byData = null;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Password check returned false.
                                                                enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                                poPacket.byData = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Wrong length for card information.
                                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                                            poPacket.byData = null;
                                                        }
                                                    }
                                                    break;
                                                #endregion

                                                // Unknown parking sub-command: NAK with data byte 5.
                                                default:
                                                    {
                                                        enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                                        poPacket.byData = new byte[1];
                                                        poPacket.byData[0] = 5;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                            poPacket.byData = null;
                                        }

                                        //Send response packet
                                        poPacket.SwapTransmission();
                                        poPacket.usTransmitterID = 0xFFFF;
                                        poPacket.enResponseID = enResponse;
                                        // Same reply steps as the other device requests.
                                        if (poPacket.CompositePacket())
                                        {
                                            paDeviceClient.SendCommand(poPacket);
                                            Application.DoEvents();
                                        }
                                        break;
                                    }
                                #endregion

                                #region Parking Captured Image Related [On Device Request]
                                // Parking image upload, laid out like the purse image upload with
                                // an in/out decision byte in place of the transaction type. Fewer
                                // than 14 bytes are dropped, and no reply is sent whatever the
                                // store returns.
                                case CCalviTroPacket.CalviTroCommand.LOG_UPLOAD_PARKING_CAPTURED_IMAGE:
                                    {
                                        if (poPacket.byData == null || poPacket.byData.Length < 14)
                                        {
                                            break;
                                        }
                                        byte bSubCommand = poPacket.byData[0];
                                        long lCardID = 0;
                                        lCardID = (poPacket.byData[1] / 16 * 10 + poPacket.byData[1] % 16) * 100000000L;
                                        lCardID += (poPacket.byData[2] / 16 * 10 + poPacket.byData[2] % 16) * 1000000L;
                                        lCardID += (poPacket.byData[3] / 16 * 10 + poPacket.byData[3] % 16) * 10000L;
                                        lCardID += (poPacket.byData[4] / 16 * 10 + poPacket.byData[4] % 16) * 100L;
                                        lCardID += (poPacket.byData[5] / 16 * 10 + poPacket.byData[5] % 16);
                                        byte bYear = (byte)(poPacket.byData[6] / 16 * 10 + poPacket.byData[6] % 16);
                                        byte bMonth = (byte)(poPacket.byData[7] / 16 * 10 + poPacket.byData[7] % 16);
                                        byte bDay = (byte)(poPacket.byData[8] / 16 * 10 + poPacket.byData[8] % 16);
                                        byte bHour = (byte)(poPacket.byData[9] / 16 * 10 + poPacket.byData[9] % 16);
                                        byte bMin = (byte)(poPacket.byData[10] / 16 * 10 + poPacket.byData[10] % 16);
                                        byte bSec = (byte)(poPacket.byData[11] / 16 * 10 + poPacket.byData[11] % 16);
                                        byte bInOutDecision = poPacket.byData[12];
                                        byte bBoardTestBit = poPacket.byData[13];

                                        //Captured Image
                                        CARRAYLIST oCapturedImage = new CARRAYLIST();
                                        for (int i = 14; i < poPacket.byData.Length; i++)
                                        {
                                            oCapturedImage.Add(poPacket.byData[i]);
                                        }

                                        if (RestoreParkingCapturedImageToDatabase(bSubCommand, lCardID, bYear, bMonth, bDay, bHour, bMin, bSec, bInOutDecision, bBoardTestBit, oCapturedImage) == false)
                                        {
                                            break;
                                        }
                                        break;
                                    }
                                #endregion

                                #region Parking Information Related [On Device Request]
                                // Parking table settings. No request data is read. A true return
                                // from GetParkingCapacity answers NAK with the settings or a
                                // status byte; a false return answers See_CommandID_NAK.
                                case CCalviTroPacket.CalviTroCommand.READ_PARKING_TABLE_SETTINGS:
                                    {
                                        string sLotName = "";
                                        short siTotalCapacity = 0;
                                        short siGraceTimeLimit = 0;
                                        short siRebateTime = 0;
                                        short siRebateAmount = 0;
                                        byte bResponseCode = 0;
                                        if (GetParkingCapacity(ref sLotName, ref siTotalCapacity, ref siGraceTimeLimit, ref siRebateTime, ref siRebateAmount, ref bResponseCode) == true)
                                        {
                                            enResponse = CCalviTroPacket.CalviTroResponse.NAK;
                                            switch (bResponseCode)
                                            {
                                                case 0:
                                                    {
                                                        // The reply is 80, then capacity, grace time limit,
                                                        // rebate time and rebate amount as two-byte
                                                        // big-endian values, then the lot name's length and
                                                        // the name. A capacity of 300 gives 1, 44, and an
                                                        // empty name gives a final 0 with no text.
                                                        if (sLotName.Length == 0)
                                                        {
                                                            //No lot name
                                                            poPacket.byData = new byte[1 + 2 + 2 + 2 + 2 + 1];
                                                            poPacket.byData[0] = 80;
                                                            poPacket.byData[1] = (byte)(siTotalCapacity / 256);
                                                            poPacket.byData[2] = (byte)(siTotalCapacity % 256);
                                                            poPacket.byData[3] = (byte)(siGraceTimeLimit / 256);
                                                            poPacket.byData[4] = (byte)(siGraceTimeLimit % 256);
                                                            poPacket.byData[5] = (byte)(siRebateTime / 256);
                                                            poPacket.byData[6] = (byte)(siRebateTime % 256);
                                                            poPacket.byData[7] = (byte)(siRebateAmount / 256);
                                                            poPacket.byData[8] = (byte)(siRebateAmount % 256);
                                                            poPacket.byData[9] = 0x00;
                                                        }
                                                        else
                                                        {
                                                            CMessageConvert oConverter = new CMessageConvert();
                                                            // The lot name may run to 64 characters here,
                                                            // against 16 for the other texts.
                                                            if (sLotName.Length > 64)
                                                            {
                                                                sLotName = sLotName.Substring(0, 64);
                                                            }
                                                            sLotName += " ";
                                                            sLotName = oConverter.ConvertWinMessageToDosMessage(sLotName).Trim();

                                                            poPacket.byData = new byte[1 + 2 + 2 + 2 + 2 + 1 + sLotName.Length];
                                                            poPacket.byData[0] = 80;
                                                            poPacket.byData[1] = (byte)(siTotalCapacity / 256);
                                                            poPacket.byData[2] = (byte)(siTotalCapacity % 256);
                                                            poPacket.byData[3] = (byte)(siGraceTimeLimit / 256);
                                                            poPacket.byData[4] = (byte)(siGraceTimeLimit % 256);
                                                            poPacket.byData[5] = (byte)(siRebateTime / 256);
                                                            poPacket.byData[6] = (byte)(siRebateTime % 256);
                                                            poPacket.byData[7] = (byte)(siRebateAmount / 256);
                                                            poPacket.byData[8] = (byte)(siRebateAmount % 256);
                                                            poPacket.byData[9] = (byte)sLotName.Length;

                                                            int index = 0;
                                                            int jIndex = 10;
                                                            while (index < sLotName.Length)
                                                            {
                                                                poPacket.byData[jIndex] = (byte)sLotName[index];
                                                                index++;
                                                                jIndex++;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                // Codes 1, 2 and 3 answer 224, 225 and 226; any
                                                // other code answers 0.
                                                case 1:
                                                    {
                                                        poPacket.byData = new byte[1];
                                                        poPacket.byData[0] = 224;
                                                    }
                                                    break;
                                                case 2:
                                                    {
                                                        poPacket.byData = new byte[1];
                                                        poPacket.byData[0] = 225;
                                                    }
                                                    break;
                                                case 3:
                                                    {
                                                        poPacket.byData = new byte[1];
                                                        poPacket.byData[0] = 226;
                                                    }
                                                    break;
                                                default:
                                                    {
                                                        poPacket.byData = new byte[1];
                                                        poPacket.byData[0] = 0;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Call returned false; the reply has no data.
                                            enResponse = CCalviTroPacket.CalviTroResponse.See_CommandID_NAK;
                                            poPacket.byData = null;
                                        }

                                        //Send response packet
                                        poPacket.SwapTransmission();
                                        poPacket.usTransmitterID = 0xFFFF;
                                        poPacket.enResponseID = enResponse;
                                        if (poPacket.CompositePacket())
                                        {
                                            paDeviceClient.SendCommand(poPacket);
                                            Application.DoEvents();
                                        }
                                        break;
                                    }
                                #endregion

                                // Any other command under ACK is dropped with no reply.
                                default:
                                    break;
                            }
                            break;
                        #endregion

                        // Response IDs other than NAK, See_CommandID_NAK and ACK go to the
                        // callback unchanged, with no data and no reply.
                        default:
                            //General Error Transmission
                            DevicesResponse(poPacket.usTransmitterID, poPacket.enResponseID, poPacket.enCommandID, null);
                            break;
                    }
                }
                Application.DoEvents();
                // The wait runs only after a pass that found no packet. While packets keep coming
                // the loop goes straight on, so the exit event is seen only once the queue yields
                // nothing.
                if (poPacket == null)
                {
                    // Waits up to 100 ms. Index 0 (exit) ends the loop; index 1 (record received)
                    // or a timeout just starts the next pass.
                    switch (WaitHandle.WaitAny(waitHandles, 100, true))
                    {
                        case 0:
                            //_exitThreadEvent
                            bExitThread = true;
                            break;
                        case 1:
                            //_recordReceivedEvent
                            break;
                        default:
                            break;
                    }
                    Application.DoEvents();
                    // Leaves the while loop and with it the thread.
                    if (bExitThread == true)
                    {
                        break;
                    }
                }
            }
        }

    }
}

/*
 * Loads an Intel HEX firmware image, repacks its data into fixed-size pages, and takes a card
 * through reset, bootloader detection, page writing, read-back verification and application
 * detection. StartUpdate parses the file under m_Lock and starts a BackgroundWorker whose DoWork
 * loop acts on m_Step, raises MessageSendRequest for each outgoing message, then blocks on an
 * AutoResetEvent for a set time. Replies enter through NewMessage, which moves m_Step on and
 * signals the event so the loop runs at once. If no reply wakes it, the loop finds itself still in
 * a waiting step and ends with a failure result. Progress and the final result reach callers
 * through UpdateProgressChanged and UpdateFinished, each given m_UpdateInfo read under the lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace ObviVik
{
    /// <summary>
    /// One instance serves one card at a time; the worker, lock and event are created once and
    /// reused by every StartUpdate.
    /// </summary>
    public class Evberex485Updater
    {
        /// <summary>
        /// Runs EventHandler_UpdateDoWork; StartUpdate checks its IsBusy to refuse a second
        /// concurrent update.
        /// </summary>
        private BackgroundWorker m_FirmUpdateWorker;
        /// <summary>
        /// An AutoResetEvent: a Set from SetStepRunWorker_UnSafe that lands before the worker
        /// reaches WaitOne is kept, so a fast reply still wakes the loop exactly once.
        /// </summary>
        private EventWaitHandle m_WorkerWait;

        private IntelHexLoader m_HexLoader;
        /// <summary>
        /// Maps the updater's logical commands to card command codes; GetCommand falls back to
        /// ECardCommands.comFirst for any missing entry, and StartUpdate does nothing while this is
        /// null.
        /// </summary>
        private Dictionary<EEvberexUpdaterComands, ECardCommands> m_Commands;

        // Iterator
        private EUpdateStep m_Step;
        /// <summary>
        /// Guards every _UnSafe method and the step, page and progress state shared by the caller's
        /// thread, the worker thread and NewMessage.
        /// </summary>
        private object m_Lock;
        /// <summary>
        /// Pages built from the firmware file, keyed by page byte address (a multiple of
        /// m_MemPageSize); each record's StartAddress is two thirds of its key.
        /// </summary>
        private Dictionary<int, IntelHexDataRecord> m_PageRecords_Origin;
        /// <summary>
        /// Pages rebuilt from read-back replies, keyed by one and a half times the read start
        /// address, so they land on the same keys as m_PageRecords_Origin.
        /// </summary>
        private Dictionary<int, IntelHexDataRecord> m_PageRecords_Verify;
        /// <summary>
        /// Enumeration position of the origin page being sent; both the write pass and the
        /// read-back pass use it.
        /// </summary>
        private int m_PageIterator_Write;
        /// <summary>
        /// Offset of the next byte within the current page; -1 means the page's control message has
        /// not been sent yet.
        /// </summary>
        private int m_ByteIterator_Write;
        /// <summary>
        /// Start address of the page being read back, set when its read control message is
        /// acknowledged.
        /// </summary>
        private int m_HexLineStartAddr_Read;
        /// <summary>
        /// Number of bytes of the current verify page filled so far.
        /// </summary>
        private int m_ByteIterator_Read;
        /// <summary>
        /// Target card; Clear_UnSafe copies it into m_UpdateInfo before resetting it to 0.
        /// </summary>
        private byte m_CardAddress;
        /// <summary>
        /// Bytes per page, fixed by the constructor; zero or less makes GetPageRecord_UnSafe return
        /// null.
        /// </summary>
        private int m_MemPageSize;
        private Evberex485UpdateInfo m_UpdateInfo;

        /// <summary>
        /// Raised on the worker thread, outside m_Lock, once per outgoing message; replies reach
        /// the updater only through NewMessage.
        /// </summary>
        public event Action<CEvberex485Message> MessageSendRequest;
        /// <summary>
        /// Raised from RunWorkerCompleted only when DoWork set a result; carries the final step,
        /// result and card address.
        /// </summary>
        public event Action<Evberex485UpdateInfo> UpdateFinished;
        public event Action<Evberex485UpdateInfo> UpdateProgressChanged;

        /// <summary>
        /// Read under m_Lock; outside a running update it is 0, because Clear_UnSafe resets it.
        /// </summary>
        public byte CardAddress
        {
            get { lock (m_Lock) { return m_CardAddress; } }
            private set { lock (m_Lock) { m_CardAddress = value; } }
        }

        /// <summary>
        /// MemPageSize fixes the length of both origin and verify pages; Commands should hold every
        /// logical command the state machine sends or matches, since missing ones all become
        /// comFirst.
        /// </summary>
        public Evberex485Updater(Dictionary<EEvberexUpdaterComands, ECardCommands> Commands, int MemPageSize)
        {
            m_MemPageSize = MemPageSize;
            m_Commands = Commands;
            m_Step = EUpdateStep.Idle;
            m_CardAddress = 0;

            m_Lock = new object();

            // Starts unsignalled so the worker's first WaitOne really waits.
            m_WorkerWait = new AutoResetEvent(false);

            m_FirmUpdateWorker = new BackgroundWorker();
            // Required because DoWork calls ReportProgress, which throws InvalidOperationException
            // when this is off.
            m_FirmUpdateWorker.WorkerReportsProgress = true;
            m_FirmUpdateWorker.DoWork += new DoWorkEventHandler(EventHandler_UpdateDoWork);
            m_FirmUpdateWorker.ProgressChanged += new ProgressChangedEventHandler(EventHandler_UpdateProgressChanged);
            m_FirmUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EventHandler_UpdateCompleted);

            m_HexLoader = new IntelHexLoader();
            m_PageRecords_Origin = new Dictionary<int, IntelHexDataRecord>();
            m_PageRecords_Verify = new Dictionary<int, IntelHexDataRecord>();
            m_PageIterator_Write = 0;
            m_ByteIterator_Write = 0;
            m_HexLineStartAddr_Read = 0;
            m_ByteIterator_Read = 0;
			
            m_UpdateInfo.Clear();
        }

        /// <summary>
        /// Reset updater running. Not Safe.
        /// </summary>
        private void Clear_UnSafe()
        {
            m_UpdateInfo.Clear();
            // The card address goes into the status before m_CardAddress is zeroed, so the
            // completion report still names the card.
            m_UpdateInfo.CardAddress = m_CardAddress;
            // Leaves m_Step at Interrupt rather than Idle; StartUpdate replaces it with
            // ResetToBootloader, and the completion handler calls this only after the worker has
            // left its loop.
            m_Step = EUpdateStep.Interrupt;
            m_CardAddress = 0;
            m_PageIterator_Write = 0;
            m_ByteIterator_Write = 0;
            m_HexLineStartAddr_Read = 0;
            m_ByteIterator_Read = 0;
            m_PageRecords_Origin.Clear();
            m_PageRecords_Verify.Clear();
        }

        /// <summary>
        /// Get intel hex page record from intel hex record by it's memory address. Not Safe.
        /// </summary>
        /// <param name="HexLineRecordAddress">Intel Hex record start address.</param>
        /// <param name="OutByteStartAddress">Out intel hex record start address at added record.</param>
        /// <returns></returns>
        private IntelHexDataRecord GetPageRecord_UnSafe(int HexLineRecordAddress, out int OutByteStartAddress)
        {
            IntelHexDataRecord retval = null;
            OutByteStartAddress = 0;

            // With a page size of zero or less this returns null and OutByteStartAddress stays 0.
            if (m_MemPageSize > 0)
            {
                // ************ Byte addr calculating ************
                int record_line_addr = HexLineRecordAddress + (HexLineRecordAddress >> 1);       // add 50%

                // Sum addr with page memory size
                OutByteStartAddress = record_line_addr / m_MemPageSize;
                // Rounds down to the page boundary: with a page size of 96, HexLineRecordAddress
                // 80 gives 80 + 40 = 120, and 120 / 96 * 96 = 96.
                OutByteStartAddress = OutByteStartAddress * m_MemPageSize;
                // ***********************************************

                // Search exist page in records at stin by addr.
                if (m_PageRecords_Origin.ContainsKey(OutByteStartAddress))
                {
                    // Reusing the existing page lets several hex records that fall within one page
                    // fill the same buffer.
                    m_PageRecords_Origin.TryGetValue(OutByteStartAddress, out retval);
                }
                else // Page by addr isn't exist. Create new page.
                {
                    // The page's own start, as an address of the records (two thirds of its byte address)
                    retval = new IntelHexDataRecord(OutByteStartAddress - (OutByteStartAddress / 3), new byte[m_MemPageSize]);

                    // Set empty data to new record
                    if (retval != null)
                    {
                        // Filled with 255 so bytes that no hex record covers still have a defined
                        // value when the whole page is sent; for key 96 this record's StartAddress
                        // is 96 - 32 = 64.
                        for (int i = 0; i < m_MemPageSize; i++)
                        {
                            retval.Data[i] = 255;
                        }
                    }

                    m_PageRecords_Origin.Add(OutByteStartAddress, retval);
                }
            }

            return retval;
        }

        /// <summary>
        /// Set new hex line record address for verify read. Not Safe.
        /// </summary>
        /// <param name="HexLineStartAddr"></param>
        /// <returns></returns>
        private bool NewVerifyAddress_UnSafe(int HexLineStartAddr)
        {
            // Called when the card acknowledges a read control message; restarting
            // m_ByteIterator_Read at 0 makes the following replies fill the page from its start.
            // Always returns true.
            bool retval = true;

            // Set new Hex line record addree for verify messages
            m_HexLineStartAddr_Read = HexLineStartAddr;
            m_ByteIterator_Read = 0;

            return retval;
        }

        /// <summary>
        /// Add data bytes to verify record. Not Safe.
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private bool NewVerifyData_UnSafe(byte[] Data)
        {
            // Appends one read-back reply to the verify page for m_HexLineStartAddr_Read, creating
            // that page filled with 255 on first use; returns false and stores nothing when the
            // bytes would run past the page size.
            bool retval = false;
            IntelHexDataRecord current_page = null;

            if (m_MemPageSize > 0 || Data != null)
            {
                // Sum address with 50%
                int current_addr = m_HexLineStartAddr_Read + (m_HexLineStartAddr_Read >> 1);

                // Check exists line
                if (m_PageRecords_Verify.ContainsKey(current_addr))
                {
                    m_PageRecords_Verify.TryGetValue(current_addr, out current_page);
                }
                else // Create new line in dictionary
                {
                    // Keeps the read start address as the record's StartAddress, the same value
                    // the origin record holds.
                    current_page = new IntelHexDataRecord(m_HexLineStartAddr_Read, new byte[m_MemPageSize]);
                    if (current_page != null)
                    {
                        for (int i = 0; i < m_MemPageSize; i++)
                        {
                            current_page.Data[i] = 255;
                        }
                    }
                    m_PageRecords_Verify.Add(current_addr, current_page);
                }

                // With a page size of 96 and 88 bytes already stored, an 8-byte reply fits exactly
                // and the next one is refused.
                if (m_ByteIterator_Read + Data.Length <= m_MemPageSize) // read page is not full
                {
                    Array.Copy(Data, 0, current_page.Data, m_ByteIterator_Read, Data.Length);
                    m_ByteIterator_Read += Data.Length;

                    retval = true;
                }
            }

            return retval;
        }

        private bool VerifyLastPage_UnSafe()
        {
            // Compares the most recently added verify page with the origin page at the same
            // enumeration position, checking the key and comparing the records with ==. With no
            // verify pages yet it succeeds only while m_PageIterator_Write is 0, before any page
            // has been read back.
            bool retval = false;
            uint count = (uint)m_PageRecords_Verify.Count;

            if (count > 0)
            {
                // ElementAt walks each dictionary's enumeration, so the two sides are paired by
                // position, not looked up by key.
                KeyValuePair<int, IntelHexDataRecord> last_read_record = m_PageRecords_Verify.ElementAt((int)(count - 1));
                KeyValuePair<int, IntelHexDataRecord> last_write_record = m_PageRecords_Origin.ElementAt((int)(count - 1));
                if (last_read_record.Key == last_write_record.Key && last_read_record.Value == last_write_record.Value)
                {
                    return true;
                }
            }
            else if (m_PageIterator_Write == 0)
            {
                retval = true;
            }

            return retval;
        }

        private bool VerifyPageCount_UnSafe()
        {
            // Checked after the last page is read back: every origin page must have a verify page.
            if (m_PageRecords_Origin.Count == m_PageRecords_Verify.Count)
            {
                return true;
            }

            return false;
        }

        private IntelHexParseResult Init_UnSafe(string FirmwarePath)
        {
            // Parses the file and rebuilds m_PageRecords_Origin. Every fourth byte of each hex
            // record must be 0 and is dropped; the rest are placed at one and a half times half
            // the record's address. The first bad record stops parsing and its error is returned,
            // and BytesToTransfer is summed from whatever pages were built.
            IntelHexParseResult retval = IntelHexParseResult.ParseDone;
            IntelHexDataRecord chex_row_record = null;

            // Load and parse intelhex firmware file
            retval = m_HexLoader.Load(FirmwarePath);

            // Runs even when loading failed, so a failed start leaves no pages and a zero card
            // address behind.
            Clear_UnSafe();

            if (retval == IntelHexParseResult.ParseDone)
            {
                // Move data to pages (IntelHexDataRecords) with memory page size.
                // And extract binary data from data records into new Bytes sequence by removing last byte of 4 for each 32 bit sequence of bytes.

                m_HexLoader.ResetGetRecordIterator();
                chex_row_record = m_HexLoader.GetNextRecord();
                while (chex_row_record != null)
                {
                    int byte_count = chex_row_record.Data.Length;
                    // A 16-byte record keeps 16 - 4 = 12 bytes.
                    byte_count -= ((byte_count) >> 2);
                    Byte[] data_buffer = new Byte[byte_count];
                    int buff_iterator = 0;

                    // Extract bytes from 32-bit sequence
                    for (int i = 0; i < chex_row_record.Data.Length - 3; )
                    {
                        // For bytes 0x12 0x34 0x56 0x00 the first three are kept; a nonzero fourth
                        // byte stops this record with ParseErrorFormat.
                        if (chex_row_record.Data[i + 3] == 0)
                        {
                            Array.Copy(chex_row_record.Data, i, data_buffer, buff_iterator, 3);
                            i += (3 + 1);
                            buff_iterator += 3;
                        }
                        else // Error format data.
                        {
                            retval = IntelHexParseResult.ParseErrorFormat;
                            break;
                        }
                    }

                    if (retval == IntelHexParseResult.ParseDone)
                    {
                        // Example: StartAddress 64 gives data_addr 32 and page_addr 48, the same
                        // byte address GetPageRecord_UnSafe derives from 32.
                        int data_addr = chex_row_record.StartAddress >> 1;
                        int chex_line_addr = 0;
                        int page_addr = data_addr + (data_addr >> 1); // add 50%
                        int copy_data_iterator = 0;

                        // Move bytes to current page record. If current page space is over - create new and override data_addr.
                        while (byte_count > 0)
                        {
                            IntelHexDataRecord current_page = GetPageRecord_UnSafe(data_addr, out chex_line_addr);

                            if (current_page != null)
                            {
                                // Offset inside the page: with a page size of 96 and page_addr 48,
                                // the page starts at 0 and the offset is 48.
                                int page_mem_addr = page_addr - chex_line_addr;
                                int current_mem_size = 0;

                                // Check Current page mem space for page_mem_addr of current page data.
                                if (page_mem_addr + byte_count > m_MemPageSize)
                                {
                                    // Fills the rest of this page and carries the remainder over:
                                    // offset 90 with 12 bytes stores 6 here, page_addr moves to 96
                                    // and data_addr to 96 - 32 = 64, which maps back to page 96 on
                                    // the next pass.
                                    current_mem_size = m_MemPageSize - page_mem_addr;
                                    byte_count -= current_mem_size;
                                    page_addr += current_mem_size;
                                    data_addr = (page_addr) - (page_addr / 3);
                                    // data_addr maps back to page_addr only when page_addr is a
                                    // multiple of 3, so any other split point is reported as a
                                    // format error.
                                    if (page_addr % 3 != 0)
                                    {
                                        retval = IntelHexParseResult.ParseErrorFormat;
                                    }
                                }
                                else // move all bytes to page
                                {
                                    current_mem_size = byte_count;
                                    byte_count = 0;
                                }

                                // Copy bytes.
                                Array.Copy(data_buffer, copy_data_iterator, current_page.Data, page_mem_addr, current_mem_size);
                                copy_data_iterator += current_mem_size;
                            }
                            else // can't create page
                            {
                                retval = IntelHexParseResult.ParseErrorFormat;
                            }
                        }
                    }

                    // After a bad record the loop stops, and the pages built so far stay in place.
                    if (retval == IntelHexParseResult.ParseDone)
                    {
                        chex_row_record = m_HexLoader.GetNextRecord();
                    }
                    else
                    {
                        chex_row_record = null;
                    }
                }

                // Hot fix of the first bytes in page 0.
                IntelHexDataRecord page_0 = null;
                // Key 0 is the page at byte address 0; its first three bytes are overwritten with
                // fixed values after all records are placed, so the file's own bytes there are
                // never sent.
                m_PageRecords_Origin.TryGetValue(0, out page_0);

                if (page_0 != null)
                {
                    page_0.Data[0] = 0;
                    page_0.Data[1] = 4;
                    page_0.Data[2] = 4;
                }
            }
			
            for (int i = 0; i < m_PageRecords_Origin.Count; i++)
            {
                m_UpdateInfo.BytesToTransfer += m_PageRecords_Origin.ElementAt(i).Value.Data.Length;
            }
            // Doubled because every byte is written and then read back; DoWork measures progress
            // against this total.
            m_UpdateInfo.BytesToTransfer *= 2;

            return retval;
        }

        #region Methods_Iterator
        /// <summary>
        /// Rewinds to the control message of the first page; called before the write pass and again
        /// before the read pass.
        /// </summary>
        private void ResetGetMessageIterator()
        {
            m_ByteIterator_Write = -1;
            m_PageIterator_Write = 0;
            m_ByteIterator_Read = 0;
            m_HexLineStartAddr_Read = 0;
        }

        /// <summary>
        /// Produces the next message of the current pass, or null once every origin page is done.
        /// Each page starts with an UpdateDataControl message carrying the flag and the page's
        /// StartAddress. Write mode then sends the data eight bytes per UpdateDataRW message; read
        /// mode sends UpdateDataRW requests carrying the page address and a byte offset.
        /// </summary>
        private CEvberex485Message GetNextMessage_UnSafe(bool RwFlag)
        {
            CEvberex485Message message = null;
            byte[] cmd_control_pars = new byte[10];
            // Unused parameter bytes stay 0, including the tail of a page's last short data
            // message.
            Array.Clear(cmd_control_pars, 0, cmd_control_pars.Length); // Reset pars

            // check iterator range
            if (m_PageIterator_Write < m_PageRecords_Origin.Count)
            {
                // Get current page
                KeyValuePair<int, IntelHexDataRecord> current_page = m_PageRecords_Origin.ElementAt(m_PageIterator_Write);
                int byte_iter = m_ByteIterator_Write;

                // Start of page
                // rw = true  == Write rw flag.
                // rw = false == Read flag.
                if (byte_iter == -1) // Create message only with control page adderws
                {
                    cmd_control_pars[0] = (RwFlag == true) ? ((byte)3) : ((byte)2); // 3 = Write flag, 2 = Read flag
                    // StartAddress split into three bytes, high byte first: 64 gives 0, 0, 64.
                    cmd_control_pars[1] = (byte)((current_page.Value.StartAddress >> 16) & 0xff);
                    cmd_control_pars[2] = (byte)((current_page.Value.StartAddress >> 8) & 0xff);
                    cmd_control_pars[3] = (byte)((current_page.Value.StartAddress >> 0) & 0xff);

                    message = new CEvberex485Message(GetCommand(EEvberexUpdaterComands.UpdateDataControl),
                        m_CardAddress,
                        cmd_control_pars);

                    m_UpdateInfo.CurrentPageAddres = current_page.Value.StartAddress;

                    // -1 becomes 0, so the next call sends data from the page's first byte.
                    m_ByteIterator_Write++;
                }
                else // normal data mode
                {
                    if (RwFlag == true) // Write data page
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            // The post-increment moves the offset even on the last byte, so the
                            // end check below compares against the full length.
                            cmd_control_pars[i] = current_page.Value.Data[m_ByteIterator_Write++];
                            // Page end: move to the next page and back to its control message. A
                            // page size of 96 takes twelve full messages; a page size of 100 would
                            // end with a 4-byte one.
                            if (m_ByteIterator_Write >= current_page.Value.Data.Length)
                            {
                                ++m_PageIterator_Write;
                                m_ByteIterator_Write = -1;
                                break;
                            }
                        }
                    }
                    else // Read data page to verify that written
                    {
                        cmd_control_pars[0] = 2;// Read flag
                        cmd_control_pars[1] = (byte)((current_page.Value.StartAddress >> 16) & 0xff);
                        cmd_control_pars[2] = (byte)((current_page.Value.StartAddress >> 8) & 0xff);
                        cmd_control_pars[3] = (byte)((current_page.Value.StartAddress >> 0) & 0xff);

                        // Offset of the requested block in bytes 5 and 6, high byte first; byte 4
                        // stays 0.
                        cmd_control_pars[5] = (byte)((m_ByteIterator_Write >> 8) & 0xff);
                        cmd_control_pars[6] = (byte)((m_ByteIterator_Write >> 0) & 0xff);

                        // Requests offsets 0, 8, 16 and so on; with a page size of 96 the twelfth
                        // request moves on to the next page.
                        m_ByteIterator_Write += 8;

                        if (m_ByteIterator_Write >= current_page.Value.Data.Length)
                        {
                            ++m_PageIterator_Write;
                            m_ByteIterator_Write = -1;
                        }

                        m_UpdateInfo.CurrentPageAddres = current_page.Value.StartAddress;
                    }

                    message = new CEvberex485Message(GetCommand(EEvberexUpdaterComands.UpdateDataRW),
                        m_CardAddress,
                        cmd_control_pars);
                }
            }

            return message;
        }
        #endregion

        /// <summary>
        /// A null map or a missing key yields ECardCommands.comFirst, and NewMessage compares
        /// incoming commands against these results.
        /// </summary>
        private ECardCommands GetCommand(EEvberexUpdaterComands Cmd)
        {
            ECardCommands result = ECardCommands.comFirst;
            if (m_Commands != null)
            {
                if (m_Commands.ContainsKey(Cmd))
                {
                    if (!m_Commands.TryGetValue(Cmd, out result))
                    {
                        result = ECardCommands.comFirst;
                    }
                }
            }
            return result;
        }

        private void EventHandler_UpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork returns; with no subscriber or no result nothing is reset.
            // Otherwise Clear_UnSafe runs before the result is stored, and the listener is called
            // outside the lock.
            if (UpdateFinished != null && e.Result != null)
            {
                Evberex485UpdateInfo update_info;
                lock (m_Lock)
                {
                    Clear_UnSafe();
                    m_UpdateInfo.UpdateResult = (EEvberexUpdateResult)e.Result;
                    update_info = m_UpdateInfo;
                }
                UpdateFinished(update_info);
            }
        }

        private void EventHandler_UpdateProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Ignores the value passed to ReportProgress and reports m_UpdateInfo as read under
            // the lock.
            if (UpdateProgressChanged != null)
            {
                Evberex485UpdateInfo update_info;
                lock (m_Lock)
                {
                    update_info = m_UpdateInfo;
                }
                UpdateProgressChanged(update_info);
			}
        }

        private void EventHandler_UpdateDoWork(object sender, DoWorkEventArgs e)
        {
            // Timeout for the WaitOne at the end of each pass; it keeps the value from the last
            // step that set it.
            int wait_time = 100;
            // Each pass acts on the step under the lock. Sending steps build a message, move to a
            // waiting step without signalling and choose a timeout. Finding a waiting step again
            // means the timeout passed with no matching reply, so the update ends with a result.
            // Final steps set e.Result and move to Idle with a signal, so the loop exits at once.
            while (m_Step != EUpdateStep.Idle)
            {
				CEvberex485Message cmd_generated = null;
				lock (m_Lock)
                {
                    switch (m_Step)
                    {
                        // No reply to the reset is awaited; after 1000 ms the loop goes on to
                        // bootloader detection.
                        case EUpdateStep.ResetToBootloader:
                            cmd_generated = new CEvberex485Message(GetCommand(EEvberexUpdaterComands.Reset), m_CardAddress);
                            wait_time = 1000;
                            SetStepWaitWorker_UnSafe(EUpdateStep.CheckBootloader);
                            break;
                        case EUpdateStep.CheckBootloader:
                            cmd_generated = new CEvberex485Message(GetCommand(EEvberexUpdaterComands.DetectionCard), m_CardAddress);
                            // Rewound here so the write pass starts at the control message of the
                            // first page.
                            ResetGetMessageIterator();
                            SetStepWaitWorker_UnSafe(EUpdateStep.CheckBootloaderWaitAck);
                            wait_time = 2000;
                            break;
                        // Still here after 2000 ms: no DetectionOk reply with a zero third data
                        // byte arrived.
                        case EUpdateStep.CheckBootloaderWaitAck:
                            e.Result = EEvberexUpdateResult.CardIsNotInBootloader;
                            SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                            break;
                        // Each acknowledged write message brings the loop back here for the next
                        // one; null means all pages are sent, and the read-back pass begins.
                        case EUpdateStep.DataWrite:
                            cmd_generated = GetNextMessage_UnSafe(true);
                            if (cmd_generated != null)
                            {
                                SetStepWaitWorker_UnSafe(EUpdateStep.DataWriteWaitAck);
                                wait_time = 3000;
                            }
                            else
                            {
                                ResetGetMessageIterator();
                                // Signals the event, so the 3000 ms wait that follows returns at
                                // once.
                                SetStepRunWorker_UnSafe(EUpdateStep.DataRead);
                                wait_time = 3000;
                            }
                            break;
                        case EUpdateStep.DataWriteWaitAck:
                            e.Result = EEvberexUpdateResult.CardNoResponse;
                            SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                            break;
                        // Reached 3000 ms after the final control message, since NewMessage
                        // handles no reply in the CheckApp step; asks the card to identify itself
                        // again.
                        case EUpdateStep.CheckApp:
                            cmd_generated = new CEvberex485Message(GetCommand(EEvberexUpdaterComands.DetectionCard), m_CardAddress);
                            SetStepWaitWorker_UnSafe(EUpdateStep.CheckAppWaitAck);
                            wait_time = 3000;
                            break;
                        case EUpdateStep.CheckAppWaitAck:
                            e.Result = EEvberexUpdateResult.CardNoResponse;
                            SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                            break;
                        case EUpdateStep.Finish:
                            e.Result = EEvberexUpdateResult.None;
                            SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                            break;
                        case EUpdateStep.Interrupt:
                            e.Result = EEvberexUpdateResult.Interupted;
                            SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                            break;
                        // A control message first checks the page read before it, then waits for
                        // its ack; a data request waits for its reply. When no messages remain,
                        // the last page and the page count are checked, and on success a control
                        // message with the single parameter 8 is sent before CheckApp.
                        case EUpdateStep.DataRead:
                            cmd_generated = GetNextMessage_UnSafe(false);
                            if (cmd_generated != null)
                            {
                                if (GetCommand(EEvberexUpdaterComands.UpdateDataControl) == cmd_generated.Command)
                                {
                                    if (VerifyLastPage_UnSafe() == true)
                                    {
                                        SetStepWaitWorker_UnSafe(EUpdateStep.DataReadControlAck);
                                    }
                                    else
                                    {
                                        e.Result = EEvberexUpdateResult.VerifyFail;
                                        SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                                        // Cleared so nothing is sent after a failed verify.
                                        cmd_generated = null;
                                    }
                                    wait_time = 3000;
                                }
                                else
                                {
                                    SetStepWaitWorker_UnSafe(EUpdateStep.DataReadWaitAck);
                                    wait_time = 3000;
                                }
                            }
                            else
                            {
                                if (VerifyLastPage_UnSafe() == true && VerifyPageCount_UnSafe() == true)
                                {
                                    cmd_generated = new CEvberex485Message(GetCommand(EEvberexUpdaterComands.UpdateDataControl), m_CardAddress, new byte[] { 8 });
                                    SetStepWaitWorker_UnSafe(EUpdateStep.CheckApp);
                                    wait_time = 3000;
                                }
                                else
                                {
                                    e.Result = EEvberexUpdateResult.VerifyFail;
                                    SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                                    cmd_generated = null;
                                }
                            }
                            break;
                        case EUpdateStep.DataReadWaitAck:
                        case EUpdateStep.DataReadControlAck:
                            e.Result = EEvberexUpdateResult.CardNoResponse;
                            SetStepRunWorker_UnSafe(EUpdateStep.Idle);
                            break;
                        default:
							e.Result = EEvberexUpdateResult.Unknown;
							SetStepRunWorker_UnSafe(EUpdateStep.Idle);
							break;
					}
				}

				// Sent outside the lock after the step already moved to its waiting state, so a
				// reply that NewMessage handles during or right after this call is matched.
				if (cmd_generated != null && MessageSendRequest != null)
				{
					MessageSendRequest(cmd_generated);
                    lock (m_Lock)
                    {
                        // Every sent message counts as 8 bytes, control messages included.
                        m_UpdateInfo.TransferedBytes += 8;
                        if (m_UpdateInfo.BytesToTransfer > 0)
                        {
                            // Scaled to thousandths: 96 of 384 bytes gives 96 * 1000 / 384 = 250.
                            m_UpdateInfo.ProgressPercent = m_UpdateInfo.TransferedBytes * 1000 / m_UpdateInfo.BytesToTransfer;
                            m_FirmUpdateWorker.ReportProgress(m_UpdateInfo.ProgressPercent);
                        }
                        else
                        {
                            m_FirmUpdateWorker.ReportProgress(0);
                        }
                    }
                }

                m_WorkerWait.WaitOne(wait_time);
            }
        }

		// Unsafe. Use inside lock.
		private void SetStepRunWorker_UnSafe(EUpdateStep Step)
		{
		    // Also signals the event, so a worker blocked in WaitOne runs the new step without
		    // waiting out its timeout.
		    m_Step = Step;
		    m_UpdateInfo.Step = Step;
		    m_WorkerWait.Set();
		}

		// Unsafe. Use inside lock.
		private void SetStepWaitWorker_UnSafe(EUpdateStep Step)
		{
		    // No signal: the worker keeps waiting for a reply or for its timeout.
		    m_Step = Step;
		    m_UpdateInfo.Step = Step;
		}
		
        /// <summary>
        /// Update firm new protocol message receive processing.
        /// </summary>
        /// <param name="Message">Card message.</param>
        public void NewMessage(CEvberex485Message Message)
        {
            // Matches a reply against the current step; a reply that fits no waiting step changes
            // nothing.
            lock (m_Lock)
            {
				if (GetCommand(EEvberexUpdaterComands.DetectionOk) == Message.Command)
                {
					if (m_Step == EUpdateStep.CheckBootloaderWaitAck)
					{
						// Only a detection reply whose third data byte is 0 counts as the
						// bootloader; any other reply leaves the step to time out.
						if (Message.Data[2] == 0)
						{
							SetStepRunWorker_UnSafe(EUpdateStep.DataWrite);
							return;
						}
					}
					else if (m_Step == EUpdateStep.CheckAppWaitAck)
					{
						SetStepRunWorker_UnSafe(EUpdateStep.Finish);
						return;
					}
				}
				else if (GetCommand(EEvberexUpdaterComands.Ack) == Message.Command)
				{
					if (m_Step == EUpdateStep.DataWriteWaitAck)
					{
						// A write is acknowledged by either an Ack or an UpdateDataRW reply.
						SetStepRunWorker_UnSafe(EUpdateStep.DataWrite);
						return;
					}
					else if (m_Step == EUpdateStep.DataReadControlAck)
                    {
                        // The read control message does not advance m_PageIterator_Write, so this
                        // is the page whose read just began; its replies go to the verify page
                        // with the same key.
                        KeyValuePair<int, IntelHexDataRecord> last_write_page = m_PageRecords_Origin.ElementAt(m_PageIterator_Write);
                        NewVerifyAddress_UnSafe(last_write_page.Value.StartAddress);
                        SetStepRunWorker_UnSafe(EUpdateStep.DataRead);
                        return;
                    }
                    else if (m_Step == EUpdateStep.DataReadWaitAck)
                    {
                        // Drops the first two and last two bytes of the reply: a 12-byte reply
                        // gives the 8 bytes at positions 2 to 9. A reply of 4 bytes or fewer is
                        // ignored, and the step times out.
                        if (Message.Data.Length > 4)
                        {
                            Byte[] datain = new Byte[Message.Data.Length - 4];
                            Array.Copy(Message.Data, 2, datain, 0, Message.Data.Length - 4);
                            NewVerifyData_UnSafe(datain);
                            SetStepRunWorker_UnSafe(EUpdateStep.DataRead);
                            return;
                        }
                    }
				}
				else if (GetCommand(EEvberexUpdaterComands.UpdateDataRW) == Message.Command)
                {
                    if (m_Step == EUpdateStep.DataWriteWaitAck)
					{
                        SetStepRunWorker_UnSafe(EUpdateStep.DataWrite);
						return;
                    }
                }
			}
        }

        /// <summary>
        /// Init updater and run it.
        /// </summary>
        /// <param name="FirmwarePath">String path to firmware.</param>
        /// <param name="Address">Updating card address.</param>
        /// <returns>Result of start updating.</returns>
        public IntelHexParseResult StartUpdate(string FirmwarePath, byte Address)
        {
            // Returns ParseNotFinished without acting when there is no command map or an update is
            // already running; otherwise returns the parse result and starts the worker only on
            // ParseDone.
            IntelHexParseResult retval = IntelHexParseResult.ParseNotFinished;
            lock (m_Lock)
            {
                if (m_Commands != null)
                {
                    if (!m_FirmUpdateWorker.IsBusy)
                    {
                        m_UpdateInfo.Clear();
                        retval = Init_UnSafe(FirmwarePath);
                        if (retval == IntelHexParseResult.ParseDone)
                        {
                            // Set after Init_UnSafe because its Clear_UnSafe zeroes the card
                            // address.
                            m_CardAddress = Address;
                            m_UpdateInfo.CardAddress = Address;
                            m_UpdateInfo.IsRunning = true;

							// No signal is needed: the worker has not started yet and reads this
							// step on its first pass.
							SetStepWaitWorker_UnSafe(EUpdateStep.ResetToBootloader);
                            m_FirmUpdateWorker.RunWorkerAsync();
                        }
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Stop updating.
        /// </summary>
        public void StopUpdate()
        {
            // Wakes the worker into the Interrupt step, which ends the loop with an Interupted
            // result; with no update running, the step is set but nothing acts on it until
            // StartUpdate replaces it.
            lock (m_Lock)
            {
				SetStepRunWorker_UnSafe(EUpdateStep.Interrupt);
			}
        }		
    }
}

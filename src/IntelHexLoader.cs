using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace ObviVik
{
    /// <summary>
    /// Record in intel hex format.
    /// Tato trida slouzi pro nacteni a ulozeni informaci nacteneho intel hex souboru.
    /// </summary>
    class IntelHexDataRecord : IComparable
    {
        /// <summary>
        /// Pocatecni adresa pro zapis datove casti.
        /// </summary>
        public int StartAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Pole obsahujici datove byty na pozici startAddress.
        /// </summary>
        public byte[] Data
        {
            get;
            private set;
        }

        /// <summary>
        /// Kontstruktor vytvari instanci objektu na zadane hodnoty. Slouzi pro musnou manipulaci v kodu.
        /// </summary>
        /// <param name="RecordAddress">Pocatecni adresa pro zapis Data castu.</param>
        /// <param name="RecordData">Pole Bytu, ktere se maji zapsat od zadane adresy</param>
        public IntelHexDataRecord(int RecordAddress, byte[] RecordData)
        {
            this.StartAddress = RecordAddress;
            this.Data = RecordData;
        }

        /// <summary>
        /// Porovnani dvou "IntelHexDataRecord" na zaklade jejich pocatecni adresy.
        /// </summary>
        /// <param name="obj">Objekt ocekavany jako typ obekt "IntelHexDataRecord"</param>
        /// <returns>1 pokud this je vetsi, 0 pokud nemuzu porovnat</returns>
        public int CompareTo(object obj)
        {
            // This returns 1 for null or any other type, so such objects always sort after a
            // record. Only StartAddress is compared, so this ordering ignores Data even though
            // Equals does not.
            int outVal = 1;
            IntelHexDataRecord y = obj as IntelHexDataRecord;
            if (y != null)
            {
                outVal = this.StartAddress.CompareTo(y.StartAddress);
            }

            return outVal;
        }

        /// <summary>
        /// Porovnani dvou zaznamu "IntelHexDataRecord" na zaklade jejich pocatecni adresy a jejich datovych castu.
        /// </summary>
        /// <param name="obj">Objekt ocekavany jako typ obekt "IntelHexDataRecord"</param>
        /// <returns>Vrati true pokud jsou zaznamy stejne. V opacnem pripade vraci false</returns>
        public override bool Equals(Object obj)
        {
            //Zkontrolujeme null a porovnani typu.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            //Pretypujeme objekt do IntelHexDataRecord
            IntelHexDataRecord other = obj as IntelHexDataRecord;

            if (other != null)
            {
                if (this.StartAddress != other.StartAddress)
                {
                    return false;
                }

                if (this.Data.Length != other.Data.Length)
                {
                    return false;
                }

                for (int i = 0; i < this.Data.Length; i++)
                {
                    if (this.Data[i] != other.Data[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Operator == porovna dva Recordy. Scitani dat pro ziskani HashCode
        /// </summary>
        /// <param name="A">Prvni zaznam</param>
        /// <param name="B">Druhy zaznam</param>
        /// <returns>True, pokud se zaznamy rovnaji jinak false</returns>
        public static bool operator ==(IntelHexDataRecord A, IntelHexDataRecord B)
        {
            if (Object.ReferenceEquals(A, B))
            {
                return true;
            }

            // The casts to object keep the null tests from calling this operator recursively.
            if (((object)A == null) || ((object)B == null))
            {
                return false;
            }

            return A.Equals(B);
        }

        /// <summary>
        /// Operator != porovna dva Recordy.
        /// </summary>
        /// <param name="A">Prvni zaznam</param>
        /// <param name="B">Druhy zaznam</param>
        /// <returns>True, pokud se zaznamy nerovnaji, jinak false</returns>
        public static bool operator !=(IntelHexDataRecord A, IntelHexDataRecord B)
        {
            return !(A == B);
        }

        /// <summary>
        /// Scitani dat objektu do int pro ziskani Hash. Pokud se zaznamy rovnaji, musi se rovnat i jejich Hash.
        /// </summary>
        /// <returns>Int obsahujici hodnotu hashe</returns>
        public override int GetHashCode()
        {
            // Equal records give equal hashes because only StartAddress and Data are used. Each
            // shift halves the earlier sum: start 0x100 with data {0x02} gives (0x100+2)>>1 =
            // 0x81.
            int Out = this.StartAddress;
            
            for (int i = 0; i < this.Data.Length; i++)
            {
                Out += this.Data[i];
                Out >>= 1;
            }

            return Out;
        }
    }

    /// <summary>
    /// Tato trida zpracovava a uklada Intel hex format  zaznamu a umoznuje je vyzvednout v azadanem poradi ulozeni.
    /// </summary>
    class IntelHexLoader
    {
        /// <summary>
        /// Promenna obsahujici riindex zaznamu v kolekci, ktera se vraci z GetRecords.
        /// </summary>
        private int m_RecordIt;

        /// <summary>
        /// Promenna obsahujici priznak adresy aktualni segmentu v cilove pameti procesoru
        /// </summary>
        private int m_ExtendedSegmentAddres;

        /// <summary>
        /// Promenna obsahujici priznak adresy extended linear adresy v cilove pameti procesoru.
        /// </summary>
        private int m_ExtendedLinearAddress;

        /// <summary>
        /// Seradena kolekce nactenych zaznamu.
        /// </summary>
        private SortedSet<IntelHexDataRecord> m_DataRecords;

        /// <summary>
        /// Kontruktor ciste vytvori kolekci "SortedSet<IntelHexDataRecord>" a resetuje index pro ziskani zaznamu 
        /// a nastavuje nuly do parametru adres.
        /// </summary>
        public IntelHexLoader() 
        {
            m_DataRecords = new SortedSet<IntelHexDataRecord> ();
            Clear();
        }

        /// <summary>
        /// Odstrani a uvolni vsechny nactene a vytvorene zaznamy v intel hex formatu, znovu nastavi pocatecni 
        /// adresy a resetuje index pro ziskani zaznamu.
        /// </summary>
        public void Clear()
        {
            // The iterator index is reset together with the records, so GetNextRecord starts from
            // the lowest address after every load.
            m_RecordIt = 0;
            m_ExtendedLinearAddress = 0;
            m_ExtendedSegmentAddres = 0;

            m_DataRecords.Clear();
        }

        /// <summary>
        /// Metoda nacte ziskana data ze souboru do kolekce zaznamu requestu.
        /// </summary>
        /// <param name="FilePath">Cesta k souboru s daty, ktera se maji nacist.</param>
        /// <returns>Vraci navratove hodnoty podle chyby: ParseErrorCrc - chyba v datech. ParseErrorFormat - chyba formatu souboru, ParseErrorFileCannotOpen - chybi soubor, ParseDone - Uspesne nacteni, ParseNotFinished nikdy nastat nema. </returns>
        public IntelHexParseResult Load(string FilePath)
        {
            IntelHexParseResult RetVal = IntelHexParseResult.ParseNotFinished;
            try
            {
                bool IsParsing = true;
                string[] Rows = File.ReadAllLines(FilePath);
                // Clear runs only after the file has been read, so a failed read keeps the records
                // and iterator of the previous load.
                Clear();
                if (Rows != null)
                {
                    if (Rows.Length > 0)
                    {
                        int i = 0;
                        // Parsing stops at the first result other than ParseNotFinished, either
                        // the end-of-file record or an error. Later lines are not read. A file
                        // without an end-of-file record returns ParseNotFinished.
                        while (IsParsing)
                        {
                            // Empty lines and lines without ':' are skipped. Any text before ':'
                            // is ignored.
                            if (Rows[i].Length > 0)
                            {
                                int Start = Rows[i].IndexOf(":", 0);

                                if (Start >= 0)
                                {
                                    int j = 0;
                                    // The buffer is sized by the character count, so it always
                                    // holds all the decoded pairs, and the bytes that are not
                                    // written stay zero.
                                    byte[] Data = new byte[Rows[i].Length];
                                    Array.Clear(Data, 0, Data.Length);
                                    for (int x = (Start + 1); x < Rows[i].Length; x += 2)
                                    {
                                        // A trailing odd character is skipped. A non-hex pair
                                        // throws a FormatException, which the general catch
                                        // reports as ParseErrorFormat.
                                        if (x < (Rows[i].Length - 1))
                                        {
                                            Data[j] = Convert.ToByte(Rows[i].Substring(x, 2), 16);
                                            j++;
                                            if (j >= Data.Length)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    RetVal = ParseByteRow(Data);

                                    if (RetVal != IntelHexParseResult.ParseNotFinished)
                                    {
                                        IsParsing = false;
                                    }
                                }
                            }

                            i ++;
                            if (i >= Rows.Length)
                            {
                                IsParsing = false;
                            }
                        }
                    }
                    else
                    {
                        // An empty file is reported the same way as a file that cannot be opened.
                        RetVal = IntelHexParseResult.ParseErrorFileCannotOpen;
                    }
                }
                else
                {
                    RetVal = IntelHexParseResult.ParseErrorFileCannotOpen;
                }
            }
            catch (IOException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException and
                // end here.
                RetVal = IntelHexParseResult.ParseErrorFileCannotOpen;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("EXCEPTION: Error during intel hex decode - {0}", ex.Message);
                RetVal = IntelHexParseResult.ParseErrorFormat;
            }


            return RetVal;
        }

        /// <summary>
        /// Metoda, ktera provede samotny parsing radku nactenych ze souboru.
        /// </summary>
        /// <param name="Row">Samotny radek nactenych dat v ASCII formatu jako byty</param>
        /// <returns>Vraci navratove hodnoty podle chyby: ParseErrorCrc - chyba v datech. ParseErrorFormat - chyba formatu souboru, ParseErrorFileCannotOpen - chybi soubor, ParseDone - Uspesne nacteni, ParseNotFinished - neskoncilo nacitani, neni chyba </returns>
        private IntelHexParseResult ParseByteRow(byte[] Row)
        {
            IntelHexParseResult RetVal = IntelHexParseResult.ParseNotFinished;

            int Crc = 0;

            if (Row != null)
            {
                // The buffer length is the line's character count, not its byte count, so this
                // only rejects lines shorter than five characters.
                if (Row.Length > 4)
                {
                    for (int i = 0; i < Row.Length; i++)
                    {
                        // The buffer is zero-padded past the decoded bytes, and the zeros do not
                        // change the sum. A valid line sums to a multiple of 256: for
                        // ":00000001FF", 00+00+00+01+FF = 0x100.
                        Crc += Row[i];
                    }

                    if ((Crc % 0x100) == 0)
                    {
                        byte Command = Row[3];

                        switch (Command)
                        {
                            case 0x00:
                                {
                                    // The 16-bit address is big-endian in bytes 1 and 2 and is
                                    // offset by both bases, which persist across records until
                                    // replaced. For example, a linear base of 0x10000 plus address
                                    // 0x1234 gives 0x11234.
                                    int RowAddress = (Row[2] | (Row[1] << 8)) + (m_ExtendedLinearAddress + m_ExtendedSegmentAddres);

                                    // Row[0] is the byte count, and the data starts after count,
                                    // address and type. A count of 0 still adds a record with
                                    // empty data.
                                    byte[] RecordData = new byte[Row[0]];
                                    if (RecordData != null && RecordData.Length > 0)
                                    {
                                        Array.Copy(Row, 4, RecordData, 0, RecordData.Length);
                                    }

                                    IntelHexDataRecord NewDataRecord = new IntelHexDataRecord(RowAddress, RecordData);

                                    // The set orders and deduplicates by StartAddress only, so a
                                    // later record with an already stored start address is not
                                    // added and the first one is kept.
                                    m_DataRecords.Add(NewDataRecord);
                                }
                                break;

                            case 0x01:
                                {
                                    //Konec souboru
                                    RetVal = IntelHexParseResult.ParseDone;
                                }
                                break;

                            case 0x02:
                                {
                                    //Segment Addres
                                    m_ExtendedSegmentAddres = 0;
                                    // The segment value is shifted left by 4. For example, bytes
                                    // 12 00 give 0x12000.
                                    m_ExtendedSegmentAddres |= Row[5] << 4;
                                    m_ExtendedSegmentAddres |= Row[4] << 12;
                                }
                                break;

                            // Start address records are accepted, but their values are not stored.
                            case 0x03:
                            case 0x05:
                                break;

                            case 0x04:
                                {
                                    //Extended linear addres
                                    m_ExtendedLinearAddress = 0;
                                    // The upper 16 bits of the address come from bytes 4 and 5. A
                                    // value of 0x8000 or more makes the int negative.
                                    m_ExtendedLinearAddress |= Row[5] << 16;
                                    m_ExtendedLinearAddress |= Row[4] << 24;
                                }
                                break;


                            default:
                                {
                                    //err
                                    RetVal = IntelHexParseResult.ParseErrorFormat;
                                }
                                break;
                        }
                    }
                    else
                    {
                        RetVal = IntelHexParseResult.ParseErrorCrc;
                    }
                }
                else
                {
                    RetVal = IntelHexParseResult.ParseErrorFormat;
                }
            }
            else
            {
                RetVal = IntelHexParseResult.ParseErrorFormat;
            }

            
            return RetVal;
        }

        /// <summary>
        /// Vraci pocet zaznamu v kolekci nactenych dat.
        /// </summary>
        /// <returns>Pocet zaznamu ulozenych ve vystupu</returns>
        public int GetRecordsCount()
        {
            return m_DataRecords.Count;
        }

        /// <summary>
        /// Vraci zaznam na zadanem indexu z kolekce zaznamu.
        /// </summary>
        /// <param name="Index">Pozadovane poradi v kolekci nactenych dat.</param>
        /// <returns>Vraci datovy zaznam na pozadovanem poradi v kolekci. Potom null pokud je pozadovany nad ramec kolekce nebo mensi nez 0</returns>
        public IntelHexDataRecord GetRecord(int Index)
        {
            if (Index < (m_DataRecords.Count) && Index >= 0)
            {
                // ElementAt walks the sorted set from the lowest address, so every call costs time
                // in proportion to Index.
                return m_DataRecords.ElementAt(Index);
            }

            return null;
        }

        /// <summary>
        /// Metoda vrati dalsi zaznam v kolekci. Pri volani této metody se automaticky inkrementuje index zaznamu, ktery se pak vrati v dalsim volani metody.
        /// </summary>
        /// <returns>Vraci datovy zaznam na pozadovanem poradi v kolekci. Potom null pokud je pozadovany nad ramec kolekce. </returns>
        public IntelHexDataRecord GetNextRecord()
        {
            IntelHexDataRecord RetVal = GetRecord(m_RecordIt);

            // The index advances only when a record was returned, so calls past the end keep
            // returning null.
            if (RetVal != null)
            {
                m_RecordIt++;
            }

            return RetVal;
        }

        /// <summary>
        /// Metoda kontroluje, jestli je v kolekci dostupny dalsi zaznam na indexu rovnajicimu se indexu zaznamu pro GetNextRecord. To je na poradi nacitani v kolekci ve vzestupne seradenem poradi.
        /// </summary>
        /// <returns>True, pokud je další záznam dostupný</returns>
        public bool HasNextRecord()
        {
            if (m_RecordIt < m_DataRecords.Count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Funkce pro resetovani iteratoru, se kterym se ziskavaji alzeny jednotlive zaznamy Pouzit ve chvili kdy je treba znovu prochazet zaznamy od 0.
        /// </summary>
        public void ResetGetRecordIterator()
        {
            m_RecordIt = 0;
        }
    }
}

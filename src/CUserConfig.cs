/*
 * Keeps the user's settings: application mode, port name, serial protocol, language, the history
 * of used port names and the cards on the bus. It loads and saves them as UserConfig.xml in a
 * fixed folder under the user's application data directory. Every field is read and written under
 * m_Lock, which is reentrant, so Load and Save can call the properties while already holding it.
 * Load falls back to Save when the file is missing, which writes out the current values. Save
 * writes a side file and then swaps it in, and raises Changed only when that succeeds.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

namespace ObviVik
{
    public class CUserConfig
    {
        /// <summary>
        /// Guards every field below; the properties, the list accessors, Load and Save all lock on
        /// it.
        /// </summary>
        private object m_Lock;
        private EAppMode m_AppMode;
        private string m_PortName;
        private ESerialProtocol m_Protocol;
        private string m_Language;
        private List<string> m_UsedPortNameHistory;
        /// <summary>
        /// Save writes, and Load rebuilds, only DigitalIO and MotorController cards.
        /// </summary>
        private List<CHwCardObj> m_CardsOnBus;

        /// <summary>
        /// Each property locks only for its own get or set, so reading several of them is not one
        /// atomic step: another thread may change one in between.
        /// </summary>
        public EAppMode AppMode
        {
            get 
            {
                lock (m_Lock)
                {
                    return this.m_AppMode; 
                }
            }
            set 
            {
                lock (m_Lock)
                {
                    this.m_AppMode = value;
                }
            }
        }

        public string PortName
        {
            get
            {
                lock (m_Lock)
                {
                    return this.m_PortName;
                }
            }
            set
            {
                lock (m_Lock)
                {
                    this.m_PortName = value;
                }
            }
        }

        public ESerialProtocol Protocol
        {
            get
            {
                lock (m_Lock)
                {
                    return this.m_Protocol;
                }
            }
            set
            {
                lock (m_Lock)
                {
                    this.m_Protocol = value;
                }
            }
        }

        public string Language
        {
            get
            {
                lock (m_Lock)
                {
                    return this.m_Language;
                }
            }
            set
            {
                lock (m_Lock)
                {
                    this.m_Language = value;
                }
            }
        }

        //
        // Events
        //
        public event Action Changed;


        public CUserConfig()
        {
            // Created first because the property setters below lock on it, and lock throws on a
            // null object.
            this.m_Lock = new object();
            this.AppMode = EAppMode.Listening;
            this.PortName = "COM1";
            this.Protocol = ESerialProtocol.EVBEREX;
            this.m_UsedPortNameHistory = new List<string>();
            this.Language = "en";
            this.m_CardsOnBus = new List<CHwCardObj>();
        }


        public List<string> GetCopyPortNameHistoryList()
        {
            lock (m_Lock)
            {
                // Returns a new list, so callers can iterate it without holding the lock.
                return m_UsedPortNameHistory.ToList();
            }
        }

        public void SetPortNameHistoryList(List<string> PortList)
        {
            lock (m_Lock)
            {
                // Stores the list that was passed in, not a copy, so changes the caller makes to
                // it later reach Save directly.
                m_UsedPortNameHistory = PortList;
            }
        }

        public List<CHwCardObj> GetCopyCardsOnBusList()
        {
            lock (m_Lock)
            {
                // The list is new, but it holds the same card objects, so changes to a card are
                // shared.
                return m_CardsOnBus.ToList();
            }
        }

        public void SetCardOnBusList(List<CHwCardObj> CardList)
        {
            lock (m_Lock)
            {
                // As with the port history, the caller's list instance is kept.
                m_CardsOnBus = CardList;
            }
        }


        /// <summary>
        /// Reads UserConfig.xml into the fields if the file exists. A parse error stops the load at
        /// that point. Settings already read stay applied, a list already cleared holds only the
        /// entries read so far, everything later keeps its current value, and the error is only
        /// written to the console.
        /// </summary>
        public void Load()
        {
            lock (m_Lock)
            {
                // Get path
                String dataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                    "EasyCard");

                // Is exist file
                if (File.Exists(Path.Combine(dataFolderPath, "UserConfig.xml")))
                {
                    // Load
                    try
                    {
                        XmlDocument xMainDoc = new XmlDocument();
                        // With no resolver, external resources the document refers to, such as a
                        // DTD, are not fetched.
                        xMainDoc.XmlResolver = null;
                        xMainDoc.Load(Path.Combine(dataFolderPath, "UserConfig.xml"));
                        XmlNode xUserConfig = xMainDoc.SelectSingleNode("/UserConfiguration");

                        if (xUserConfig != null)
                        {
                            XmlNode xTemp = xUserConfig.SelectSingleNode("Language");
                            if (xTemp != null)
                            {
                                this.Language = xTemp.InnerText;
                            }
                            xTemp = xUserConfig.SelectSingleNode("ApplicationMode");
                            if (xTemp != null)
                            {
                                // Enum.Parse throws on a name that is not in EAppMode, which ends
                                // the load through the catch below.
                                this.AppMode = (EAppMode)Enum.Parse(typeof(EAppMode), xTemp.InnerText);
                            }
                            xTemp = xUserConfig.SelectSingleNode("PortConfiguration");
                            if (xTemp != null)
                            {
                                // Once PortConfiguration exists, Name and Protocol must both be
                                // present; if one is missing, SelectSingleNode returns null and
                                // the load stops here.
                                this.PortName = xTemp.SelectSingleNode("Name").InnerText;
                                this.Protocol = (ESerialProtocol)Enum.Parse(typeof(ESerialProtocol), xTemp.SelectSingleNode("Protocol").InnerText);
                                XmlNode xUsedPortNameHistory = xTemp.SelectSingleNode("UsedPortNamesHistory");
                                // The history is cleared only when PortConfiguration is present,
                                // then refilled from the Name elements in file order; the Count
                                // attribute that Save writes is not read.
                                m_UsedPortNameHistory.Clear();
                                if (xUsedPortNameHistory != null)
                                {
                                    XmlNodeList xHistoryList = xUsedPortNameHistory.SelectNodes("Name");
                                    foreach (XmlNode xHistNode in xHistoryList)
                                    {
                                        if (xHistNode != null)
                                        {
                                            m_UsedPortNameHistory.Add(xHistNode.InnerText);
                                        }
                                    }
                                }
                            }
                            // Cards :)
                            XmlNode xCardsOnBus = xUserConfig.SelectSingleNode("CardsOnBus");
                            // The card list is always cleared, even when CardsOnBus is absent, so
                            // a file without that element leaves no cards.
                            m_CardsOnBus.Clear();
                            if (xCardsOnBus != null)
                            {
                                // Nactem si vsechny card
                                XmlNodeList xCardList = xCardsOnBus.SelectNodes("Card");
                                foreach (XmlNode xCardNode in xCardList)
                                {
                                    if (xCardNode != null)
                                    {
                                        // A missing Type attribute or a name not in ECardTypes
                                        // throws; other known types are parsed but skipped by the
                                        // switch.
                                        ECardTypes cardType = (ECardTypes)Enum.Parse(typeof(ECardTypes), xCardNode.Attributes["Type"].Value);
                                        byte address = 0;
                                        switch (cardType)
                                        {
                                            case ECardTypes.DigitalIO:
                                                {
                                                    // Convert.ToByte throws for values over 255, so an
                                                    // Address of 300 stops the load, with the cards
                                                    // before it already added.
                                                    address = Convert.ToByte(xCardNode.SelectSingleNode("Address").InnerText);
                                                    uint inputsCount = Convert.ToUInt32(xCardNode.SelectSingleNode("InputsCount").InnerText);
                                                    uint outputsCount = Convert.ToUInt32(xCardNode.SelectSingleNode("OutputsCount").InnerText);

                                                    m_CardsOnBus.Add(new CHwDigitalIOCard(address, inputsCount, outputsCount));
                                                }
                                                break;
                                            
                                            case ECardTypes.MotorController:
                                                {
                                                    address = Convert.ToByte(xCardNode.SelectSingleNode("Address").InnerText);
                                                    m_CardsOnBus.Add(new CHwMotorCard(address));
                                                }
                                                break;
                                        }
                                    }
                                } // end of for
                            } // end of xCardList != null
                        } // end of xUserConfig != null
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine("Při načítání nastavení došlo k následující chybě: {0}", ex.Message);
                    }
                }
                else // jinak ulozime default
                {
                    // Save takes m_Lock again, which works because this thread already holds it.
                    Save();
                }
            }
        }


        /// <summary>
        /// Writes all settings to the config file and raises Changed. Any failure, not only
        /// creating the folder, is caught and reported with the folder message, and Changed is then
        /// not raised.
        /// </summary>
        public void Save()
        {
            lock (m_Lock)
            {
                // ootevření adresáře do kterého budeme ukládat data
                String dataFolderPath = "";
                try
                {
                    dataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                        "EasyCard");

                    // Is exist folder
                    if (!Directory.Exists(dataFolderPath))
                    {
                        Directory.CreateDirectory(dataFolderPath);
                    }

                    // Nastaveni Writeru pro xml
                    XmlWriterSettings xmlwriterSet = new XmlWriterSettings();
                    xmlwriterSet.Indent = true;
                    // Written beside the file first: the file is replaced only by a whole new one
                    String configPath = Path.Combine(dataFolderPath, "UserConfig.xml");
                    // The using block closes the writer before the file is swapped, since Replace
                    // and Move need the new file to be closed.
                    using (XmlWriter xmlWr = XmlWriter.Create(configPath + ".new", xmlwriterSet))
                    {
                        // Dokument
                        xmlWr.WriteStartDocument();
                        xmlWr.WriteStartElement("UserConfiguration");
                        // USED PORT
                        xmlWr.WriteStartElement("PortConfiguration");
                        {
                            xmlWr.WriteElementString("Name", this.PortName);
                            xmlWr.WriteElementString("Protocol", this.Protocol.ToString());
                            xmlWr.WriteStartElement("UsedPortNamesHistory");
                            {
                                xmlWr.WriteAttributeString("Count", m_UsedPortNameHistory.Count.ToString());
                                for (int i = 0; i < m_UsedPortNameHistory.Count; i++)
                                {
                                    xmlWr.WriteElementString("Name", m_UsedPortNameHistory[i]);
                                }
                            }
                            xmlWr.WriteEndElement();
                        }
                        xmlWr.WriteEndElement();
                        // Language
                        xmlWr.WriteElementString("Language", this.Language);
                        // Application mode
                        xmlWr.WriteElementString("ApplicationMode", this.AppMode.ToString());
                        // Cards
                        xmlWr.WriteStartElement("CardsOnBus");
                        {
                            // Count is the size of the whole list, while only DigitalIO and
                            // MotorController cards get a Card element; Load goes by the elements,
                            // not by this number.
                            xmlWr.WriteAttributeString("Count", m_CardsOnBus.Count.ToString());
                            for (int i = 0; i < m_CardsOnBus.Count; i++)
                            {
                                switch (m_CardsOnBus[i].CardType)
                                {
                                    case ECardTypes.DigitalIO:
                                        {
                                            CHwDigitalIOCard card = m_CardsOnBus[i] as CHwDigitalIOCard;
                                            if (card != null)
                                            {
                                                xmlWr.WriteStartElement("Card");
                                                {
                                                    xmlWr.WriteAttributeString("Type", ECardTypes.DigitalIO.ToString());
                                                    xmlWr.WriteElementString("Address", card.Address.ToString());
                                                    xmlWr.WriteElementString("InputsCount", card.InputsCount.ToString());
                                                    xmlWr.WriteElementString("OutputsCount", card.OutputsCount.ToString());
                                                }
                                                xmlWr.WriteEndElement();
                                            }
                                        }
                                        break;

                                    case ECardTypes.MotorController:
                                        {
                                            CHwMotorCard card = m_CardsOnBus[i] as CHwMotorCard;
                                            if (card != null)
                                            {
                                                xmlWr.WriteStartElement("Card");
                                                {
                                                    xmlWr.WriteAttributeString("Type", ECardTypes.MotorController.ToString());
                                                    xmlWr.WriteElementString("Address", card.Address.ToString());
                                                }
                                                xmlWr.WriteEndElement();
                                            }
                                        }
                                        break;
                                }

                            }
                        }
                        xmlWr.WriteEndElement();
                        xmlWr.WriteEndElement();
                        xmlWr.WriteEndDocument();
                        xmlWr.Flush();
                    }
                    if (File.Exists(configPath))
                    {
                        // Replace puts the new file in place of the old one and removes the .new
                        // file; with a null backup name, no backup is kept. Move covers the first
                        // save, when there is nothing to replace.
                        File.Replace(configPath + ".new", configPath, null);
                    }
                    else
                    {
                        File.Move(configPath + ".new", configPath);
                    }

                    if (Changed != null)
                    {
                        // Handlers run on the saving thread with m_Lock held. They can read these
                        // properties on that thread, but other threads that use the config wait
                        // until the handlers return.
                        Changed();
                    }
                }
                catch
                {
                    System.Console.WriteLine("Nepodařilo se vytvořit složku {0}, zkontrolujte prosím svá oprávnění.", dataFolderPath);
                }
            }
        }

    }
}

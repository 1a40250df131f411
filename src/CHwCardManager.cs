/*
 * Keeps the cards of one type by address and acts as a relay between them and the port. Cards
 * arrive either from the saved configuration through SetCards or from detection answers through
 * CardDetected_UnSafe, which derived managers call from their answer handlers while holding
 * m_Lock. Adding a card subscribes to its send events, so a card's requests come out of this
 * manager's own send events. The graph collector reads the cards through GetAllCardsDataSample,
 * which asks the derived class for one sample list per card.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviVik
{
    /// <summary>
    /// Cards of one type: learns them from detection answers, passes the answers to them and hands on their requests.
    /// </summary>
    public abstract class CHwCardManager<TCard> : ICardDataCollecting where TCard : CHwCardObj
    {
        /// <summary>
        /// Addresses asked in a detection.
        /// </summary>
        public const byte MaxDetectionAddress = 16;

        /// <summary>
        /// Shared with derived classes. They lock it around answer parsing and call the _UnSafe
        /// members inside it. Monitor locks are reentrant, so GetCard can be called while it is
        /// held.
        /// </summary>
        protected object m_Lock;
        /// <summary>
        /// One card per address, sorted, so card lists and samples come in ascending address order.
        /// </summary>
        private SortedDictionary<byte, TCard> m_Cards;
        private ECardTypes m_CardType;

        public event Action<TCard> IOValueChanged;
        public event Action<CEvberex485Message> EvberexMessageSend;
        public event Action<CModbus485Message> ModbusMessageSend;

        protected CHwCardManager(ECardTypes CardType)
        {
            m_Lock = new object();
            m_Cards = new SortedDictionary<byte, TCard>();
            m_CardType = CardType;
        }

        public TCard GetCard(byte Address)
        {
            lock (m_Lock)
            {
                TCard Card;
                // Leaves Card null when no card has this address, and null is returned.
                m_Cards.TryGetValue(Address, out Card);
                return Card;
            }
        }

        public List<TCard> GetCardsList()
        {
            lock (m_Lock)
            {
                // Returns a copy of the list; the card objects themselves are shared.
                return m_Cards.Values.ToList();
            }
        }

        /// <summary>
        /// Takes the cards of this manager's type from a list, as the user configuration loaded it.
        /// </summary>
        public void SetCards(List<CHwCardObj> Cards)
        {
            lock (m_Lock)
            {
                // OfType skips cards of other types in the shared configuration list. A card at an
                // address already held replaces the stored one.
                foreach (TCard Card in Cards.OfType<TCard>())
                {
                    AddCard_UnSafe(Card);
                }
            }
        }

        /// <summary>
        /// Detection answer: adds the card, or updates the one known, with the answered version (none over MODBUS).
        /// </summary>
        protected ECardManagerMsgResult CardDetected_UnSafe(TCard NewCard, byte[] VersionData)
        {
            ECardManagerMsgResult Result = ECardManagerMsgResult.CardDetectionAck;
            TCard Card;
            // For an address already known, the stored object is kept and NewCard is dropped, so
            // only the version is taken from this answer.
            if (!m_Cards.TryGetValue(NewCard.Address, out Card))
            {
                Card = NewCard;
                AddCard_UnSafe(Card);
                Result = ECardManagerMsgResult.NewCardDetected;
            }
            if (VersionData != null)
            {
                // Three bytes from DataBegin give the version; for example the bytes 1, 4, 0 give
                // "1.4.0".
                Card.Version = String.Format("{0}.{1}.{2}", VersionData[(int)EModbusDataPos.DataBegin],
                                             VersionData[(int)EModbusDataPos.DataBegin + 1], VersionData[(int)EModbusDataPos.DataBegin + 2]);
            }
            return Result;
        }

        private void AddCard_UnSafe(TCard Card)
        {
            // The indexer adds or replaces, and each add subscribes this manager to the card's
            // send events.
            m_Cards[Card.Address] = Card;
            Card.EvberexMessageSend += this.EventHandler_EvberexMessageSend;
            Card.ModbusMessageSend += this.EventHandler_ModbusMessageSend;
        }

        protected void EventHandler_EvberexMessageSend(CEvberex485Message Message)
        {
            // With no subscriber, the card's message is dropped.
            if (EvberexMessageSend != null)
            {
                EvberexMessageSend(Message);
            }
        }

        private void EventHandler_ModbusMessageSend(CModbus485Message Message)
        {
            if (ModbusMessageSend != null)
            {
                ModbusMessageSend(Message);
            }
        }

        protected void RaiseIOValueChanged(TCard Card)
        {
            // Card is null when the answer matched no known card; then nothing is raised.
            if (Card != null && IOValueChanged != null)
            {
                IOValueChanged(Card);
            }
        }

        /// <summary>
        /// Detection requests, one to each address 1 to MaxDetectionAddress.
        /// </summary>
        protected static List<TMessage> GetDetectionMessages<TMessage>(Func<byte, TMessage> Request)
        {
            List<TMessage> Messages = new List<TMessage>();
            // Asks addresses 1 to 16, which is 16 messages; address 0 is not asked.
            for (byte Address = 1; Address <= MaxDetectionAddress; Address++)
            {
                Messages.Add(Request(Address));
            }
            return Messages;
        }

        public ECardTypes GetCardType()
        {
            return m_CardType;
        }

        public abstract String GetValueNameBaseById(Int32 Id);

        public abstract String GetValueNameExtById(Int32 Id);

        /// <summary>
        /// Called with m_Lock held, once per card, from GetAllCardsDataSample.
        /// </summary>
        protected abstract List<SGraphValueSample> GetCardDataSample_UnSafe(TCard Card);

        public List<KeyValuePair<CCardKey, List<SGraphValueSample>>> GetAllCardsDataSample()
        {
            lock (m_Lock)
            {
                // ToList runs inside the lock, so every card is sampled while the lock is held.
                // The result holds one pair per card.
                return m_Cards.Values.Select(Card => new KeyValuePair<CCardKey, List<SGraphValueSample>>(
                    new CCardKey(m_CardType, Card.Address), GetCardDataSample_UnSafe(Card))).ToList();
            }
        }
    }
}

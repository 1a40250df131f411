using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviVik
{
    /// <summary>
    /// Motor controller cards over EVBEREX, with their firmware update.
    /// </summary>
    public class CHwMotorCardManager : CHwCardManager<CHwMotorCard>
    {
        /// <summary>
        /// Flash page of the motor controller's bootloader.
        /// </summary>
        private const int MemPageSize = 1536;

        private Evberex485Updater m_Updater;

        public event Action<Evberex485UpdateInfo> FirmUpdateFinished;
        public event Action<Evberex485UpdateInfo> FirmUpdateProgressChanged;

        public CHwMotorCardManager()
            : base(ECardTypes.MotorController)
        {
            // Maps the updater's generic commands to this card type's commands.
            Dictionary<EEvberexUpdaterComands, ECardCommands> Commands = new Dictionary<EEvberexUpdaterComands, ECardCommands>();
            Commands.Add(EEvberexUpdaterComands.DetectionCard, ECardCommands.comMotorDetekceDesky);
            Commands.Add(EEvberexUpdaterComands.DetectionOk, ECardCommands.comMotorDeskaOK);
            Commands.Add(EEvberexUpdaterComands.Ack, ECardCommands.comMotorACK);
            Commands.Add(EEvberexUpdaterComands.Reset, ECardCommands.comMotorReset);
            Commands.Add(EEvberexUpdaterComands.UpdateDataControl, ECardCommands.comMotorBootLoaderControl);
            Commands.Add(EEvberexUpdaterComands.UpdateDataRW, ECardCommands.comMotorBootLoaderData);

            m_Updater = new Evberex485Updater(Commands, MemPageSize);
            // The updater's requests go out through the same event as the cards' requests.
            m_Updater.MessageSendRequest += this.EventHandler_EvberexMessageSend;
            m_Updater.UpdateProgressChanged += this.EventHandler_UpdateProgressChanged;
            m_Updater.UpdateFinished += this.EventHandler_UpdateFinished;
        }

        private void EventHandler_UpdateProgressChanged(Evberex485UpdateInfo Info)
        {
            if (FirmUpdateProgressChanged != null)
            {
                FirmUpdateProgressChanged(Info);
            }
        }

        private void EventHandler_UpdateFinished(Evberex485UpdateInfo Info)
        {
            if (FirmUpdateFinished != null)
            {
                FirmUpdateFinished(Info);
            }
        }

        /// <summary>
        /// EVBEREX frame of a motor controller: to the firmware updater, and to its card.
        /// </summary>
        public ECardManagerMsgResult NewEvberexMessage(CEvberex485Message Message)
        {
            ECardManagerMsgResult Result = ECardManagerMsgResult.None;
            CHwMotorCard Card = null;

            // The updater sees every frame first, outside the lock, including detection answers
            // and frames from addresses no card holds.
            m_Updater.NewMessage(Message);
            lock (m_Lock)
            {
                if (Message.Command == ECardCommands.comMotorDeskaOK)
                {
                    // Message.Data carries the version bytes for CardDetected_UnSafe.
                    Result = CardDetected_UnSafe(new CHwMotorCard(Message.Address), Message.Data);
                }
                else
                {
                    Card = GetCard(Message.Address);
                    if (Card != null)
                    {
                        // The snapshot is taken under the lock, so listeners read a consistent
                        // copy while later answers update the live card. If nothing changed, Card
                        // becomes null and no event is raised.
                        Card = Card.NewMessage(Message) ? Card.GetSnapshot() : null;
                    }
                }
            }

            RaiseIOValueChanged(Card);
            return Result;
        }

        public List<CEvberex485Message> GetDetectionEvberexMessages()
        {
            return GetDetectionMessages(Address => new CEvberex485Message(ECardCommands.comMotorDetekceDesky, Address));
        }

        public List<CEvberex485Message> GetPeriodicalEvberexMessages()
        {
            return GetCardsList().Select(Card => new CEvberex485Message(ECardCommands.comMotorStav, Card.Address)).ToList();
        }

        public IntelHexParseResult StartFirmwareUpdate(string FirmwarePath, byte Address)
        {
            return m_Updater.StartUpdate(FirmwarePath, Address);
        }

        public void StopFirmwareUpdate()
        {
            m_Updater.StopUpdate();
        }

        /// <summary>
        /// Address of the card whose firmware is being updated, 0 when none.
        /// </summary>
        public byte GetUpdatingCardAddress()
        {
            return m_Updater.CardAddress;
        }

        public override String GetValueNameBaseById(Int32 Id)
        {
            // An id with no enum name gives its number as text.
            return ((EMotorCardEvberexRegisters)Id).ToString();
        }

        public override String GetValueNameExtById(Int32 Id)
        {
            return "";
        }

        protected override List<SGraphValueSample> GetCardDataSample_UnSafe(CHwMotorCard Card)
        {
            List<SGraphValueSample> Samples = new List<SGraphValueSample>();
            // Only position and speed are sampled. Both read 0 until an answer to a register read
            // arrives.
            foreach (EMotorCardEvberexRegisters Reg in new[] { EMotorCardEvberexRegisters.RegMove_Position, EMotorCardEvberexRegisters.RegMove_SpeedRPM })
            {
                Samples.Add(new SGraphValueSample((Int32)Reg, Card.GetReadedRegisterValue(Reg)));
            }
            return Samples;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObviVik
{
	/// <summary>
	/// Frame layout in Data: address, function code, payload, then the CRC low byte and high byte.
	/// </summary>
	public class CModbus485Message
	{
    /// <summary>
    /// Modbus function code of the message.
    /// </summary>
    public EModbusOPCode FunctionCode { get; private set; }

    /// <summary>
    /// Message adress.
    /// </summary>
    public byte Address { get; private set; }

    /// <summary>
    /// Message raw data array
    /// </summary>
    public byte[] Data { get; private set; }

    /// <summary>
    /// Counter for sended messages. When reach max count, message is forgoten.
    /// </summary>
    private uint m_SendedCounter;

    /// <summary>
    /// System will retry send message this count of times. After lost message.
    /// </summary>
    private uint m_MaxRepeat;


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="FuncCode">Function code</param>
    /// <param name="Addr">Message adress</param>
    /// <param name="MsgData">Message Data, without chesum 16bit and start/length/adr</param>
    /// <param name="MsgMaxRepeat">Maximum send repeats</param>
    public CModbus485Message(EModbusOPCode FuncCode, byte Addr, byte[] MsgData, uint MsgMaxRepeat)
    {
      FunctionCode = FuncCode;
      Address = Addr;

      m_SendedCounter = 0;
      m_MaxRepeat = MsgMaxRepeat;

      if (MsgData != null)
      {
        // A payload over 252 bytes leaves Data null, which keeps the whole frame at most 256 bytes
        // (252 + 4).
        if (MsgData.Length <= 252)
        {
          // The four extra bytes hold the address, the function code and the two CRC bytes. The
          // payload starts at index 2.
          Data = new byte[MsgData.Length + 4];
          Array.Clear(Data, 0, Data.Length);
          MsgData.CopyTo(Data, 2);
        }
      }
      else
      {
        Data = new byte[4];
        Array.Clear(Data, 0, Data.Length);
      }
      

      if (Data != null && Data.Length >= 4)
      {
        Data[0] = Address;
        Data[1] = (byte)FunctionCode;

        // This must run after the header bytes are written, because the CRC covers every byte
        // except the last two.
        byte[] Crc = GetCRC();

        if (Crc != null)
        {
          if (Crc.Length == 2)
          {
            Data[Data.Length - 1] = Crc[1];
            Data[Data.Length - 2] = Crc[0];
          }
        }
      }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="Buffer">Incoming data buffer</param>
    public CModbus485Message(byte[] Buffer)
    {
      m_SendedCounter = 0;
      m_MaxRepeat = 0;
      FunctionCode = EModbusOPCode.Uknown;
      Address = 0;

    
      if (Buffer != null)
      {
        // The array is kept as passed, not copied. A buffer under 4 bytes keeps Unknown and
        // address 0, and CheckCrc returns false for it.
        Data = Buffer;
        if (Buffer.Length >= 4)
        {
          // set function code
          FunctionCode = (EModbusOPCode)Buffer[1];

          // set adress
          Address = Buffer[0];
        }
      }
    }

    /// <summary>
    /// Increment sended counter
    /// </summary>
    public void IncrementSendedCounter()
    {
      m_SendedCounter ++;
    }
     
    /// <summary>
    /// Check by counter and message maximum repeats.
    /// </summary>
    /// <returns></returns>
    public bool IsAttemptSendMax()
    {
      // The comparison is strict: with MaxRepeat 2 this turns true only after the third increment.
      if (m_SendedCounter > m_MaxRepeat)
        return true;

      return false;
    }

    /// <summary>
    /// Set send counter as 0.
    /// </summary>
    public void SetAsNotSended()
    {
      m_SendedCounter = 0;
    }

    /// <summary>
    /// Checksum calculatiom
    /// </summary>
    /// <returns></returns>
    public bool CheckCrc()
    {
      bool Flag = false;

      if (Data != null)
      {
        if (Data.Length >= 4)
        {
          byte[] Crc = GetCRC();

          if (Crc[1] == Data[Data.Length - 1])
          {
            if (Crc[0] == Data[Data.Length - 2])
            {
              Flag = true;
            }
          }
        }
      }

      return Flag;
    }

    /// <summary>
    /// 8-bit
    /// 16-bit reverse CRC
    /// </summary>
    /// <returns></returns>
    private byte[] GetCRC()
    {
      byte[] CheckSumByteArr = new byte[2];

      // Modbus CRC-16: it starts at 0xFFFF and uses the reflected polynomial 0xA001, processing
      // each byte bit by bit, LSB first.
      int check_sum = 0xFFFF;
      if (Data.Length >= 4)
      {
        for (int j = 0; j < (Data.Length - 2); j++)
        {
          check_sum ^= Data[j];
          for (byte i = 8; i != 0; i--)
          {
            if ((check_sum & 1) != 0)
            {
              check_sum >>= 1;
              check_sum ^= 0xA001;
            }
            else
              check_sum >>= 1; 		
          } 
        }
      }

      // The low byte comes first, which is the order Modbus sends the CRC in.
      CheckSumByteArr[0] = (byte)(check_sum & 0xFF);
      CheckSumByteArr[1] = (byte)((check_sum >> 8) & 0xFF);

      return CheckSumByteArr;
    }

    /// <summary>
    /// Overriden method for getting visual form of data buffer.
    /// </summary>
    /// <returns>String with data in hexa form</returns>
    public override string ToString()
    {
      if (Data != null)
      {
        StringBuilder Strb = new StringBuilder(Data.Length * 6);

        Strb.Clear();

        for (int i = 0; i < Data.Length; i++)
        {
          Strb.Append("0x");
          Strb.Append(Data[i].ToString("X2"));
          Strb.Append(" ");
        }

        return Strb.ToString();
      }

      return "Message data are null";
    }
  }
}

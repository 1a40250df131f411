/*
 * Modbus function codes carrying the numbers of the Modbus application protocol, which leaves gaps
 * such as 9, 10, 13, 14 and 18.
 */
namespace ObviVik
{
    public enum EModbusOPCode
    {
        Uknown = 0,
        ReadCoils = 1,
        ReadInputs = 2,
        ReadOutputs = 3,
        ReadInput = 4,
        WriteSingleCoils = 5,
        WriteSingleRegister = 6,
        ReadExceptionStatus = 7,
        Diagnostic = 8,
        ComEventCounter = 11,
        ComEventLog = 12,
        WriteMultipleCoils = 15,
        WriteMultipleRegisters = 16,
        ReportSlaveId = 17,        
        ReadFileRecord = 20,
        WriteFileRecord = 21,
        MaskWriteRegister = 22,
        ReadWriteMultipleRegister = 23,
        ReadFifoQueue = 24,
        /// <summary>
        /// Both members below equal 43, so Enum.ToString or GetName on 43 may return either name.
        /// </summary>
        EncapsulatedInterfaceTransport = 43,
        ReadDeviceIdentification = 43,
    };
}

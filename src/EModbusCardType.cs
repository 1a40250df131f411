/*
 * Modbus card kinds; both PLC members share the high nibble 0x1, and the others step by 0x10.
 */
namespace ObviVik
{
    public enum EModbusCardType
    {
        Unknown = 0,
        PLCCPU = 0x10,
        PLCInOut = 0x11,
        EngineControl = 0x20,
        Generator = 0x30,
        HeatControl = 0x40,
    };
}

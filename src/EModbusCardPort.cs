/*
 * Modbus card port kinds; all analog variants share the high nibble 0x2 (0x20–0x24).
 */
namespace ObviVik
{
    public enum EModbusCardPort
    {
        None = 0,
        Digital = 0x10,
        Analog = 0x20,
        AnalogO_5V = 0x21,
        Analog0_10V = 0x22,
        Analog0_20mA = 0x23,
        Analog4_20mA = 0x24,
        TemperatureTC = 0x30,
        TemperatureRTD = 0x40,
    };
}

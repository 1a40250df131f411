/*
 * Byte offsets into message data that the managers use as indices.
 */
namespace ObviVik
{
    public enum EModbusDataPos
    {
        Address = 0,
        FuncCode = 1,
        DataBegin = 2,
        CrcLength = 2,
        CrcHight = 2,
        CrcLow = 1,
        MaxCardPort = 5,
    };
}

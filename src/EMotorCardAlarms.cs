/*
 * Motor card alarm codes numbered implicitly 0–18 from NoneErr, so Failure is 18; inserting a
 * member renumbers every later one.
 */
namespace ObviVik
{
    public enum EMotorCardAlarms
    {
        NoneErr,
        NewMove,
        SystemERR_POR,
        SystemERR_BOR,
        SystemERR_EXTR,
        SystemERR_SWR,
        SystemERR_WDTO,
        SystemERR_TRAPR,
        SystemERR_IOPUWR,
        SystemERR_I2C,
        SystemERR_UART1,
        SystemERR_UART2,
        IndexBuffer,
        NoCalibrationData,
        NoHomed,
        UnderVoltage,
        OverTemp,
        EncoderFailure,
        Failure,
    };
}

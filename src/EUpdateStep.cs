/*
 * Firmware update steps 0–13; the check, write and read steps are each followed by a wait-for-ack
 * step, and the list ends with Finish and Interrupt.
 */
namespace ObviVik
{
    public enum EUpdateStep
    {
        Idle = 0,

        ResetToBootloader,

        CheckBootloader,
        CheckBootloaderWaitAck,

        DataWrite,
        DataWriteWaitAck,

        DataRead,
        DataReadWaitAck,
        DataReadControlAck,

        ResetToApp,

        CheckApp,
        CheckAppWaitAck,

        Finish,
        Interrupt,
    };
}

/*
 * Explicitly numbered motor move states; only 1–4 are Run or Go states, while 0 and 5–11 are
 * Stopped states.
 */
namespace ObviVik
{
    public enum EMotorCardMoveStates
    {
        Stopped = 0,
        RunLeft = 1,
        RunRight = 2,
        GoLeft = 3,
        GoRight = 4,
        StoppedHome = 5,
        StoppedEnd = 6,
        StoppedOnPosition = 7,
        StoppedSlow = 8,
        StoppedCommand = 9,
        StoppedOvertemp = 10,
        StoppedEncoderFail = 11,
    };
}

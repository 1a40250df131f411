/*
 * Results of card-manager message handling; None is 0 and so the default.
 */
namespace ObviVik
{
    public enum ECardManagerMsgResult
    {
        None = 0,
        NewCardDetected,
        CardDetectionAck,
    };

}

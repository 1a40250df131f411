/*
 * Four logging hooks for sent and received serial messages; the response hooks also carry an error
 * flag.
 */
namespace ObviVik
{
    interface ISerialMsgLog
    {
        void LogSendRequestMessage(string Msg);
        void LogSendStatusMessage(string Msg);
        void LogResponseRequestMessage(string Msg, bool ErrorFlag);
        void LogResponseStatusMessage(string Msg, bool ErrorFlag);
    }
}

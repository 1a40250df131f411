/*
 * Intel HEX parse outcomes; ParseDone is 0, so the enum's default value reads as done.
 */
namespace ObviVik
{
    public enum IntelHexParseResult
    {
        ParseDone = 0,
        ParseNotFinished,
        ParseErrorCrc,
        ParseErrorFormat,
        ParseErrorFileCannotOpen,
    };
}

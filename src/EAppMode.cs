/*
 * Two application modes; Listening is 0 and so the enum's default value.
 */
namespace ObviVik
{
    public enum EAppMode
    {
        Listening,
        Master,
    };

}

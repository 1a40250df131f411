/*
 * Updater commands: None = 0, then DetectionCard 1 through UpdateDataRW 6.
 */
namespace ObviVik
{
    public enum EEvberexUpdaterComands
    {
        None = 0,
        DetectionCard,
        DetectionOk,
        Ack,
        Reset,

        UpdateDataControl,
        UpdateDataRW,
    };
}

/*
 * Card kinds are numbered explicitly 0–13, apart from the command codes; Last follows Generator
 * and takes 14.
 */
namespace ObviVik
{
    public enum ECardTypes
    {
        Unknown = 0,
        TcAmplifier = 1,
        Loader = 2,
        DigitalIO = 3,
        AnalogIO = 4,
        DigitalIOSys = 5,
        Protect = 6,
        MotorController = 7,
        SoftLanding = 8,
        LoaderB = 9,
        FlowComparator = 10,
        OCB = 11,
        DigitalO = 12,
        Generator = 13,
        Last,
    };

}

/*
 * Serial protocol choice: None is 0, EVBEREX 1 and MODBUS 2.
 */
namespace ObviVik
{
    public enum ESerialProtocol
    {
        None = 0,
        EVBEREX,
        MODBUS,
    };
    
}

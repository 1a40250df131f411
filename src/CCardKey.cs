namespace ObviVik
{
    /// <summary>
    /// Key of a card on the bus: its type and its address.
    /// </summary>
    public class CCardKey
    {
        public ECardTypes Type { get; private set; }
        public byte Address { get; private set; }

        public CCardKey(ECardTypes CardType, byte CardAddress)
        {
            Type = CardType;
            Address = CardAddress;
        }

        public override bool Equals(object obj)
        {
            CCardKey Other = obj as CCardKey;
            return (Other != null) && (Other.Type == Type) && (Other.Address == Address);
        }

        public override int GetHashCode()
        {
            // Address fills the low 8 bits and the type the bits above, so keys equal under Equals
            // always hash alike.
            return ((int)Type << 8) | Address;
        }
    }
}

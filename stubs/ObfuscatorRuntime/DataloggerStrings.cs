// Stands in for the protector's string lookup that the data logger module (Datalogger) calls by number. The encrypted
// table is not in the tree; nothing is decoded here: a lookup gives no text.
namespace q7e1qX1lkUxT3Ws68E
{
    public static class djFA3jrknnkKeyHAep
    {
        public static string otlbIT7a4u(int id) => string.Empty;
    }
}

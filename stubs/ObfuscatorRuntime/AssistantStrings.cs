// The protector's string lookup that the DC drive assistant (DCS880_Assistant) calls for its help
// address and brush keys; the encrypted table is not in the tree: a lookup gives no text.
namespace CfnrpP1oLEoLSbysEJ
{
    public static class K4bcRy2wpwXVsjF6lE
    {
        public static string vtyGKnutNj(int id) => string.Empty;
    }
}

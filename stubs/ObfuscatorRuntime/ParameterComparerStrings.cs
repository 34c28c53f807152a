// Stands in for the protector's runtime as the parameter comparer (DRAVEVIO.ParameterComparer) calls it: its
// string lookups by number and its start-up hook. The encrypted table is not in the tree; a lookup gives no text.
namespace lagc6ioE8Aoue0FsP6
{
    public static class YPCtgyUgJ6Z7NPqdXi
    {
        public static string cnPPMHmuJ2(int id) => string.Empty;
    }
}

namespace ldrc8HVAF7ZeT8OnTu
{
    public static class OMBY5dJS1IEdks0HYI
    {
        public static string CJFKpfB6T2(int id) => string.Empty;
    }
}

namespace DjIv7s97paUr6VHH0d
{
    public static class bTOMG6BM5xc0E8X3ES
    {
        public static void p3LFgV8zbb2V4()
        {
        }
    }
}

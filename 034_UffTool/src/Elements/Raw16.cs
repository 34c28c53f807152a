namespace UffTool.Elements
{
    /// <summary>
    /// Same layout and decoding as Raw32; only the node name differs.
    /// </summary>
    public class Raw16 : Raw32
    {
        public override string NodeName
        {
            get
            {
                return "16位内存";
            }
        }
    }
}

namespace UffTool.Elements
{
    /// <summary>
    /// Inherits everything from VirtualRealC; only the node name differs.
    /// </summary>
    public class ValuePtr : VirtualRealC
    {
        public override string NodeName
        {
            get
            {
                return "临界数字量"
                ;
            }
        }
    }
}

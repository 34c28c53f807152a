namespace UffTool.Elements
{
    /// <summary>
    /// Record whose node name is fixed and whose summary is always empty; Data is never filled
    /// here.
    /// </summary>
    public class ResetElem : ElemHeader
    {
        public uint[] Data { get; private set; }
        
        public override string NodeName
        {
            get 
            {
                return "复位存储" ;
            }
        }

        public override string NodeInfo
        {
            get
            {
                return "";
            }
        }
    }
}

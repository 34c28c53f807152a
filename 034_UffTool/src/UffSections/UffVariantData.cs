/*
 * Models a device-variant section that reads no fields of its own and always writes a fixed
 * 123-entry client data array whose first entry is 1 and the rest zero.
 */
using System.IO;

namespace UffTool.UffSections
{
    public class UffVariantData : UFFBase
    {
        public UffVariantData()
        {
            sectionType = eUFFSectionType.UFFSEC_DEVICE_VARIANT;
        }

        public override string NodeName => sectionType.ToString();

        public override string NodeInfo => "";

        public override void DeSerialize(BinaryReader reader)
        {
        }

        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt on every write, so any value set on it beforehand is replaced.
            ClientData = new uint[123];
            ClientData[0] = 1u;
            base.Serialize(writer);
        }

        public static void LikeThis()
        {
            UffContainer container = new UffContainer();
            UffVariantData section = new UffVariantData();
            container.AddUffSection(section);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using UffTool;

namespace UffTool.UffSections {

public class UffVersionInterfaceData : UFFBase {
    /// <summary>
    /// The reader hands over the section size; DeSerialize takes the words past the fixed ones from it.
    /// </summary>
    public UffVersionInterfaceData(uint sectionSize) {
        Initialize();
    }


private uint[] interfaceData;

public UInt32[] VersionData { get; set; }

public UInt32[] AddVersionInfo { get; private set; }

public eVersionDataStatus VerData1Status { get; set; }

public eVersionDataStatus VerData2Status { get; set; }

public eVersionDataStatus VerData3Status { get; set; }

public bool NoError { get; set; }

public bool Data1Invisible { get; set; }

public bool Data2Invisible { get; set; }

public bool Data3Invisible { get; set; }

public bool WholeDataInvisible { get; set; }

public bool AdditionalVerInfoInvisible { get; set; }

private bool ReservedFlag { get; set; }

public eVersionId VersionId { get; private set; }

[MethodImpl(MethodImplOptions.NoInlining)]
public static uint GetAsASCII5(string str) {
    string text = str.Length > 5 ? str.Substring(0, 5) : str.PadRight(5, '0');
    uint result = 0x0;

    for(int i = 0; i < 5; ++i) {
        result = result | ((0x3Fu & (text[i] - 0x2Fu)) << (5 - (i + 1)) * 6);
    }
    result = result << 1;
    result = result | 0x80000000U;
    return result;
}

[MethodImpl(MethodImplOptions.NoInlining)]
public static Int32 nGetAsASCII5(string str)

{

    return BitConverter.ToInt32(BitConverter.GetBytes(GetAsASCII5(str)), 0);

}

[MethodImpl(MethodImplOptions.NoInlining)]
private void Initialize() {
    sectionType = eUFFSectionType.UFFSEC_VERSION_INTERFACE_DATA;
    interfaceData = new[] {0U, 0U};
    VersionData = new[] {0U, 0U, 0U};
    NoError = false;
    Data1Invisible = false;
    Data2Invisible = false;
    Data3Invisible = false;
    WholeDataInvisible = false;
    AdditionalVerInfoInvisible = false;
    ReservedFlag = false;
}

[MethodImpl(MethodImplOptions.NoInlining)]
public override void Serialize(BinaryWriter writer) {
    SerializeData();
    base.Serialize(writer);

}

[MethodImpl(MethodImplOptions.NoInlining)]
public override void DeSerialize(BinaryReader reader) {
    interfaceData[0] = reader.ReadUInt32();
    interfaceData[1] = reader.ReadUInt32();
    DecodeFlags();

    VersionData[0] = reader.ReadUInt32();
    VersionData[1] = reader.ReadUInt32();
    VersionData[2] = reader.ReadUInt32();

    int count = (int) sectionSize - 8;
    Stream stream = reader.BaseStream;
    if(count > 0 && stream.CanSeek && (long) count * sizeof(UInt32) > stream.Length - stream.Position)
        throw new EndOfStreamException();
    AddVersionInfo = new UInt32[count];
    for(int i = 0; i < count; i++) {
        AddVersionInfo[i] = reader.ReadUInt32();
    }

    SerializeData();     //For fixing data
    base.DeSerialize(reader);
}

#region Decode flags

[MethodImpl(MethodImplOptions.NoInlining)]
private void DecodeFlags() {
    ushort flags = (ushort) interfaceData[0];
    ushort versionId = (ushort) (interfaceData[0] >> 16);

    VerData1Status = (eVersionDataStatus) Globals.GetBits(flags, 0, 3);
    VerData2Status = (eVersionDataStatus) Globals.GetBits(flags, 3, 3);
    VerData3Status = (eVersionDataStatus) Globals.GetBits(flags, 6, 3);
    NoError = Globals.GetBits(flags, 9, 1) == 1;
    Data1Invisible = Globals.GetBits(flags, 10, 1) == 1;
    Data2Invisible = Globals.GetBits(flags, 11, 1) == 1;
    Data3Invisible = Globals.GetBits(flags, 12, 1) == 1;
    WholeDataInvisible = Globals.GetBits(flags, 13, 1) == 1;
    AdditionalVerInfoInvisible = Globals.GetBits(flags, 14, 1) == 1;
    ReservedFlag = Globals.GetBits(flags, 15, 1) == 1;
    VersionId = (eVersionId) versionId;
}

#endregion
#region Serialize data

[MethodImpl(MethodImplOptions.NoInlining)]
private void EncodeFlags() {
    if(NoError)
        interfaceData[0] |= 0x200U;
    if(Data1Invisible)
        interfaceData[0] |= 0x400U;
    if(Data2Invisible)
        interfaceData[0] |= 0x800U;
    if(Data3Invisible)
        interfaceData[0] |= 0x1000U;
    if(WholeDataInvisible)
        interfaceData[0] |= 0x2000U;
    if(AdditionalVerInfoInvisible)
        interfaceData[0] |= 0x4000U;
    if(ReservedFlag)
        interfaceData[0] |= 0x8000U;
}

[MethodImpl(MethodImplOptions.NoInlining)]
private void SerializeData() {
    int length;
    if(AddVersionInfo == null) {
        length = interfaceData.Length + VersionData.Length;
    } else {
        length = interfaceData.Length + VersionData.Length + AddVersionInfo.Length;
    }

    int index = 0;
    ClientData = new UInt32[length];

    interfaceData[0] = (uint) ((int) VerData1Status); //set status VerData1Status
    interfaceData[0] |= (uint) ( (int) VerData2Status << 3 ); //set status VerData2Status
    interfaceData[0] |= (uint) ( (int) VerData3Status << 6 ); //set status VerData3Status
    interfaceData[0] |= (uint) ((ushort) VersionId << 16);
    EncodeFlags();

    try {
        UInt32[] header = interfaceData;
        for(int i = 0; i < header.Length; i++) {
            ClientData[index++] = (UInt32) (int) header[i];
        }

        UInt32[] versionData = VersionData;
        for(int i = 0; i < versionData.Length; i++) {
            byte[] bytes = BitConverter.GetBytes((int) versionData[i]);
            ClientData[index++] = BitConverter.ToUInt32(bytes, 0); //versiondata
        }

        if(AddVersionInfo == null)
            return;

        UInt32[] addVersionInfo = AddVersionInfo;
        for(int i = 0; i < addVersionInfo.Length; i++) {
            ClientData[index++] = (UInt32) (int) addVersionInfo[i]; //AddVersionInfo
        }
    } catch(Exception exception) {
        throw new OverflowException((exception.Message), exception.InnerException);
    }
}
#endregion
#region GetNode
public override string NodeName {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get {
        return this.sectionType.ToString();
    }
}
public override string NodeInfo {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.AppendLine(("ver1Status" + VerData1Status));
        builder.AppendLine(("ver2Status" + VerData2Status));
        builder.AppendLine(("ver3Status" + VerData3Status));
        builder.AppendLine(("NoError" + NoError));
        builder.AppendLine(("ver1Invisible" + Data1Invisible));
        builder.AppendLine(("ver2Invisible" + Data2Invisible));
        builder.AppendLine(("ver3Invisible" + Data3Invisible));
        builder.AppendLine(("wholeDataInvisible" + WholeDataInvisible));
        builder.AppendLine(("additVerInfoInvisible" + AdditionalVerInfoInvisible));
        builder.AppendLine(("VersionId" + VersionId));
        builder.AppendLine(("cModel" + VersionData[0].ToString("X")));
        builder.AppendLine(("cProtoc" + VersionData[1].ToString("X")));
        builder.AppendLine(("cTimeStamp" + VersionData[2].ToString("X")));

        if(AddVersionInfo == null || AddVersionInfo.Length <= 0)
            return builder.ToString();

        List<byte> bytes = new List<byte>();
        uint[] addVersionInfo = AddVersionInfo;
        for(int i = 0; i < addVersionInfo.Length; i++) {
            bytes.AddRange(BitConverter.GetBytes(addVersionInfo[i]));
        }

        builder.AppendLine("AddVersionInfo");
        builder.AppendLine(("Data=" + Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\0')));
        return builder.ToString();
    }
}

[MethodImpl(MethodImplOptions.NoInlining)]
private string GetAddVersionInfoText() {
    string text = "";
    if(AddVersionInfo == null)
        return "none";
    text = AddVersionInfo.Aggregate<uint, string>(text, AppendHexLine);
    return text;
}

[MethodImpl(MethodImplOptions.NoInlining)]
private static string AppendHexLine(string text, uint value) {
    return text + "0x" + value.ToString("X") + Environment.NewLine;
}

[MethodImpl(MethodImplOptions.NoInlining)]
public override UffTreeNode GetNode() {
    UffTreeNode node = new UffTreeNode(this.NodeName, "");
    node.AddChildNode(new UffTreeNode("", this.NodeInfo));
    node.AddChildNode(new UffTreeNode("AddVersionInformationData", GetAddVersionInfoText()));
    return node;
}
#endregion

}
}

namespace EDSExporter
{
    /// <summary>
    /// Special EDS data type codes of a parameter: -1 keeps the drive's native type; 0x8000 marks a
    /// 32-bit enumerator, whose native type is the code divided by 0x1000 (as the other exporters read them).
    /// </summary>
    public enum DataInfoLimitation
    {
        NotLimited = -1,
        EnumeratorInteger32Bit = 0x8000,
    }
}

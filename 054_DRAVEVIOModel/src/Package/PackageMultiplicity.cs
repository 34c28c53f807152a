namespace DRAVEVIO.Model.Package
{
    /// <summary>
    /// The multiplicity of drive in a package
    /// </summary>
    public enum PackageMultiplicity
    {
        /// <summary>
        /// One to one drive to package
        /// </summary>
        SingleDrive = 0,

        /// <summary>
        /// One to many drive to package
        /// </summary>
        MultiDrive = 1
    }
}

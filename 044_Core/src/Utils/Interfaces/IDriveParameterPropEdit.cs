namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Edits the properties of a drive parameter.
    /// </summary>
    internal interface IDriveParameterPropEdit
    {
        /// <summary>
        /// Values are untyped objects; the implementer must convert them to the parameter's data
        /// type.
        /// </summary>
        void SetDefault(object value);

        void SetMax(object value);

        void SetMin(object value);

        /// <summary>
        /// Sets the unit identifier of the parameter.
        /// </summary>
        void SetUnitId(int value);
    }
}

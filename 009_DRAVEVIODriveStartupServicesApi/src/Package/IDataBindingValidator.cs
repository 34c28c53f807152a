namespace DRAVEVIO.DriveStartup.Services.Api.Package
{
    /// <summary>
    /// Checks a component's data binding of one kind (OPC relative, XML file ...).
    /// </summary>
    public interface IDataBindingValidator
    {
        bool CanValidate(string dataBinding);

        bool Validate(string dataBinding);
    }
}

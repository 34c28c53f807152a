/*
 * Contract that compiled mapping scripts implement to compute a mapped value.
 */
namespace ParameterConverter.Common
{
    public interface IMappingHandler
    {
        object GetValue(object parameter);
    }
}

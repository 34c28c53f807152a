/*
 * Mutable name and integer value pair, filled in after parameterless construction.
 */
namespace SafetySetting2.Models
{
    public class ParameterItem
    {
        public string Name { get; set; }
        public int Value { get; set; }

        public ParameterItem()
        {

        }
    }
}

/*
 * Attribute that holds a single string key, set once through the constructor and read through Key.
 */
namespace DRAVEVIO.ParameterComparer
{
    using System;

    public class ColectionKeyAttribute : Attribute
    {
        private string key;

        public ColectionKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key
        {
            get => key;
            private set => key = value;
        }
    }
}

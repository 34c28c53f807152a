/*
 * Names one group and index pair a tile needs; it can be repeated on a type and is inherited by
 * subclasses.
 */
using System;
namespace SafetySetting2.ViewModel.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class RequiredParameterAttribute : ParameterAttribute
    {
        public RequiredParameterAttribute(int group, int index) : base(group, index)
        {
        }
    }
}

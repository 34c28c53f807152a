/*
 * A placeholder parameter that stands for a named group heading in a comparison. It carries only
 * the name given at construction, reports an empty unit and value, ignores value assignments,
 * answers false to its flag properties and yields no bit pointer.
 */
using Core.Lib.BaseClass;
using System.Runtime.CompilerServices;

namespace Compare.ViewModel
{
    public class CompareGroupParameterViewModel : ParameterViewModel
    {
        /// <summary>
        /// Set once by the constructor; it is the only data this type holds.
        /// </summary>
        string name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CompareGroupParameterViewModel(string name)
        {
            this.name = name;
        }

        public override bool ContChanging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        public override bool IsSignal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return name; }
        }

        public override bool NoCompare
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        public override string Unit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return string.Empty; }
        }

        public override string Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return string.Empty; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Both overloads give null instead of a pointer, so any caller needs a null check before
        /// using the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BitPointer NewParameterPointer(uint value)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BitPointer NewParameterPointer()
        {
            return null;
        }
    }
}

/*
 * Describes one named segment of a type code: its length, meaning text and the values it may take.
 * The internal constructor copies the given values into a new list, which both list properties
 * then hand out and AddPossibleValue extends, so all callers share one growing list. Setters are
 * internal, so code outside the assembly can only read a built part.
 */
namespace DRAVEVIO.RigiCW.API.TypeCode
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public abstract class TypeCodePart
    {
        private int m_Length;
        private List<TypeCodeValue> m_PossibleValuesList;
        private string m_Meaning;
        private string m_Name;

        /// <summary>
        /// AddRange throws ArgumentNullException if values is null. Name, length and meaning are
        /// stored unchecked, so a zero or negative length is kept as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TypeCodePart(string name, int length, IEnumerable<TypeCodeValue> values, string meaning)
        {
            this.Name = name;
            this.Length = length;
            this.Meaning = meaning;
            this.m_PossibleValues = new List<TypeCodeValue>();
            this.m_PossibleValues.AddRange(values);
        }

        public int Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_Length = value;
            }
        }

        /// <summary>
        /// Returns the live list itself, not a copy, so changes made through it alter the part's
        /// value set.
        /// </summary>
        public List<TypeCodeValue> m_PossibleValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_PossibleValuesList;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.m_PossibleValuesList = value;
            }
        }

        public string Meaning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Meaning;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_Meaning = value;
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_Name = value;
            }
        }

        /// <summary>
        /// The same list instance as m_PossibleValues, exposed as a sequence; adding a value while
        /// it is being enumerated makes List throw InvalidOperationException.
        /// </summary>
        public IEnumerable<TypeCodeValue> PosibleValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_PossibleValues;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddPossibleValue(TypeCodeValue value)
        {
            // No check for duplicates or null, so the same value can appear twice.
            this.m_PossibleValues.Add(value);
        }
    }
}

/*
 * Holds one allowed value of a type-code part: its text, its meaning and a multiplicity count. All
 * three are set by a constructor; setters are internal, so outside this assembly an instance is
 * read-only once created.
 */
namespace DRAVEVIO.RigiCW.API.TypeCode
{
    using System.Runtime.CompilerServices;

    public class TypeCodeValue
    {
        private string m_Meaning;
        private int m_Multiplicity;
        private string m_Value;

        /// <summary>
        /// Chains to the full constructor with multiplicity 1, so new TypeCodeValue("A", "x") ends
        /// up with Multiplicity 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypeCodeValue(string value, string meaning)
            : this(value, meaning, 1)
        {
        }

        /// <summary>
        /// Stores the arguments without checks: null strings and a multiplicity of zero or below
        /// are kept as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypeCodeValue(string value, string meaning, int multiplicity)
        {
            this.Value = value;
            this.Meaning = meaning;
            this.Multiplicity = multiplicity;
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

        public int Multiplicity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Multiplicity;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_Multiplicity = value;
            }
        }

        public string Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_Value = value;
            }
        }
    }
}

/*
 * Holds one group number and one index within that group, the pair a safety function keeps in its
 * parameter list.
 */
using System;

namespace SafetySetting2.Models
{
    public class SafetyFunctionGrpIndex
    {
        private int _grp;

        private int _index;

        public SafetyFunctionGrpIndex()
        {
        }

        public int Group
        {
            get { return _grp; }
            set { _grp = value; }
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}

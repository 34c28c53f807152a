/*
 * Describes one safety function: its name, version, target, common-use flag and version parameter,
 * plus a list of group/index pairs built up through AddToList and read back with GetParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SafetySetting2.Models
{
    public class SafetyFunction
    {
        private readonly List<SafetyFunctionGrpIndex> _grpIndexes;

        private bool _isCommon;

        private string _name;

        private SafetyFuncSource _target;

        private uint _version;

        private SafetyFunctionGrpIndex _versionParameter;

        public SafetyFunction()
        {
            _grpIndexes = new List<SafetyFunctionGrpIndex>();
        }

        public bool IsCommon
        {
            get { return _isCommon; }
            set { _isCommon = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public SafetyFuncSource Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public uint Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public SafetyFunctionGrpIndex VersionParameter
        {
            get { return _versionParameter; }
            set { _versionParameter = value; }
        }

        /// <summary>
        /// Splits on '.' and needs at least two parts, so "3.12" adds Group 3, Index 12, "3.12.5"
        /// ignores the third part and "7" adds nothing; a non-numeric part makes Convert.ToInt32
        /// throw.
        /// </summary>
        public void AddToList(string grpIndex)
        {
            string[] strArray = grpIndex.Split(new char[] { '.' });

            if (strArray.Length > 1)
            {
                SafetyFunctionGrpIndex item = new SafetyFunctionGrpIndex();
                item.Group = Convert.ToInt32(strArray[0]);
                item.Index = Convert.ToInt32(strArray[1]);

                AddToList(item);
            }
        }

        public void AddToList(SafetyFunctionGrpIndex grpIndex)
        {
            // Contains matches only the same instance, since SafetyFunctionGrpIndex defines no
            // equality of its own.
            if (!(_grpIndexes.Contains(grpIndex)))
            {
                _grpIndexes.Add(grpIndex);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes a caller makes show up here.
        /// </summary>
        public List<SafetyFunctionGrpIndex> GetParameters()
        {
            return _grpIndexes;
        }
    }
}

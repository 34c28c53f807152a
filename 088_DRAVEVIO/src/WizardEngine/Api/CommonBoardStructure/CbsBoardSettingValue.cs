/*
 * Holds an id and name pair for a board setting value, both starting as empty strings, and copies
 * them onto a fresh or caller-supplied instance when cloned.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
	public class CbsBoardSettingValue : ICloneable
	{
		private string m_id;
		private string m_name;

        public virtual string Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public virtual string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

        public CbsBoardSettingValue()
        {
            Id = string.Empty;
			Name = string.Empty;
        }

        public virtual object Clone()
        {
            return Clone(new CbsBoardSettingValue());
        }

        /// <summary>
        /// Copies Id and Name onto the given object and returns that same object, so Clone() and
        /// callers passing a derived instance share one copy step; a null result throws on the
        /// first assignment.
        /// </summary>
        public virtual CbsBoardSettingValue Clone(CbsBoardSettingValue result)
        {
            result.Id = Id;
            result.Name = Name;
            return result;
        }
    }
}

/*
 * Collects two lists of group/index parameter identifiers, one to hide and one to show, plus a
 * comparison parameter and value that callers set and read. Identifiers can be added as
 * SafetyFunctionGrpIndex objects or as "group.index" strings. Each add is skipped when
 * List.Contains already finds an entry equal under that type's equality. The getters hand back the
 * list references themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SafetySetting2.Models;

namespace SafetySetting2.Managers
{
	class SafetyShowHide
    {
		private List<SafetyFunctionGrpIndex> _parametersToHide;
		private List<SafetyFunctionGrpIndex> _parametersToShow;
		private SafetyFunctionGrpIndex _compareParameter;
		private int _compareValue;
		public SafetyFunctionGrpIndex CompareParameter
		{
			get => _compareParameter;
			set => _compareParameter = value;
		}
		public int CompareValue
		{
			get => _compareValue;
			set => _compareValue = value;
		}

		public void AddHideParameter(string grpIndex)
		{
			string[] grpArr;
			// Only the first two dot-separated parts are used, so "3.7" gives Group 3 and Index 7.
			// A string without a dot is ignored, and Convert.ToInt32 throws on non-numeric parts.
			grpArr = grpIndex.Split('.');
			if (grpArr.Length > 1)
			{
				SafetyFunctionGrpIndex _grpIndex = new SafetyFunctionGrpIndex();
				_grpIndex.Group = Convert.ToInt32(grpArr[0]);
				_grpIndex.Index = Convert.ToInt32(grpArr[1]);
				AddHideParameter(_grpIndex);
			}
		}

		public void AddHideParameter(SafetyFunctionGrpIndex grpIndex)
		{
			if (!_parametersToHide.Contains(grpIndex))
			{
				_parametersToHide.Add(grpIndex);
			}
		}

		public void AddShowParameter(string grpIndex)
		{
			string[] grpArr;
			grpArr = grpIndex.Split('.');
			if (grpArr.Length > 1)
			{
				SafetyFunctionGrpIndex _grpIndex = new SafetyFunctionGrpIndex();
				_grpIndex.Group = Convert.ToInt32(grpArr[0]);
				_grpIndex.Index = Convert.ToInt32(grpArr[1]);
				AddShowParameter(_grpIndex);
			}
		}

		public void AddShowParameter(SafetyFunctionGrpIndex grpIndex)
		{
			if (!_parametersToShow.Contains(grpIndex))
			{
				_parametersToShow.Add(grpIndex);
			}
		}

		public List<SafetyFunctionGrpIndex> GetParametersToHide()
        {
			return _parametersToHide;
        }
		public List<SafetyFunctionGrpIndex> GetParametersToShow()
        {
			return _parametersToShow;
        }
		/// <summary>
		/// Both lists are created here, so adds and getters work right after construction.
		/// </summary>
		public SafetyShowHide()
        {
			_parametersToHide = new List<SafetyFunctionGrpIndex>();
			_parametersToShow = new List<SafetyFunctionGrpIndex>();
        }
    }
}

/*
 * Validates an edited safety parameter for a WPF binding group: the framework overload unwraps the
 * group's first item and passes it to the typed overload, which accepts it or rejects it with a
 * resource message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Core.Lib;
using SafetySetting2.Models;
using SafetySetting2.Properties;

namespace SafetySetting2.View
{
	/// <summary>
	/// 安全設定の入力チェック。
	/// </summary>
	public class ParameterValidationRule : ValidationRule
	{
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			// A first item that is not a SafetyParameter becomes null and is rejected by the null
			// check below.
			var par = (value as BindingGroup).Items[0] as SafetyParameter;
			return Validate(par);
		}

		/// <summary>
		/// 編集した安全設定をチェック。
		/// </summary>
		/// <param name="par">安全パラメータ</param>
		/// <returns>チェック結果</returns>
		public ValidationResult Validate(SafetyParameter par)
		{
			if (par == null)
			{
				return new ValidationResult(false, Resources.MessageInvalidParameterException);
			}
			if (par.ValueType == SafetyParameterType.PackedBoolean)
			{
				return ValidationResult.ValidResult;
			}
			// Equal bounds, e.g. min 0 and max 0, mean the parameter has no range, so any value
			// passes.
			if (par.MinAsDouble == par.MaxAsDouble)
			{
				return ValidationResult.ValidResult;
			}
			// Bounds are inclusive: a value equal to max or min is valid.
			if (par.ValueAsDouble > par.MaxAsDouble)
			{
				return new ValidationResult(false, Resources.MessageOverMaxValule);
			}
			if (par.ValueAsDouble < par.MinAsDouble)
			{
				return new ValidationResult(false, Resources.MessageBelowMinValule);
			}
			return ValidationResult.ValidResult;
		}
	}
}

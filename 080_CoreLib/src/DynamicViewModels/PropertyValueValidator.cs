using System;
using System.Collections.Generic;

namespace Core.Lib.DynamicViewModels
{
	/// <summary>
	/// A delegate type for hosting a property value validator, which will take a property value as a parameter and
	/// validate the value and take corespondent actions, e.g. populating the errors if a validation error happens.
	/// </summary>
	/// <typeparam name="TProperty">Type of the property that the target property value validator will validate.</typeparam>
	/// <param name="value">Value of the property to be validated by the target property value validator.</param>
	/// <param name="errors">
	/// Validation errors populated while validating the target property value whenever the validation
	/// fails.
	/// </param>
	/// <returns>true if validation succeeds; otherwise, false.</returns>
	public delegate bool PropertyValueValidator<TProperty>(TProperty value, out ICollection<string> errors);
}

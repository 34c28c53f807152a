/*
 * Delegate for handlers that run when a list parameter value is selected.
 */
namespace DCS880_Assistant.View.Components
{
	#region


	#endregion

	public delegate void ListParameterValueSelectedEventHandler(object sender, ListParameterValueSelectedEventArgs e);
}

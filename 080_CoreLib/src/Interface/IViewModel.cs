/*
 * Disposable view model exposing its view and a serialized state string.
 */
using System;

namespace Core.Lib.Interface
{
	public interface IViewModel : IDisposable
	{
		IView View { get; }
		string SerializedState { get; }
	}
}

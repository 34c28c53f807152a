/*
 * Tracks, for one item, a count of denying requests and a list of cancel callbacks, and reports
 * whether either one holds anything. Adding or removing a single callback runs under a private
 * lock. The count is read and written through Interlocked, and negative values are clamped to
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

#nullable enable
namespace Core.UserAuthentication
{
	public class LogOnOffPrivilegeReferenceItemData : IDisposable
	{
		private readonly object _lock;

		private int _denyingRequestCount;

		private bool _isDisposed;

		private readonly List<Action> _cancelOperations;

		public int AllowWithCancelRequestCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CancelOperations.Count;
			}
		}

		public List<Action> CancelOperations
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _cancelOperations;
			}
		}

		public bool ContainsData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// True when any denying request is counted; otherwise true only if a callback is
				// registered. For example, a count of 0 with two callbacks gives true.
				if (DenyingRequestCount <= 0)
				{
					return AllowWithCancelRequestCount > 0;
				}
				return true;
			}
		}

		public int DenyingRequestCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Comparing 0 against 0 never changes the field, but it returns the current value
				// atomically.
				return Interlocked.CompareExchange(ref _denyingRequestCount, 0, 0);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A negative value is stored as 0, so setting -3 leaves the count at 0.
				Interlocked.Exchange(ref _denyingRequestCount, ((value >= 0) ? value : 0));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AddCancelOperation(Action cancelOperation)
		{
			lock (_lock)
			{
				// Null is rejected, and delegate equality keeps out repeats, so adding the same
				// method on the same target twice returns false.
				if (cancelOperation != null && !CancelOperations.Contains(cancelOperation))
				{
					CancelOperations.Add(cancelOperation);
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(disposing: true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveCancelOperation(Action cancelOperation)
		{
			if (cancelOperation != null)
			{
				lock (_lock)
				{
					CancelOperations.RemoveAll((Action x) => x == cancelOperation);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveCancelOperationActions()
		{
			CancelOperations.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}
			if (disposing)
			{
				CancelOperations.Clear();
			}
			// With this flag set, a second Dispose call returns without doing any work.
			_isDisposed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogOnOffPrivilegeReferenceItemData()
		{
			_cancelOperations = new List<Action>();
			_lock = new object();
		}
	}
}

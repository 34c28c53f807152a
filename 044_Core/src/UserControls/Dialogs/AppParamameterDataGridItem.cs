/*
 * Wraps an AppParameterDTO as one row of an editable grid. Most properties read from or write
 * straight through to the DTO, so edits change the DTO itself rather than a copy held here. The
 * grid calls BeginEdit and then either CancelEdit or EndEdit: BeginEdit saves Value into oldValue
 * and sets the edit flag, CancelEdit writes the saved value back, and EndEdit keeps the new value
 * and, for boolean parameters, shows a message box if conversion fails. Both finishing calls log
 * the current value at debug level. PropertyChanged has lock-free subscription, but no setter here
 * raises it; only OnPropertyChanged does.
 */
using System.Runtime.CompilerServices;
using System;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System.ComponentModel;
using System.Windows;

namespace Core.UserControls.Dialogs
{
	public class AppParamameterDataGridItem : INotifyPropertyChanged, IEditableObject
	{
		private readonly AppParameterDTO appParameterDto;

		private readonly ICustomLogger logger;

		private object oldValue;

		private bool edit;

		private PropertyChangedEventHandler propertyChanged;

		/// <summary>
		/// Adding a handler combines it with the current list and swaps the result in with
		/// compare-exchange, retrying if another thread replaced the field in between, so
		/// concurrent subscriptions do not overwrite each other.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			// Removal follows the same retry loop with Delegate.Remove; removing a handler that
			// was never added leaves the list as it was.
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		public string Access
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.appParameterDto.Access;
			}
		}

		public AppParameterDTO AppParameterDto
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.appParameterDto;
			}
		}

		public uint Area
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.appParameterDto.Area;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.appParameterDto.Area = value;
			}
		}

		public string IECType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.appParameterDto.IECType;
			}
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Joins POU and parameter name with a dot, e.g. POU "Main" and name "Speed" give
				// "Main.Speed".
				return string.Format("{0}.{1}", this.appParameterDto.POU, this.appParameterDto.Name);
			}
		}

		public uint Offset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.appParameterDto.Offset;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.appParameterDto.Offset = value;
			}
		}

		public Type Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.appParameterDto.Type;
			}
		}

		public object Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.appParameterDto.Value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.appParameterDto.Value = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AppParamameterDataGridItem(AppParameterDTO appVar, ICustomLogger logger)
		{
			this.logger = logger;
			this.appParameterDto = appVar;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BeginEdit()
		{
			// A repeated BeginEdit during an edit is ignored, so the value saved by the first call
			// is kept.
			if (this.edit)
			{
				return;
			}
			this.oldValue = this.Value;
			this.edit = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelEdit()
		{
			// Without a prior BeginEdit this does nothing; otherwise the saved value goes back
			// through Value into the DTO.
			if (!this.edit)
			{
				return;
			}
			this.Value = this.oldValue;
			this.edit = false;
			this.logger.Debug(this.Value.ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndEdit()
		{
			if (!this.edit)
			{
				return;
			}
			// After a commit the saved value is dropped and the flag cleared, so a later
			// CancelEdit has no effect.
			this.oldValue = new object();
			this.edit = false;
			this.logger.Debug(this.Value.ToString());
			try
			{
				// Only boolean parameters are checked, and the converted result is discarded: the
				// check only decides whether the message appears, and the entered value stays in
				// the DTO either way.
				if (this.Type == typeof(bool))
				{
					Convert.ToBoolean(this.Value);
				}
			}
			catch
			{
				if (this.Type == typeof(bool))
				{
					MessageBox.Show("Invalid boolean value.");
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Reading the field into a local first means the null check and the call use the same
			// handler list, even if another thread unsubscribes in between.
			PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
			if (propertyChangedEventHandler == null)
			{
				return;
			}
			propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}

/*
 * A view model for the SDI settings card that exposes each setting as a bindable collection or
 * limited value model, each tagged with a Parameter attribute pair. Every setter hands its model
 * to SetField together with a change handler, and Dispose later detaches each model using the same
 * handler. The eight input and output assignment models form a positive group and a negative
 * group, and a Selected change in a group recomputes that group's activity model. The activity is
 * set to its entry with value 1 when input A or input B of the group is nonzero, and to value 0
 * otherwise. The two boolean properties show each activity model as a checkbox, and corrections
 * are skipped while IsModelChanging or IsReadOnly is set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;


namespace SafetySetting2.ViewModel
{
	internal class SdiCardViewModel : CardViewModel<SdiCardView>
	{
		/// <summary>
		/// Forwards both dependencies to the base card and does no setup of its own, so every model
		/// field stays null until it is assigned.
		/// </summary>
		public SdiCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
			: base(container, safetySettingsViewModel)
		{
		}


		/// <summary>
		/// The four negative assignment models use
		/// OnNegativeCollectionModelSelectedPropertyChanged, so a Selected change on any of them
		/// can rewrite NegativeActivity.
		/// </summary>
		[Parameter(50, 32)]
		public CollectionModel InputBNegative
		{
			get { return this.m_inputBNegative; }
			set
			{
				// Returns before SetField when the value compares equal to the current field, so
				// no handler is attached and no notification is raised.
				if (this.m_inputBNegative == value)
					return;

				this.SetField(ref this.m_inputBNegative, value, this.OnNegativeCollectionModelSelectedPropertyChanged, nameof(this.InputBNegative));
				this.OnPropertyChanged(nameof(this.InputBNegative));
			}
		}
		private CollectionModel m_inputBNegative;


		[Parameter(50, 33)]
		public CollectionModel OutputANegative
		{
			get { return this.m_outputANegative; }
			set
			{
				if (this.m_outputANegative == value)
					return;

				this.SetField(ref this.m_outputANegative, value, this.OnNegativeCollectionModelSelectedPropertyChanged, nameof(this.OutputANegative));
				this.OnPropertyChanged(nameof(this.OutputANegative));
			}
		}
		private CollectionModel m_outputANegative;


		[Parameter(50, 34)]
		public CollectionModel OutputBNegative
		{
			get { return this.m_outputBNegative; }
			set
			{
				if (this.m_outputBNegative == value)
					return;

				this.SetField(ref this.m_outputBNegative, value, this.OnNegativeCollectionModelSelectedPropertyChanged, nameof(this.OutputBNegative));
				this.OnPropertyChanged(nameof(this.OutputBNegative));
			}
		}
		private CollectionModel m_outputBNegative;


		[Parameter(50, 31)]
		public CollectionModel InputANegative
		{
			get { return this.m_inputANegative; }
			set
			{
				if (this.m_inputANegative == value)
					return;

				this.SetField(ref this.m_inputANegative, value, this.OnNegativeCollectionModelSelectedPropertyChanged, nameof(this.InputANegative));
				this.OnPropertyChanged(nameof(this.InputANegative));
			}
		}
		private CollectionModel m_inputANegative;


		/// <summary>
		/// The four positive assignment models mirror the negative ones but use the positive
		/// handler, which drives PositiveActivity.
		/// </summary>
		[Parameter(50, 21)]
		public CollectionModel InputAPositive
		{
			get { return this.m_inputAPositive; }
			set
			{
				if (this.m_inputAPositive == value)
					return;

				this.SetField(ref this.m_inputAPositive, value, this.OnPositiveCollectionModelSelectedPropertyChanged, nameof(this.InputAPositive));
				this.OnPropertyChanged(nameof(this.InputAPositive));
			}
		}
		private CollectionModel m_inputAPositive;


		[Parameter(50, 22)]
		public CollectionModel InputBPositive
		{
			get { return this.m_inputBPositive; }
			set
			{
				if (this.m_inputBPositive == value)
					return;

				this.SetField(ref this.m_inputBPositive, value, this.OnPositiveCollectionModelSelectedPropertyChanged, nameof(this.InputBPositive));
				this.OnPropertyChanged(nameof(this.InputBPositive));
			}
		}
		private CollectionModel m_inputBPositive;


		[Parameter(50, 23)]
		public CollectionModel OutputAPositive
		{
			get { return this.m_outputAPositive; }
			set
			{
				if (this.m_outputAPositive == value)
					return;

				this.SetField(ref this.m_outputAPositive, value, this.OnPositiveCollectionModelSelectedPropertyChanged, nameof(this.OutputAPositive));
				this.OnPropertyChanged(nameof(this.OutputAPositive));
			}
		}
		private CollectionModel m_outputAPositive;


		[Parameter(50, 24)]
		public CollectionModel OutputBPositive
		{
			get { return this.m_outputBPositive; }
			set
			{
				if (this.m_outputBPositive == value)
					return;

				this.SetField(ref this.m_outputBPositive, value, this.OnPositiveCollectionModelSelectedPropertyChanged, nameof(this.OutputBPositive));
				this.OnPropertyChanged(nameof(this.OutputBPositive));
			}
		}
		private CollectionModel m_outputBPositive;


		/// <summary>
		/// The setter is private and uses the general handler, so changing this model's selection
		/// does not start the assignment check again.
		/// </summary>
		[Parameter(50, 3)]
		public CollectionModel NegativeActivity
		{
			get { return this.m_negativeActivity; }
			private set
			{
				if (this.m_negativeActivity == value)
					return;

				this.SetField(ref this.m_negativeActivity, value, this.OnCollectionModelSelectedPropertyChanged, nameof(this.NegativeActivity));
				// IsNegativeActivitySelected is derived from this model, so the binding is told it
				// may have changed when the model is replaced.
				this.OnPropertyChanged(nameof(this.IsNegativeActivitySelected));
				this.OnPropertyChanged(nameof(this.NegativeActivity));
			}
		}
		private CollectionModel m_negativeActivity;


		[Parameter(50, 2)]
		public CollectionModel PositiveActivity
		{
			get { return this.m_positiveActivity; }
			private set
			{
				if (this.m_positiveActivity == value)
					return;

				this.SetField(ref this.m_positiveActivity, value, this.OnCollectionModelSelectedPropertyChanged, nameof(this.PositiveActivity));
				this.OnPropertyChanged(nameof(this.IsPositiveActivitySelected));
				this.OnPropertyChanged(nameof(this.PositiveActivity));
			}
		}
		private CollectionModel m_positiveActivity;


		public bool IsNegativeActivitySelected
		{
			// True only when the selected entry's Value is exactly 1. A null model or a null
			// selection gives false, and so does any other value such as 2.
			get { return this.NegativeActivity?.Selected?.Value == 1; }
			set
			{
				// Compares against the derived flag, so setting true while the selection already
				// has value 1 does nothing.
				if (this.IsNegativeActivitySelected == value)
					return;

				this.SetSignalIsNegativeActivitySelected(value);
				this.OnPropertyChanged(nameof(this.IsNegativeActivitySelected));
			}
		}


		public bool IsPositiveActivitySelected
		{
			// Same rule as the negative flag: true only when PositiveActivity's selected entry has
			// value 1.
			get { return this.PositiveActivity?.Selected?.Value == 1; }
			set
			{
				if (this.IsPositiveActivitySelected == value)
					return;

				this.SetSignalIsPositiveActivitySelected(value);
				this.OnPropertyChanged(nameof(this.IsPositiveActivitySelected));
			}
		}


		/// <summary>
		/// Uses the general handler only, so a change here triggers no assignment correction.
		/// </summary>
		[Parameter(50, 10)]
		public CollectionModel MonitoringMethod
		{
			get { return this.m_monitoringMethod; }
			set
			{
				if (this.m_monitoringMethod == value)
					return;

				this.SetField(ref this.m_monitoringMethod, value, this.OnCollectionModelSelectedPropertyChanged, nameof(this.MonitoringMethod));
				this.OnPropertyChanged(nameof(this.MonitoringMethod));
			}
		}
		private CollectionModel m_monitoringMethod;


		[Parameter(50, 12)]
		public LimitedValueModel<uint> SdiDelay
		{
			get { return this.m_sdiDelay; }
			private set
			{
				// Compares through the getter rather than the field, with the same effect of
				// skipping an unchanged value.
				if (this.SdiDelay == value)
					return;

				this.SetField(ref this.m_sdiDelay, value, this.OnLimitedValueModelValuePropertyChanged, nameof(this.SdiDelay));
				this.OnPropertyChanged(nameof(this.SdiDelay));
			}
		}
		private LimitedValueModel<uint> m_sdiDelay;

		/// <summary>
		/// The minimum and maximum time fields are protected, unlike most others, but they are
		/// still only written through these private setters and cleared in Dispose.
		/// </summary>
		[Parameter(40, 21)]
		public LimitedValueModel<uint> MinTimeToZero
		{
			get { return this.m_minTimeToZero; }
			private set
			{
				if (this.MinTimeToZero == value)
					return;

				this.SetField(ref this.m_minTimeToZero, value, this.OnLimitedValueModelValuePropertyChanged, nameof(this.MinTimeToZero));
				this.OnPropertyChanged(nameof(this.MinTimeToZero));
			}
		}
		protected LimitedValueModel<uint> m_minTimeToZero;

		[Parameter(40, 22)]
		public LimitedValueModel<uint> MaxTimeToZero
		{
			get { return this.m_maxTimeToZero; }
			private set
			{
				if (this.MaxTimeToZero == value)
					return;

				this.SetField(ref this.m_maxTimeToZero, value, this.OnLimitedValueModelValuePropertyChanged, nameof(this.MaxTimeToZero));
				this.OnPropertyChanged(nameof(this.MaxTimeToZero));
			}
		}
		protected LimitedValueModel<uint> m_maxTimeToZero;


		/// <summary>
		/// Holds a signed int, while the other time values hold uint.
		/// </summary>
		[Parameter(200, 112)]
		public LimitedValueModel<int> RampTimeToZero
		{
			get { return this.m_rampTimeToZero; }
			private set
			{
				if (this.RampTimeToZero == value)
					return;

				this.SetField(ref this.m_rampTimeToZero, value, this.OnLimitedValueModelValuePropertyChanged, nameof(this.RampTimeToZero));
				this.OnPropertyChanged(nameof(this.RampTimeToZero));
			}
		}
		protected LimitedValueModel<int> m_rampTimeToZero;



		[Parameter(50, 14)]
		public LimitedValueModel<double> ToleranceLimitDegree
		{
			get { return this.m_toleranceLimitDegree; }
			private set
			{
				if (this.ToleranceLimitDegree == value)
					return;

				this.SetField(ref this.m_toleranceLimitDegree, value, this.OnLimitedValueModelValuePropertyChanged, nameof(this.ToleranceLimitDegree));
				this.OnPropertyChanged(nameof(this.ToleranceLimitDegree));
			}
		}
		private LimitedValueModel<double> m_toleranceLimitDegree;


		[Parameter(50, 13)]
		public CollectionModel Acknowledgement
		{
			get { return this.m_acknowledgement; }
			set
			{
				if (this.m_acknowledgement == value)
					return;

				this.SetField(ref this.m_acknowledgement, value, this.OnCollectionModelSelectedPropertyChanged, nameof(this.Acknowledgement));				
				this.OnPropertyChanged(nameof(this.Acknowledgement));				
			}
		}
		private CollectionModel m_acknowledgement;


		/// <summary>
		/// Uses nameof, so the id is the literal view class name "SdiCardView".
		/// </summary>
		public override string AutomationId => nameof(SdiCardView);


		/// <summary>
		/// Each field is detached with the same handler its setter attached: positive models with
		/// the positive handler, negative models with the negative handler, and the rest with the
		/// general handlers. Pairing a model with the wrong handler would leave it subscribed.
		/// </summary>
		public override void Dispose()
		{
			this.DisposeField(ref this.m_acknowledgement, this.OnCollectionModelSelectedPropertyChanged);
			this.m_acknowledgement = null;
			this.DisposeField(ref this.m_inputAPositive, this.OnPositiveCollectionModelSelectedPropertyChanged);
			this.m_inputAPositive = null;
			this.DisposeField(ref this.m_inputBPositive, this.OnPositiveCollectionModelSelectedPropertyChanged);
			this.m_inputBPositive = null;
			this.DisposeField(ref this.m_outputAPositive, this.OnPositiveCollectionModelSelectedPropertyChanged);
			this.m_outputAPositive = null;
			this.DisposeField(ref this.m_outputBPositive, this.OnPositiveCollectionModelSelectedPropertyChanged);
			this.m_outputBPositive = null;
			this.DisposeField(ref this.m_inputANegative, this.OnNegativeCollectionModelSelectedPropertyChanged);
			this.m_inputANegative = null;
			this.DisposeField(ref this.m_inputBNegative, this.OnNegativeCollectionModelSelectedPropertyChanged);
			this.m_inputBNegative = null;
			this.DisposeField(ref this.m_outputANegative, this.OnNegativeCollectionModelSelectedPropertyChanged);
			this.m_outputANegative = null;
			this.DisposeField(ref this.m_outputBNegative, this.OnNegativeCollectionModelSelectedPropertyChanged);
			this.m_outputBNegative = null;
			this.DisposeField(ref this.m_toleranceLimitDegree, this.OnLimitedValueModelValuePropertyChanged);
			this.m_toleranceLimitDegree = null;
			this.DisposeField(ref this.m_sdiDelay, this.OnLimitedValueModelValuePropertyChanged);
			this.m_sdiDelay = null;
			this.DisposeField(ref this.m_monitoringMethod, this.OnCollectionModelSelectedPropertyChanged);
			this.m_monitoringMethod = null;
			this.DisposeField(ref this.m_positiveActivity, this.OnCollectionModelSelectedPropertyChanged);
			this.m_positiveActivity = null;
			this.DisposeField(ref this.m_negativeActivity, this.OnCollectionModelSelectedPropertyChanged);
			this.m_negativeActivity = null;
			this.DisposeField(ref this.m_rampTimeToZero, this.OnLimitedValueModelValuePropertyChanged);
			this.m_rampTimeToZero = null;
			this.DisposeField(ref this.m_minTimeToZero, this.OnLimitedValueModelValuePropertyChanged);
			this.m_minTimeToZero = null;
			this.DisposeField(ref this.m_maxTimeToZero, this.OnLimitedValueModelValuePropertyChanged);
			this.m_maxTimeToZero = null;

			// Runs after all fields are released, so the base cleanup happens last.
			base.Dispose();
		}


		/// <summary>
		/// Selects the first entry in Values whose Value is 1 or 0. If there is no such entry,
		/// FirstOrDefault yields the default and the selection is cleared. The assignment is
		/// skipped when the selection already matches.
		/// </summary>
		private void SetSignalIsNegativeActivitySelected(bool isSelected)
		{
			if (isSelected)
			{
				if (this.NegativeActivity?.Selected?.Value != 1)
					this.NegativeActivity.Selected = this.NegativeActivity.Values.FirstOrDefault(x => x.Value == 1);
			}
			else
			{
				if (this.NegativeActivity?.Selected?.Value != 0)
					this.NegativeActivity.Selected = this.NegativeActivity.Values.FirstOrDefault(x => x.Value == 0);
			}
		}


		/// <summary>
		/// Positive counterpart of the method above, working on PositiveActivity.
		/// </summary>
		private void SetSignalIsPositiveActivitySelected(bool isSelected)
		{
			if (isSelected)
			{
				if (this.PositiveActivity?.Selected?.Value != 1)
					this.PositiveActivity.Selected = this.PositiveActivity.Values.FirstOrDefault(x => x.Value == 1);
			}
			else
			{
				if (this.PositiveActivity?.Selected?.Value != 0)
					this.PositiveActivity.Selected = this.PositiveActivity.Values.FirstOrDefault(x => x.Value == 0);
			}
		}


		/// <summary>
		/// Runs the correction only for Selected changes made by the user while the model is
		/// editable. For example, if InputAPositive is 0 and InputBPositive is changed to 2,
		/// PositiveActivity moves to its value-1 entry.
		/// </summary>
		private void OnPositiveCollectionModelSelectedPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if ((e.PropertyName == nameof(CollectionModel.Selected)) && !this.IsModelChanging && !this.IsReadOnly)
			{
				// SDIアサインの整合性チェックおよび補正を実施する
				this.CheckAndFixInputAPositiveOutputAPositive();
			}

			// The base handler is called for every property change, including those that skipped
			// the correction.
			base.OnCollectionModelSelectedPropertyChanged(sender, e);
		}
		/// <summary>
		/// Returns without changes when either input model or its selection is missing, or when
		/// PositiveActivity has no values. Output assignments trigger this check but do not feed
		/// the result; only inputs A and B do.
		/// </summary>
		private void CheckAndFixInputAPositiveOutputAPositive()
		{
			if (this.InputAPositive == null) return;
			if (this.InputAPositive.Selected == null) return;
			if (this.InputBPositive == null) return;
			if (this.InputBPositive.Selected == null) return;
			if (this.PositiveActivity == null) return;
			if (this.PositiveActivity.Values == null) return;
			if (this.PositiveActivity.Values.Count <= 0) return;

			bool isInputNSupport = this.InputAPositive.Selected.Value != 0 || this.InputBPositive.Selected.Value != 0;
			// For example, A = 0 and B = 0 give false, so the activity moves to its value-0 entry.
			// Any nonzero input gives true.
			this.SetSignalIsPositiveActivitySelected(isInputNSupport);

			// Raised even when nothing changed. PositiveActivity's own Selected change goes to the
			// general handler, so this method is not re-entered.
			this.OnPropertyChanged(nameof(this.IsPositiveActivitySelected));
		}


		/// <summary>
		/// Mirrors the positive handler for the negative group; the base handler still runs for
		/// every change.
		/// </summary>
		private void OnNegativeCollectionModelSelectedPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if ((e.PropertyName == nameof(CollectionModel.Selected)) && !this.IsModelChanging && !this.IsReadOnly)
			{
				// SDIアサインの整合性チェックおよび補正を実施する
				this.CheckAndFixInputANegativeOutputANegative();
			}

			base.OnCollectionModelSelectedPropertyChanged(sender, e);
		}


		/// <summary>
		/// Same guards and rule as the positive check, using InputANegative, InputBNegative and
		/// NegativeActivity.
		/// </summary>
		private void CheckAndFixInputANegativeOutputANegative()
		{
			if (this.InputANegative == null) return;
			if (this.InputANegative.Selected == null) return;
			if (this.InputBNegative == null) return;
			if (this.InputBNegative.Selected == null) return;
			if (this.NegativeActivity == null) return;
			if (this.NegativeActivity.Values == null) return;
			if (this.NegativeActivity.Values.Count <= 0) return;

			// Only the two negative inputs decide the flag; for example, A = 3 and B = 0 give
			// true, so NegativeActivity takes its value-1 entry.
			bool isInputNSupport = this.InputANegative.Selected.Value != 0 || this.InputBNegative.Selected.Value != 0;
			this.SetSignalIsNegativeActivitySelected(isInputNSupport);

			this.OnPropertyChanged(nameof(this.IsNegativeActivitySelected));
		}
	}
}

/*
 * Base view model for one settings card. It binds a view resolved from the container to itself,
 * loads the card's values from the shared safety parameter list through a limited-value manager
 * and a collection manager, tracks edits, and writes them back on save or reset. Load, save and
 * reset each set IsModelChanging while they run, so the change handlers ignore the notifications
 * the managers raise while copying values. IsEnabled and SliderState are linked: switching the
 * card off prompts to save pending edits and reloads, and closing restores IsEnabled from
 * SliderState. Derived cards hook in through AfterModelLoad, AfterSaveModel, AfterResetModel,
 * AfterLanguageChange and Validate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using ActiproSoftware.Windows.Input;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Utils;
using Unity;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;

namespace SafetySetting2.ViewModel
{
    using Strings = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

    /// <summary>
    /// TView is the view type that CreateView resolves; the Close, Save and Reset commands act only
    /// when their parameter is an instance of it.
    /// </summary>
    internal abstract class CardViewModel<TView> :ICardViewModel, INotifyPropertyChanged, IDisposable, IDataErrorInfo where TView : BaseCardView
    {
        private bool _isEnabled;
        /// <summary>
        /// Set to true by HandleParameterValueChange and OnCollectionModelSelectedPropertyChanged.
        /// Cleared by load, by a successful save, by reset and by close.
        /// </summary>
        private bool _isModelValueChanged;
        /// <summary>
        /// Set to true when SaveModel throws and to false after a successful save. While it is
        /// true, CloseModel returns before hiding the view and before clearing the pending-change
        /// flags.
        /// </summary>
        private bool _showActivationTile;
        /// <summary>
        /// Takes the new value each time IsEnabled changes, so switching a card on counts as a
        /// pending change for SaveCanAction even when no value was edited. Cleared in SaveModel's
        /// finally block and at the end of CloseModel.
        /// </summary>
        private bool _isVisibleParametersChanged;

        private ILimitedValueModelManager _limitedValueModelManager;
        private ISafetySettingsViewModel _safetySettingsViewModel;
        private IMessageWindowService _messageWindowService;
        /// <summary>
        /// Cache built on demand by UpdateSafetyLed. It is cleared after save, reset, close and
        /// disable, so the next selection rebuilds it from the current parameters.
        /// </summary>
        private List<SafetyParameter> _safetyLedParameters = new List<SafetyParameter>();

        /// <summary>
        /// Inserted into the translated tooltip format by ActivationTileToolTipText. When it is
        /// null or empty, the tooltip is empty.
        /// </summary>
        private readonly string _activationTileToolTipTextParamter;
        private readonly string _titleKey;
        /// <summary>
        /// Saved on/off state of the card. SaveModel copies IsEnabled into it, and CloseModel puts
        /// IsEnabled back to it when they differ.
        /// </summary>
        private bool _sliderState;

        /// <summary>
        /// The constructor resolves dependencies from the container it is given, so the container
        /// is stored first.
        /// </summary>
        protected CardViewModel(IUnityContainer container, ISafetySettingsViewModel safetySettingsViewModel)
        {
            _container = container;
            _safetySettingsViewModel = safetySettingsViewModel;
            // _isEnabled is already false here, so the setter returns at once and HandleDisabling
            // does not run before the message service is resolved.
            IsEnabled = false;
            CanEdit = false;
            ResolveInjectDependencies();

            // The commands are created after dependency resolution, which is why UpdateButtons
            // uses null-conditional calls on them.
            CloseCommand = new DelegateCommand<object>(CloseAction, CloseCanAction);
            ResetCommand = new DelegateCommand<object>(ResetAction, ResetCanAction);
            SaveCommand = new DelegateCommand<object>(SaveAction, SaveCanAction);
        }

        /// <summary>
        /// Like the other dependency properties below, this is assigned in
        /// ResolveInjectDependencies and raises a change notification only when the reference
        /// differs.
        /// </summary>
        protected SafetySetting2.Interfaces.ICurveFactory CurveFactory
        {
            get => _curveFactory;
            private set
            {
                if (_curveFactory == value)
                {
                    return;
                }

                _curveFactory = value;
                OnPropertyChanged(Strings.ol99ukmDA(20532));
            }
        }

        protected SafetySetting2.Interfaces.IGeometryHelper GeometryHelper
        {
            get => _geometryHelper;
            private set
            {
                if (_geometryHelper == value)
                {
                    return;
                }

                _geometryHelper = value;
                OnPropertyChanged(Strings.ol99ukmDA(20560));
            }
        }
        /// <summary>
        /// Re-entry guard. LoadModel, SaveModel and ResetModel return at once while it is true, and
        /// the value-change handlers ignore events during that time.
        /// </summary>
        protected bool IsModelChanging
        {
            get => _isModelChanging;
            private set
            {
                if (_isModelChanging == value)
                {
                    return;
                }

                _isModelChanging = value;
                OnPropertyChanged(Strings.ol99ukmDA(20592));
            }
        }

        protected ILocalizationProvider LocalizationProvider
        {
            get => _localizationProvider;
            private set
            {
                if (_localizationProvider == value)
                {
                    return;
                }

                // Raises two notifications, so a second bound property that depends on the
                // provider also refreshes.
                _localizationProvider = value;
                OnPropertyChanged(Strings.ol99ukmDA(20626));
                OnPropertyChanged(Strings.ol99ukmDA(20680));
            }
        }

        protected ICustomLogger Logger
        {
            get => _logger;
            private set
            {
                if (_logger == value)
                {
                    return;
                }

                _logger = value;
                OnPropertyChanged(Strings.ol99ukmDA(20724));
            }
        }
        #region Public Properties


        public abstract string AutomationId { get; }

        /// <summary>
        /// The translated text is used as a composite format string, with the parameter as its only
        /// argument.
        /// </summary>
        public string ActivationTileToolTipText => !string.IsNullOrEmpty(_activationTileToolTipTextParamter)
            ? string.Format(
                CultureInfo.InvariantCulture,
                LocalizationProvider.GetTranslation(Strings.ol99ukmDA(20222)),
                _activationTileToolTipTextParamter)
            : string.Empty;

        public bool CanEdit
        {
            get => _canEdit;
            set
            {
                if (_canEdit == value)
                {
                    return;
                }

                _canEdit = value;
                OnPropertyChanged(Strings.ol99ukmDA(20308));
            }
        }

        public ActiproSoftware.Windows.Input.DelegateCommand<object> CloseCommand
        {
            get => _closeCommand;
            private set
            {
                if (_closeCommand == value)
                {
                    return;
                }

                _closeCommand = value;
                OnPropertyChanged(Strings.ol99ukmDA(20326));
            }
        }

        /// <summary>
        /// A non-empty message disables SaveCommand through SaveCanAction.
        /// </summary>
        public virtual string Error => _limitedValueModelManager.GetActualErrorMessage(this);

        /// <summary>
        /// A read-only card never counts as changed. Otherwise the result is true when either
        /// manager reports a changed value. ResetCanAction reads this result.
        /// </summary>
        public virtual bool IsChanged
        {
            get
            {                                
                if (IsReadOnly)
                {
                    return false;
                }

                if (_limitedValueModelManager.IsAnyValueChanged(this))
                {
                    return true;
                }

                if (_collectionModelManager.IsAnyValueChanged(this))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// When the card is switched off, HandleDisabling runs before the new value is stored, so
        /// its prompt, save and reload still see the card as enabled. LoadModel sets CanEdit to
        /// true there, and the line below then sets it to false.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                if (!value)
                {
                    HandleDisabling();
                }

                CanEdit = value;

                _isEnabled = value;
                OnPropertyChanged(Strings.ol99ukmDA(20354));

                _isVisibleParametersChanged = value;
            }
        }

        /// <summary>
        /// Refreshes the Save and Reset command states before raising the notification.
        /// </summary>
        public bool IsModelValueChanged
        {
            get => _isModelValueChanged;
            protected set
            {
                if (IsModelValueChanged == value)
                {
                    return;
                }
                _isModelValueChanged = value;

                UpdateButtons();

                OnPropertyChanged(Strings.ol99ukmDA(20376));
            }
        }

        /// <summary>
        /// Raises three notifications, one of them for IsSliderVisible, because that getter depends
        /// on IsReadOnly.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;
                OnPropertyChanged(Strings.ol99ukmDA(13196));
                OnPropertyChanged(Strings.ol99ukmDA(20418));
                OnPropertyChanged(Strings.ol99ukmDA(10678));
            }
        }

        public virtual bool IsSliderVisible
        {
            // Read-only hides the slider whatever the stored flag is. For example, with
            // _isSliderVisible true and IsReadOnly true, the getter returns false.
            get => !IsReadOnly && _isSliderVisible;
            set
            {
                if (_isSliderVisible == value)
                {
                    return;
                }

                _isSliderVisible = value;
                OnPropertyChanged(Strings.ol99ukmDA(20418));
            }
        }

        public ActiproSoftware.Windows.Input.DelegateCommand<object> ResetCommand
        {
            get => _resetCommand;
            private set
            {
                if (_resetCommand == value)
                {
                    return;
                }

                _resetCommand = value;
                OnPropertyChanged(Strings.ol99ukmDA(20452));
            }
        }

        public ActiproSoftware.Windows.Input.DelegateCommand<object> SaveCommand
        {
            get => _saveCommand;
            private set
            {
                if (_saveCommand == value)
                {
                    return;
                }

                _saveCommand = value;
                OnPropertyChanged(Strings.ol99ukmDA(20480));
            }
        }

        /// <summary>
        /// Writes _isEnabled directly rather than going through IsEnabled. No HandleDisabling runs,
        /// CanEdit does not change, and no IsEnabled notification is raised.
        /// </summary>
        public bool SliderState
        {
            get => _sliderState;
            set
            {
                if (_sliderState == value)
                {
                    return;
                }

                _sliderState = value;
                OnPropertyChanged(Strings.ol99ukmDA(20506));

                if (_sliderState != _isEnabled)
                {
                    _isEnabled = _sliderState;
                }
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                // Ordinal comparison, so titles that differ only by case or culture still count as
                // a change.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                OnPropertyChanged(Strings.ol99ukmDA(9990));
            }
        }


        /// <summary>
        /// Raised by CloseModel when the card should be hidden.
        /// </summary>
        public event EventHandler HideViewRequest;

        #endregion Public Properties

        /// <summary>
        /// Sets the view's DataContext to this view model and its automation id from AutomationId,
        /// which derived cards supply.
        /// </summary>
        public BaseCardView CreateView()
        {
            var view = _container.Resolve<TView>();
            view.DataContext = this;
            view.SetValue(AutomationProperties.AutomationIdProperty, AutomationId);

            return view;
        }

        /// <summary>
        /// Unsubscribes from LanguageChanging before clearing the provider reference, then drops
        /// all subscribers to PropertyChanged and HideViewRequest.
        /// </summary>
        public virtual void Dispose()
        {
            _container = null;
            _safetySettingsViewModel = null;
            if (LocalizationProvider != null)
            {
                LocalizationProvider.LanguageChanging -= OnLanguageChange;
            }
            LocalizationProvider = null;

            HideViewRequest = null;
            _safetyLedParameters = null;
            PropertyChanged = null;
        }

        /// <summary>
        /// Returns at once if a load, save or reset is already running. CanEdit follows IsEnabled.
        /// Both managers fill the card through the callbacks that map attributes to parameters and
        /// group names. The finally block clears the guard before resetting IsModelValueChanged, so
        /// the flags are cleared even if loading throws.
        /// </summary>
        public void LoadModel()
        {
            if(IsModelChanging)
            {
                return;
            }

            MouseWaitCursorExtension.SetCursorToWait();

            try
            {
                IsModelChanging = true;
                CanEdit = IsEnabled;
                _limitedValueModelManager.Load(this, GetParameterByAttribute, GetGroupNameByAttribute);
                _collectionModelManager.Load(this, GetParameterByAttribute, GetGroupNameByAttribute);
                AfterModelLoad();
                UpdateButtons();
            }
            finally
            {
                IsModelChanging = false;
                IsModelValueChanged = false;
            }
        }

        /// <summary>
        /// A null parameter gives false here and in IsParameterSetTo, so a missing parameter is
        /// neither "set" nor "not set". The cast truncates toward zero: a value of 2.9 compares as
        /// 2.
        /// </summary>
        protected static bool IsParameterNotSetTo(SafetyParameter parameter, int value)
        {
            if(parameter == null)
            {
                return false;
            }

            return (int) parameter.ValueAsDouble != value;
        }

        protected static bool IsParameterSetTo(SafetyParameter parameter, int value)
        {
            if(parameter == null)
            {
                return false;
            }

            return (int) parameter.ValueAsDouble == value;
        }

        /// <summary>
        /// Refreshes the title from its translation key. Overrides should call the base method to
        /// keep the title current.
        /// </summary>
        protected virtual void AfterLanguageChange(string language)
        {
            Title = LocalizationProvider.GetTranslation(_titleKey);
        }

        /// <summary>
        /// Hook run after both managers have loaded; the base implementation does nothing.
        /// </summary>
        protected virtual void AfterModelLoad()
        {
        }

        /// <summary>
        /// Hook run after both managers have reset and before the reset values are saved.
        /// </summary>
        protected virtual void AfterResetModel()
        {
        }

        /// <summary>
        /// Hook run after both managers have saved, both from SaveModel and from ResetModel.
        /// </summary>
        protected virtual void AfterSaveModel()
        {
        }

        /// <summary>
        /// Offers to save pending edits, then always reloads, which discards them if the answer was
        /// No. If IsEnabled differs from SliderState, setting IsEnabled runs the disable path.
        /// Because LoadModel has already cleared IsModelValueChanged, that path shows no second
        /// prompt. After a failed save it returns early and the view stays shown.
        /// </summary>
        protected void CloseModel()
        {
            if (IsModelValueChanged || _isVisibleParametersChanged)
            {
                _messageWindowService.ShowDialog(DialogType.Warning,
                new DialogConfiguration(Environment.NewLine + LocalizationProvider.GetTranslation(Strings.ol99ukmDA(20740)),
                    LocalizationProvider.GetTranslation(Strings.ol99ukmDA(20806)),
                    new Guid(Strings.ol99ukmDA(20874)),
                    MessageBoxButton.YesNo));

                if (_messageWindowService.Result == MessageBoxResult.Yes)
                {
                    SaveModel();
                }
            }

            LoadModel();

            if (IsEnabled != SliderState)
            {
                IsEnabled = SliderState;
            }

            if (_showActivationTile)
            {
                return;
            }

            OnHideViewRequest();

            _safetyLedParameters.Clear();
            _safetySettingsViewModel.SelectVisibleParameters();

            IsModelValueChanged = false;
            _isVisibleParametersChanged = false;
        }

        /// <summary>
        ///     Disposes the field.
        /// </summary>
        /// <typeparam name="T">The tested type of the field.</typeparam>
        /// <param name="field">The field.</param>
        /// <param name="propertyChangedHandler">The property changed handler.</param>
        protected void DisposeField<T>(ref T field, PropertyChangedEventHandler propertyChangedHandler = null)
            where T : INotifyPropertyChanged, IDisposable
        {
            if(field == null)
            {
                return;
            }

            if(propertyChangedHandler != null)
            {
                field.PropertyChanged -= propertyChangedHandler;
            }

            field.Dispose();
        }

        /// <summary>
        /// Looks for the first parameter in the attribute's group that is a group entry with the
        /// FSO target. Returns an empty string when there is no attribute, no view model or no
        /// match.
        /// </summary>
        protected string GetGroupNameByAttribute(ParameterAttribute attribute)
        {
            if(attribute == null)
            {
                return string.Empty;
            }

            var groupName = _safetySettingsViewModel?.Parameters?
                .FirstOrDefault(x => x.Group == attribute.Group && x.IsGroup && x.Target == SafetyParameterTarget.FSO)
                ?.Name;

            return groupName ?? string.Empty;
        }

        /// <summary>
        /// Returns the first parameter matching both group and index, or null when the settings
        /// view model, its list or a match is missing.
        /// </summary>
        protected SafetyParameter GetParameter(int group, int index)
        {
            if(_safetySettingsViewModel == null)
            {
                return null;
            }

            var parameters = _safetySettingsViewModel.Parameters;
            if(parameters == null)
            {
                return null;
            }

            var result = parameters.FirstOrDefault(x => x.Group == group && x.Index == index);
            return result;
        }

        protected SafetyParameter GetParameterByAttribute(ParameterAttribute attribute)
        {
            return attribute == null ? null : GetParameter(attribute.Group, attribute.Index);
        }

        /// <summary>
        /// Reacts to only one property name. It maps the sender back to the card property that the
        /// limited-value manager bound it to, raises a notification under that name and marks the
        /// card changed. The return value tells callers whether the event was handled.
        /// </summary>
        protected bool HandleParameterValueChange(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName != Strings.ol99ukmDA(2052))
            {
                return false;
            }

            Tuple<string, ParameterAttribute> propertyNameAndParameterAttribute =
                _limitedValueModelManager.GetPropertyNameAndParameterAttributeByInstance(this, sender);

            if(propertyNameAndParameterAttribute == null)
            {
                return false;
            }

            OnPropertyChanged(propertyNameAndParameterAttribute.Item1);
            IsModelValueChanged = true;

            return true;
        }

        /// <summary>
        /// Ignored during load, save or reset and for read-only cards. Otherwise it asks the
        /// settings view model to reselect visible parameters, pushes the new selection into the
        /// LED list and marks the card changed.
        /// </summary>
        protected void OnCollectionModelSelectedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != Strings.ol99ukmDA(13218))
            {
                return;
            }

            if (IsModelChanging)
            {
                return;
            }

            if (IsReadOnly)
            {
                return;
            }

            MouseWaitCursorExtension.SetCursorToWait();

            _safetySettingsViewModel.SelectVisibleParameters();
            UpdateSafetyLed(sender);
            IsModelValueChanged = true;
        }

        /// <summary>
        /// Checks only the re-entry guard; read-only cards are not filtered here.
        /// </summary>
        protected void OnLimitedValueModelValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(IsModelChanging)
            {
                return;
            }

            MouseWaitCursorExtension.SetCursorToWait();

            HandleParameterValueChange(sender, e);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only an explicit No cancels the reset; any other dialog result goes ahead. The reset
        /// values are saved at once and then reloaded. The finally block clears IsModelChanging
        /// before setting IsEnabled to false, because LoadModel inside HandleDisabling would
        /// otherwise return without doing anything.
        /// </summary>
        protected void ResetModel()
        {
            if (IsReadOnly)
            {
                return;
            }

            if (IsModelChanging)
            {
                return;
            }

            _messageWindowService.ShowDialog(DialogType.Warning,
             new DialogConfiguration(Environment.NewLine + LocalizationProvider.GetTranslation(Strings.ol99ukmDA(20950)) +
                 Environment.NewLine + Environment.NewLine + LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21022)),
                 LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21108)),
                 new Guid(Strings.ol99ukmDA(21196)),
                 MessageBoxButton.YesNo));

            if (_messageWindowService.Result == MessageBoxResult.No)
            {
                Logger.Info(Strings.ol99ukmDA(21272) + Title + Strings.ol99ukmDA(21350));
                return;
            }

            MouseWaitCursorExtension.SetCursorToWait();


            try
            {
                IsModelChanging = true;

                _limitedValueModelManager.Reset(this);
                _collectionModelManager.Reset(this);
                AfterResetModel();
                _limitedValueModelManager.Save(this, GetParameterByAttribute);
                _collectionModelManager.Save(this, GetParameterByAttribute);
                AfterSaveModel();
                _safetyLedParameters.Clear();
                _safetySettingsViewModel.SelectVisibleParameters();
                _limitedValueModelManager.Load(this, GetParameterByAttribute, GetGroupNameByAttribute);
                _collectionModelManager.Load(this, GetParameterByAttribute, GetGroupNameByAttribute);
                AfterModelLoad();
                UpdateButtons();
            }
            finally
            {
                Logger.Info(Strings.ol99ukmDA(21358) + Title + Strings.ol99ukmDA(21350));
                IsModelValueChanged = false;
                IsModelChanging = false;
                if (IsSliderVisible)
                {
                    IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Copies IsEnabled into SliderState before writing, so a later close keeps the saved
        /// on/off state. The success dialog appears only when something was pending. Any exception
        /// is caught: the error dialog is shown if changes were pending, and _showActivationTile is
        /// set, which keeps CloseModel from hiding the view.
        /// </summary>
        protected void SaveModel()
        {
            if(IsReadOnly)
            {
                return;
            }

            if(IsModelChanging)
            {
                return;
            }

            MouseWaitCursorExtension.SetCursorToWait();

            try
            {
                IsModelChanging = true;

                SliderState = IsEnabled;

                _limitedValueModelManager.Save(this, GetParameterByAttribute);
                _collectionModelManager.Save(this,GetParameterByAttribute);
                AfterSaveModel();

                _safetyLedParameters.Clear();
                _safetySettingsViewModel.SelectVisibleParameters();

                if(IsModelValueChanged || _isVisibleParametersChanged)
                {
                    _messageWindowService.ShowDialog(DialogType.Success,
                        new DialogConfiguration(Environment.NewLine + LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21410)),
                            LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21480)),
                            new Guid(Strings.ol99ukmDA(21550)),
                            MessageBoxButton.OK));
                }

                _showActivationTile = false;
                IsModelValueChanged = false;
            }
            catch
            {
                if (IsModelValueChanged || _isVisibleParametersChanged)
                {
                    _messageWindowService.ShowDialog(DialogType.Error,
                        new DialogConfiguration(Environment.NewLine + LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21626)) +
                            Environment.NewLine + Environment.NewLine + LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21696)),
                            LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21786)),
                            new Guid(Strings.ol99ukmDA(21856)),
                            MessageBoxButton.OK));
                }

                _showActivationTile = true;
            }
            finally
            {
                IsModelChanging = false;
                _isVisibleParametersChanged = false;
                UpdateButtons();
            }

        }

        /// <summary>
        /// Returns null when no item has that name. A null collection throws ArgumentNullException.
        /// </summary>
        protected ParameterItem SelectByName(IEnumerable<ParameterItem> collection, string name)
        {
            return collection.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Returns whether the value changed. CallerMemberName fills in the name of the calling
        /// property.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if(EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Moves the handler from the old object to the new one, so only the current value is
        /// observed. Then it notifies and refreshes the commands.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, PropertyChangedEventHandler propertyChangedHandler,
            [CallerMemberName] string propertyName = null) where T : INotifyPropertyChanged
        {
            if(EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            if(field != null)
            {
                field.PropertyChanged -= propertyChangedHandler;
            }

            field = value;

            if(field != null)
            {
                field.PropertyChanged += propertyChangedHandler;
            }

            OnPropertyChanged(propertyName);
            UpdateButtons();
            return true;
        }

        /// <summary>
        /// An empty result means the property is valid; derived cards override this method to
        /// report errors.
        /// </summary>
        protected virtual string Validate(string propertyName)
        {
            return string.Empty;
        }

        private IUnityContainer _container;
        private bool _isModelChanging;
        private IGeometryHelper _geometryHelper;
        private ICurveFactory _curveFactory;
        private ILocalizationProvider _localizationProvider;
        private ICustomLogger _logger;
        private bool _isReadOnly;
        private bool _isSliderVisible;

        /// <summary>
        /// The logger and localization provider are resolved first, and the card subscribes to
        /// language changes before the managers, helpers and message service are resolved.
        /// </summary>
        private void ResolveInjectDependencies()
        {
            Logger = _container.Resolve<ICustomLogger>();

            LocalizationProvider = _container.Resolve<ILocalizationProvider>();

            if (LocalizationProvider != null)
            {
                LocalizationProvider.LanguageChanging += OnLanguageChange;
            }

            _limitedValueModelManager = _container.Resolve<ILimitedValueModelManager>();

            _collectionModelManager = _container.Resolve<ICollectionModelManager>();

            CurveFactory = _container.Resolve<ICurveFactory>();

            GeometryHelper = _container.Resolve<IGeometryHelper>();

            _messageWindowService = _container.Resolve<IMessageWindowService>();
        }

        /// <summary>
        /// Prompts only when values were edited; a pending enable state alone shows no prompt.
        /// SliderState is then cleared and the model reloaded, which discards unsaved edits if the
        /// user chose No.
        /// </summary>
        private void HandleDisabling()
        {
            if (IsModelValueChanged)
            {
                _messageWindowService.ShowDialog(DialogType.Warning,
                    new DialogConfiguration(Environment.NewLine + LocalizationProvider.GetTranslation(Strings.ol99ukmDA(21932)),
                        LocalizationProvider.GetTranslation(Strings.ol99ukmDA(20806)),
                        new Guid(Strings.ol99ukmDA(22006)),
                        MessageBoxButton.YesNo));

                if (_messageWindowService.Result == MessageBoxResult.Yes)
                {
                    SaveModel();
                }
            }

            SliderState = false;
            LoadModel();

            _safetyLedParameters.Clear();
            _safetySettingsViewModel.SelectVisibleParameters();
        }

        /// <summary>
        /// Acts only when the parameter is a view of type TView that is currently visible.
        /// </summary>
        private void CloseAction(object o)
        {
            if (!(o is TView view))
            {
                return;
            }

            if (!view.IsVisible)
            {
                return;
            }

            CloseModel();
        }

        /// <summary>
        /// Close is always allowed; CloseAction does its own checks.
        /// </summary>
        private bool CloseCanAction(object o)
        {
            return true;
        }

        private void OnHideViewRequest()
        {
            HideViewRequest?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Passes null as the language when the event args are null.
        /// </summary>
        private void OnLanguageChange(object sender, LanguageChangedEventArgs args)
        {
            AfterLanguageChange(args?.Language);
        }

        /// <summary>
        /// Refreshes the commands after ResetModel has returned, including when the user cancelled.
        /// </summary>
        private void ResetAction(object o)
        {
            ResetModel();
            UpdateButtons();
        }

        /// <summary>
        /// Reset needs an editable card, a TView parameter and a change reported by IsChanged.
        /// </summary>
        private bool ResetCanAction(object o)
        {
            if (IsReadOnly)
            {
                return false;
            }

            return o is TView && IsChanged;
        }

        private void SaveAction(object o)
        {
            if (!(o is TView view))
            {
                return;
            }

            if (!view.IsVisible)
            {
                return;
            }

            SaveModel();
        }

        /// <summary>
        /// For example, an enabled card with no errors and no edited values can still be saved,
        /// because _isVisibleParametersChanged is true. A card whose Error is non-empty cannot be
        /// saved even when values were edited.
        /// </summary>
        private bool SaveCanAction(object o)
        {
            if (IsReadOnly)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(Error))
            {
                return false;
            }

            return o is TView && (IsModelValueChanged || _isVisibleParametersChanged);
        }

        /// <summary>
        /// Makes bound buttons query SaveCanAction and ResetCanAction again.
        /// </summary>
        private void UpdateButtons()
        {
            ResetCommand?.RaiseCanExecuteChanged();
            SaveCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Ignores senders that are not collection models or that have no selection.
        /// </summary>
        private void UpdateSafetyLed(object sender)
        {
            var collectionModel = sender as CollectionModel;
            if (collectionModel == null || collectionModel.Selected == null)
            {
                return;
            }

            // On first use it copies every non-hidden parameter whose value contains either of two
            // substrings, compared case-insensitively.
            if (_safetyLedParameters.Count == 0)
            {
                foreach (SafetyParameter par in _safetySettingsViewModel.Parameters)
                {
                    if (par.IsHidden)
                    {
                        continue;
                    }

                    if ((par.Value.IndexOf(Strings.ol99ukmDA(22082), StringComparison.InvariantCultureIgnoreCase) >= 0) ||
                        (par.Value.IndexOf(Strings.ol99ukmDA(22092), StringComparison.InvariantCultureIgnoreCase) >= 0))
                    {
                        _safetyLedParameters.Add(new SafetyParameter()
                        {
                            Group = par.Group,
                            Index = par.Index,
                            Value = par.Value
                        });
                    }
                }
            }

            // Replaces the value of the entry that matches the sender's group and index, or
            // appends a new entry. For example, a selection in group 3, index 5 that is not yet
            // listed is added. The whole list is then sent to the settings view model.
            if (_safetyLedParameters.Any(x => x.Group == collectionModel.Group && x.Index == collectionModel.Index))
            {
                _safetyLedParameters.First(x => x.Group == collectionModel.Group && x.Index == collectionModel.Index).Value = collectionModel.Selected.Name;
            }
            else
            {
                _safetyLedParameters.Add(new SafetyParameter()
                {
                    Group = collectionModel.Group,
                    Index = collectionModel.Index,
                    Value = collectionModel.Selected.Name
                });
            }

            _safetySettingsViewModel.UpdateSafetyLed(_safetyLedParameters);
        }

        #region Commands

        public event PropertyChangedEventHandler PropertyChanged;

        private ActiproSoftware.Windows.Input.DelegateCommand<object> _closeCommand;
        private ActiproSoftware.Windows.Input.DelegateCommand<object> _resetCommand;
        private string _title;
        private bool _canEdit;
        private ActiproSoftware.Windows.Input.DelegateCommand<object> _saveCommand;
        private ICollectionModelManager _collectionModelManager;

        #endregion Commands

        #region Validation

        /// <summary>
        /// The IDataErrorInfo indexer passes an empty name to Validate when the property name is
        /// null.
        /// </summary>
        public string this[string propertyName] => Validate(propertyName ?? string.Empty);

        #endregion Validation
    }
}

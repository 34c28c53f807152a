using System;
using System.ComponentModel;

namespace SafetySetting2.Models
{
    /// <summary>
    /// Common part of the models that bind one safety parameter to a card: the load state, its
    /// visibility and read-only flag, and the change notification.
    /// </summary>
    internal abstract class BaseParameterModel : INotifyPropertyChanged, IDisposable
    {
        private bool _filled;
        private bool _isVisible = true;
        private bool _isReadOnly;

        protected BaseParameterModel(bool readOnly = false)
        {
            _isReadOnly = readOnly;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract bool IsChanged { get; }

        // The names the model managers reach the models by (through reflection).
        public bool ValueChanged => IsChanged;

        public void LoadParameter(SafetyParameter inputParameter, string groupName) => Load(inputParameter, groupName);

        public void ResetParameter() => Reset();

        public void SaveParameter(SafetyParameter outputParameter) => Save(outputParameter);

        public string Name { get; private set; }

        public string GroupName { get; private set; }

        // The group and index of the parameter last loaded.
        public int Group { get; private set; }

        public int Index { get; private set; }

        public bool Filled
        {
            get => _filled;
            set { if (_filled != value) { _filled = value; OnPropertyChanged(nameof(Filled)); } }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set { if (_isVisible != value) { _isVisible = value; OnPropertyChanged(nameof(IsVisible)); } }
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set { if (_isReadOnly != value) { _isReadOnly = value; OnPropertyChanged(nameof(IsReadOnly)); } }
        }

        public virtual void Load(SafetyParameter inputParameter, string groupName)
        {
            Name = inputParameter?.Name;
            Group = inputParameter?.Group ?? 0;
            Index = inputParameter?.Index ?? 0;
            GroupName = groupName;
        }

        public abstract void Save(SafetyParameter outputParameter);

        public abstract void Reset();

        public virtual void Dispose()
        {
            PropertyChanged = null;
        }

        internal void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

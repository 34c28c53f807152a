/*
 * Declares a card view model: observable and disposable, with title, tooltip, change and enable
 * flags, slider state, view creation, model loading and a HideViewRequest event.
 */
using SafetySetting2.View;
using System;
using System.ComponentModel;

namespace SafetySetting2.ViewModel
{
    public interface ICardViewModel : INotifyPropertyChanged, IDisposable
    {
        event EventHandler HideViewRequest;

        string ActivationTileToolTipText { get; }
        bool IsChanged { get; }
        bool IsEnabled { get; set; }
        bool IsSliderVisible { get; set; }
        bool SliderState { get; set; }
        string Title { get; }

        BaseCardView CreateView();
        void LoadModel();
    }
}

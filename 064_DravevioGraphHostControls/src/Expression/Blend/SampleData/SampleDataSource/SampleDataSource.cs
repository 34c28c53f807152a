using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Expression.Blend.SampleData.SampleDataSource
{ 
    // To significantly reduce the sample data footprint in your production application, you can set
    // the DISABLE_SAMPLE_DATA conditional compilation constant and disable sample data at runtime.
    #if DISABLE_SAMPLE_DATA
    #else
    public class SampleDataSource : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private Parameters _Parameters = new Parameters();

        public SampleDataSource()
        {
            try
            {
                Uri resourceUri = new Uri("/Dravevio.DriveUser.GraphHost.ControlLibrary;component/SampleData/SampleDataSource/SampleDataSource.xaml", UriKind.Relative);
                if (Application.GetResourceStream(resourceUri) != null)
                {
                    Application.LoadComponent(this, resourceUri);
                }
            }
            catch (Exception)
            {
                // Ignore error if xaml cannot be initialized
            }
        }

        public Parameters Parameters
        {
            get { return this._Parameters; }
        }
    }

    public class Parameters : ObservableCollection<ParametersItem>
    { 
    }
    #endif
}

/*
 * Bindable test context that loads a drive parameter source whenever its folder path is set.
 * Setting DriveSourcePath raises its change notification first and then loads synchronously
 * through TestDataLoader. SourceState reports progress: "OK" at construction, "Databinding
 * complete." after a load succeeds, or the message of whatever exception the load threw.
 * DriveParameterSource and TranslationRepository are plain auto properties and raise no change
 * notification.
 */
using Core.Lib.Interface;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace Dravevio.GraphHost.Controls
{
    public class TestDriveContext : INotifyPropertyChanged
    {
        private string _driveSourcePath;
        private string _sourceState;

        public event PropertyChangedEventHandler PropertyChanged;

        public TestDriveContext()
        {
            SourceState = "OK";
            RaisePropertyChanged("SourceState");
        }

        #region ====================== properties ======================

        public IDriveParameterSource DriveParameterSource { get; set; }

        public string DriveSourcePath
        {
            get { return _driveSourcePath; }
            // Each assignment reloads, even when the same path is set again.
            set
            {
                _driveSourcePath = value;
                RaisePropertyChanged("DriveSourcePath");
                LoadParameterSource();
            }
        }

        public string SourceState
        {
            get { return _sourceState; }
            set
            {
                this._sourceState = value;
                RaisePropertyChanged("SourceState");
            }
        }

        public IDriveTranslationRepository TranslationRepository { get; set; }


        #endregion

        #region ========================  logic   ======================

        private void LoadParameterSource()
        {
            try
            {
                var loader = new TestDataLoader();

                // A null path makes DirectoryInfo throw, and that error's message ends up in
                // SourceState like any other failure.
                var rootFolder = new DirectoryInfo(this.DriveSourcePath);
                // A missing folder becomes the message "Path not found". DriveParameterSource then
                // keeps whatever it held before.
                if (!rootFolder.Exists)
                    throw new FileNotFoundException("Path not found");


                // The new source raises no PropertyChanged; only the SourceState change that
                // follows is announced.
                this.DriveParameterSource = loader.LoadTestDrive(this.DriveSourcePath);
                this.SourceState = "Databinding complete.";
            }
            catch (Exception ex)
            {
                this.SourceState = ex.Message;
            }
        }

        private void RaisePropertyChanged(string propname)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
            }

        }

        #endregion
    }
}

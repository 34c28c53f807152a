using System;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.WizardEngine;
using Tests.Shared;
using Xunit;

namespace DriveStartupUi.Tests
{
    /// <summary>
    /// Values read from the drive turned into plot points, and the plot dialog loading its data.
    /// </summary>
    public class PlotDataTests
    {
        [Fact]
        public void ValueThatIsNoNumberIsPlottedAsZero()
        {
            var value = new FormattedValue(new DisplayUnit(typeof(int), default(DisplayFormatEnum)), "n/a", "n/a");

            Assert.Equal(0d, new CommonValueToPlotDecoder().Decode(value));
        }

        [Fact]
        public void PlotDialogIsUnmaskedWhenItsDataFailToLoad()
        {
            var masked = false;
            var view = Fake<IPlotDialogView>.Of((name, args) =>
            {
                if (name == "Mask") masked = true;
                if (name == "UnMask") masked = false;
                // As the data logger dialog does when its boards cannot be read: only the error is reported.
                if (name == "LoadDataAsync") ((Action<Exception>)args[0])(new InvalidOperationException("No boards"));
                return null;
            });

            new PlotDialogPresenter(view, Fake<IUIService>.Of((name, args) => null)).Load();

            Assert.False(masked);
        }
    }
}

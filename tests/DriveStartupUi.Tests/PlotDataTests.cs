/*
 * Tests of plotting helpers: decoding a formatted value to a double, picking the curve point
 * nearest to a cursor, unmasking the plot dialog when loading fails, and reading old plot files.
 * The legacy reader takes a BinaryFormatter stream holding metadata followed by a data-item list,
 * and its binder refuses any other type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Controls.Ploting.Serialization;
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
            // An int display unit whose raw and shown text are both "n/a", which cannot be parsed.
            var value = new FormattedValue(new DisplayUnit(typeof(int), default(DisplayFormatEnum)), "n/a", "n/a");

            Assert.Equal(0d, new CommonValueToPlotDecoder().Decode(value));
        }

        // The plot cursor takes the point whose x is nearest to it.
        [Theory]
        [InlineData(1.2, 0)]
        [InlineData(1.8, 1)]
        [InlineData(3.0, 1)]
        public void CursorFindsTheClosestPoint(double x, int index)
        {
            // Points at x = 1 and x = 2: 1.2 is 0.2 from index 0, 1.8 is 0.2 from index 1, and 3.0
            // lies past the last point and also gives index 1.
            var curve = new Curve();
            curve.Add(1, 10);
            curve.Add(2, 20);

            Assert.Equal(index, curve.FindClosest(x));
        }

        [Fact]
        public void PlotDialogIsUnmaskedWhenItsDataFailToLoad()
        {
            var masked = false;
            // The view tracks mask state, and LoadDataAsync at once calls its first argument, an
            // error callback, with a failure.
            var view = Fake<IPlotDialogView>.Of((name, args) =>
            {
                if (name == "Mask") masked = true;
                if (name == "UnMask") masked = false;
                // As the data logger dialog does when its boards cannot be read: only the error is reported.
                if (name == "LoadDataAsync") ((Action<Exception>)args[0])(new InvalidOperationException("No boards"));
                return null;
            });

            // Whether or not Load masks the view first, the last mask call must be UnMask.
            new PlotDialogPresenter(view, Fake<IUIService>.Of((name, args) => null)).Load();

            Assert.False(masked);
        }

        [Fact]
        public void PlotFileOfTheOlderBinaryFormStillLoads()
        {
            // Version 1.0 metadata; the custom properties are set through an obsolete member,
            // which is why warning 618 is silenced around it.
            var metadata = new PlotMetadata { FormatVersion = new Version(1, 0), Comments = "Start-up run" };
#pragma warning disable 618
            metadata.CustomProperties = new Dictionary<string, object> { { "Drive", "Demo drive 1" } };
#pragma warning restore 618
            var stream = new MemoryStream();
            // Metadata first and then the data list, written back to back, in the order the reader
            // takes them.
            new BinaryFormatter().Serialize(stream, metadata);
            new BinaryFormatter().Serialize(stream, new List<DataItem>());
            stream.Position = 0;

            var result = new LegacyPlotSerialization(new LegacyPlotSerializationBinder()).DeserializePlot(stream);

            Assert.Equal("Demo drive 1", result.MetaData.CustomPropertiesAsString["Drive"]);
        }

        [Fact]
        public void PlotFileHoldingAnotherTypeIsRefused()
        {
            var stream = new MemoryStream();
            // A StringBuilder can be serialized but is not a plot type, so the binder refuses it
            // and the reader throws SerializationException.
            new BinaryFormatter().Serialize(stream, new StringBuilder("Start-up run"));
            stream.Position = 0;

            Assert.Throws<SerializationException>(() => new LegacyPlotSerialization(new LegacyPlotSerializationBinder()).DeserializePlot(stream));
        }
    }
}

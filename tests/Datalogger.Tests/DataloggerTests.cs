using System.Collections.Generic;
using Core.Lib.BaseClass;
using Datalogger.ViewModel;
using Xunit;

namespace Datalogger.Tests
{
    // The logger configuration cache below the UI. The view model that fills it from the drive holds the WPF
    // view as a field, so Mono cannot load it: the cache is driven here as the view model and view use it.
    public class DataloggerConfContainerTests
    {
        // As the view model reads the drive: each logger's properties and configuration, each trigger's
        // properties and settings, under the logger's or trigger's number.
        static DataloggerConfContainer ReadFromDrive()
        {
            var container = new DataloggerConfContainer(2);
            for (uint id = 0; id < 2; id++)
            {
                var config = new DataloggerConfiguration { LoggerID = id, TimeLevel = 1 };
                config.SignalTable.Add(new DataLoggerSignal { Id = 0x0312 + id });
                container.addConfiguration(id, new DataloggerProperties { LoggerType = DataloggerType.DataLogger, NumberOfSignals = 8, TimeLevels = new List<uint> { 1, 10 } }, config);
            }
            container.addTriggerProperties(0, new TriggerProperties());
            container.addTriggerSettings(0, new TriggerSettings { LoggerID = 1, Level = 42 });
            return container;
        }

        // As the view shows the selected logger and the trigger list, and writes an edited configuration back.
        [Fact]
        public void HoldsTheLoggersAndTriggersReadFromTheDrive()
        {
            var container = ReadFromDrive();
            var props = new DataloggerProperties();
            var config = new DataloggerConfiguration();
            var settings = new TriggerSettings();

            Assert.Equal((2, 1), (container.numLoggerConfigurations(), container.numtriggerConfigurations()));
            Assert.True(container.getConfiguration(1, ref props, ref config));
            Assert.Equal((1u, 0x0313u, 10u), (config.LoggerID, config.SignalTable[0].Id, props.TimeLevels[(int)config.TimeLevel]));
            Assert.True(container.getTriggerSettings(0, ref settings));
            Assert.Equal((1u, 42.0), (settings.LoggerID, settings.Level));

            var edited = new DataloggerConfiguration { LoggerID = 1, PostTriggerCount = 100 };
            Assert.True(container.setConf(1, ref edited));
            DataloggerConfiguration written = null;
            Assert.True(container.getConf(1, ref written));
            Assert.Same(edited, written);
        }

        [Fact]
        public void ALoggerIsAddedOnceAndAMissingOneLeavesTheCallersValue()
        {
            var container = ReadFromDrive();
            Assert.False(container.addConfiguration(1, new DataloggerProperties(), new DataloggerConfiguration()));
            Assert.Equal(2, container.numLoggerConfigurations());

            var props = new DataloggerProperties { NumberOfSignals = 3 };
            DataloggerConfiguration config = null;
            Assert.False(container.getConfiguration(5, ref props, ref config));
            Assert.Equal(3, props.NumberOfSignals);
            Assert.Null(config);
        }

        // Logger and trigger numbers are separate: clearing the trigger settings keeps the loggers and the
        // trigger properties, and the view then lists no trigger.
        [Fact]
        public void TriggersAreKeptApartFromLoggersAndClearedOnReread()
        {
            var container = ReadFromDrive();
            var settings = new TriggerSettings();
            var tprops = new TriggerProperties();
            Assert.False(container.getTriggerSettings(1, ref settings));

            container.clearTriggerSettings();
            Assert.Equal((0, 2), (container.numtriggerConfigurations(), container.numLoggerConfigurations()));
            Assert.True(container.getTriggerProperties(0, ref tprops));
        }
    }
}

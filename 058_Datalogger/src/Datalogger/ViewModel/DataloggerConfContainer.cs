using Core.Lib;
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;

namespace Datalogger.ViewModel
{
    /// <summary>
    /// Keeps logger and trigger data in four separate dictionaries keyed by id. Logger ids and
    /// trigger ids are separate key spaces, so the same number can name both a logger and a
    /// trigger.
    /// </summary>
    public class DataloggerConfContainer
    {
        /// <summary>
        /// Holds the same logger ids as properties when entries are added through addConfiguration.
        /// setConf and setProps can make the two sets differ.
        /// </summary>
        Dictionary<UInt32, DataloggerConfiguration> cmds; // dataloger ID, configuration record
        Dictionary<UInt32, DataloggerProperties> properties;  // dataloger ID, Logger properties
        Dictionary<UInt32, TriggerProperties> tprops; // trigger ID, trigger properties
        Dictionary<UInt32, TriggerSettings> tsettings;        // trigger ID, trigger configuration settings

        /// <summary>
        /// The loggers count is not used, so every dictionary starts empty whatever value is
        /// passed.
        /// </summary>
        public DataloggerConfContainer(UInt32 loggers)
        {
            // create the dictionary containing pair of key=logger ID and 
            // value instance of a DataloggerConfiguration record
            // That is, for each logger ID in the system allocate memory 
            // for holding a dataloggerconfigurationrecord
            cmds = new Dictionary<UInt32, DataloggerConfiguration>();
            // NOTE: allocate memory for any other dictionaries defined 
            // in this class

            properties = new Dictionary<uint, DataloggerProperties>();
            tprops = new Dictionary<uint, TriggerProperties>();
            tsettings = new Dictionary<uint, TriggerSettings>();
        }

        /// <summary>
        /// Add a record relating a logger id with its properties and configuration
        /// </summary>
        /// <param name="loggerId">The identifier of the datalogger we want to add to the container</param>
        /// <param name="prop">The logger properties</param>
        /// <param name="conf">The logger configuration</param>
        /// <returns>true is operation was successful</returns>
        public bool addConfiguration(UInt32 loggerId, DataloggerProperties prop, DataloggerConfiguration conf)
        {
            // Adding an id that is already present throws, and the catch turns that into false.
            try
            {
                // Properties are added first. If the id is new here but already in cmds, the
                // properties entry stays in place while false is returned.
                properties.Add(loggerId, prop);
                cmds.Add(loggerId,conf);
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Adds the trigger properties
        /// </summary>
        /// <param name="trigger">The unique identifier of the trigger to which the (new) properties to 
        /// be added are associated</param>
        /// <param name="props">The (new) trigger properties</param>
        /// <returns>Is successful returns true</returns>
        public bool addTriggerProperties(UInt32 trigger, TriggerProperties props)
        {
            // Each trigger id can be added only once. Use setTriggerProperties to replace an
            // existing entry.
            try { tprops.Add(trigger, props); }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Adds the trigger settings
        /// </summary>
        /// <param name="trigger">The unique identifier of the trigger to which the (new) settings to 
        /// be added are associated</param>
        /// <param name="settings">The (new) trigger settings</param>
        /// <returns>Is successful returns true</returns>
        public bool addTriggerSettings(UInt32 trigger,  TriggerSettings settings)
        {
            // Each trigger id can be added only once. Use setTriggerSettings to replace an
            // existing entry.
            try { tsettings.Add(trigger, settings); }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Clears the trigger properties dictionary
        /// </summary>
        public void clearTriggerProperties()
        {
            // Clears only the trigger properties. Trigger settings and all logger data are kept.
            tprops.Clear();
        }

        /// <summary>
        /// Clears the trigger settings dictionary
        /// </summary>
        public void clearTriggerSettings()
        {
            // Clears only the trigger settings, so numtriggerConfigurations returns 0 afterwards
            // even if trigger properties remain.
            tsettings.Clear();
        }

        /// <summary>
        /// Gets the DataloggerConfiguration associated with the given key
        /// </summary>
        /// <param name="loggerId">The logger identifier.</param>
        /// <param name="conf">The DataloggerConfiguration associated with the given logger identifier.</param>
        /// <returns>If operation was successful, true,otherwise false.</returns>
        public bool getConf(UInt32 loggerId, ref DataloggerConfiguration conf)
        {
            // A missing id makes the indexer throw, and false is returned with conf left as the
            // caller passed it.
            try{conf = cmds[loggerId];}
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Retrieves the logger properties and configuration associated with the key
        /// </summary>
        /// <param name="loggerId">The logger identifier</param>
        /// <param name="prop">The logger properties</param>
        /// <param name="conf">The logger configuration</param>
        /// <returns>true if retrieval was successful</returns>
        public bool getConfiguration(UInt32 loggerId, ref DataloggerProperties prop, ref DataloggerConfiguration conf)
        {
            // Both lookups must succeed for true to be returned.
            try
            { 
                prop = properties[loggerId];
                // If the id is in properties but not in cmds, prop has already been overwritten
                // when false is returned.
                conf = cmds[loggerId]; 
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Gets the DataloggerProperties associated with the given key
        /// </summary>
        /// <param name="loggerId">The logger identifier.</param>
        /// <param name="props">The DataloggerProperties associated with the given logger identifier.</param>
        /// <returns>If operation was successful, true,otherwise false.</returns>
        public bool getProps(UInt32 loggerId, ref DataloggerProperties props)
        {
            // If the id is missing, props keeps its incoming value and false is returned.
            try { props = properties[loggerId]; }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Retrieves the properties of the Trigger with the given identifier
        /// </summary>
        /// <param name="trigger">The unique identifier of the trigger for which we want to retrieve 
        /// its properties</param>
        /// <param name="props">The (ref) Trigger properties.</param>
        /// <returns>If succesful, true</returns>
        public bool getTriggerProperties( UInt32 trigger, ref TriggerProperties props)
        {
            // If the id is missing, props keeps its incoming value and false is returned.
            try { props = tprops[trigger]; }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Retrieves the settings of the Trigger with the given identifier
        /// </summary>
        /// <param name="trigger">The unique identifier of the trigger for which we want to retrieve 
        /// its setttings</param>
        /// <param name="settings">The (ref) Trigger settings.</param>
        /// <returns>If succesful, true</returns>
        public bool getTriggerSettings(UInt32 trigger, ref TriggerSettings settings)
        {
            // If the id is missing, settings keeps its incoming value and false is returned.
            try { settings = tsettings[trigger]; }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Get number of DataloggerConfigurations managed by this class
        /// </summary>
        /// <returns>The number of logger configurations</returns>
        public int numLoggerConfigurations() { return cmds.Count; }

        /// <summary>
        /// Gets the number trigger configurations in the dictionary
        /// </summary>
        /// <returns>The number of trigger configurations</returns>
        public int numtriggerConfigurations() { return tsettings.Count; }

        /// <summary>
        /// Sets the DataloggerConfiguration associated with the given key
        /// </summary>
        /// <param name="loggerId">The logger identifier.</param>
        /// <param name="conf">The DataloggerConfiguration associated with the given logger identifier.</param>
        /// <returns>If operation was successful, true,otherwise false.</returns>
        public bool setConf(UInt32 loggerId, ref DataloggerConfiguration conf)
        {
            // The indexer adds a new id or replaces an existing one. With a UInt32 key it does not
            // throw here, so true is returned.
            try { cmds[loggerId] = conf; }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Sets the DataloggerProperties associated with the given key
        /// </summary>
        /// <param name="loggerId">The logger identifier.</param>
        /// <param name="props">The DataloggerProperties associated with the given logger identifier.</param>
        /// <returns>If operation was successful, true,otherwise false.</returns>
        public bool setProps(UInt32 loggerId, ref DataloggerProperties props)
        {
            // Adds or replaces the properties without touching cmds, so a logger may end up with
            // properties but no configuration.
            try { properties[loggerId] = props; }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Sets the properties of the Trigger identified by the specified identifier
        /// </summary>
        /// <param name="trigger">The unique identifier of the trigger whose properies we want to alter</param>
        /// <param name="props">The updated trigger properties</param>
        /// <returns>If succesful, true</returns>
        public bool setTriggerProperties(UInt32 trigger, ref TriggerProperties props)
        {
            // Adds or replaces an entry, independent of whether settings exist for the same
            // trigger.
            try { tprops[trigger] = props; }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Sets the settings of the Trigger identified by the specified identifier
        /// </summary>
        /// <param name="trigger">The unique identifier of the trigger whose properies we want to alter</param>
        /// <param name="settings">The updated trigger settings</param>
        /// <returns>If succesful, true</returns>
        public bool setTriggerSettings(UInt32 trigger, ref TriggerSettings settings)
        {
            // Adds or replaces an entry, so an id set here counts in numtriggerConfigurations.
            try { tsettings[trigger] = settings; }
            catch { return false; }
            return true;
        }
    }
}

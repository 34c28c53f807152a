using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using UffTool.UffSections;
using DriveTextTool;
using DriveTextTool.Data;
using FSO.Protections;
using System.Runtime.ExceptionServices;
using ParameterMacroGenerator;
using System.Runtime.CompilerServices;

namespace Xml2UffTool
{
    using AttributeDict = Dictionary<AttributeHandle, Dictionary<ValueHandle, int>>;

    public partial class Xml2UffTool
    {
        /// <summary>
        /// This member function calculates the maximum, minimum and default values of all the parameters in the inverter_types XML.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Xml2UffStatus ProcessAttributeHandles()
        {
            // The attribute values are only refined when the optimization is enabled
            if (!OptimizationEnabled)
            {
                return Xml2UffStatus.Success;
            }

            // N59bL6T8JK is logged before and after the header lines as a divider in the verbose
            // output.
            LogMsg(N59bL6T8JK, LogLevel.Verbose);
            LogMsg("ProcessAttributeHandles: OptimizationEnabled, refining values", LogLevel.Verbose);
            LogMsg("ProcessAttributeHandles: amount of inverter types: " + N6wb9xbw2u.inverter_type.Length, LogLevel.Verbose);
            LogMsg(N59bL6T8JK, LogLevel.Verbose);

            for (int i = 0; i < N6wb9xbw2u.inverter_type.Length; ++i)
            {
                var it = N6wb9xbw2u.inverter_type[i];

                LogMsg(N59bL6T8JK, LogLevel.Verbose);
                LogMsg("Processing inverter type: " + it.inverter_type_name + " amount of groups: " + it.group.Length, LogLevel.Verbose);

                for (int j = 0; j < it.group.Length; j++)
                {
                    var grp = it.group[j];

                    // A missing group or parameter index stops the whole pass at once, and values
                    // counted before that point stay in the attribute dictionaries.
                    if (grp.index == null)
                    {
                        LogMsg("ERROR: Group: " + grp.name + " did not have an index defined!", LogLevel.Error);
                        return Xml2UffStatus.GroupIndexMissing;
                    }

                    LogMsg("Processing group: " + grp.name, LogLevel.Verbose);
                    LogMsg("Index: " + grp.index, LogLevel.Verbose);
                    LogMsg("Amount of parameters: " + grp.parameter.Length, LogLevel.Verbose);

                    for (int k = 0; k < grp.parameter.Length; k++)
                    {
                        var par = grp.parameter[k];

                        if (par.index == null)
                        {
                            LogMsg("ERROR: Parameter: " + par.parameter_description + " did not have an index defined!", LogLevel.Error);
                            return Xml2UffStatus.ParameterIndexMissing;
                        }

                        LogMsg("Found parameter: " + par.parameter_description, LogLevel.Verbose);
                        LogMsg("Index: " + grp.index + " " + par.index, LogLevel.Verbose);

                        if (par.Item != null && par.Item is param_def_boolean)
                        {
                            LogMsg("Parameter type: boolean", LogLevel.Verbose);
                        }

                        if (par.Item != null && par.Item is param_def_integer)
                        {
                            LogMsg("Parameter type: integer", LogLevel.Verbose);
                        }

                        // The casts here run only for parameters whose Item is an integer
                        // definition; boolean or missing definitions are skipped, and only an
                        // integer definition reaches the null checks on defaultval, minval and maxval.
                        if (par.Item is param_def_integer && ((param_def_integer)par.Item).defaultval != null)
                        {
                            storeAttributes(DefaultAttributeValues, grp, par, AttributeType.DefaultValue);
                        }

                        if (par.Item is param_def_integer && ((param_def_integer)par.Item).minval != null)
                        {
                            storeAttributes(MinAttributeValues, grp, par, AttributeType.MinValue);
                        }

                        if (par.Item is param_def_integer && ((param_def_integer)par.Item).maxval != null)
                        {
                            storeAttributes(MaxAttributeValues, grp, par, AttributeType.MaxValue);
                        }
                    }
                }
            }

            // Here, we  take the most frequent values that appeared in the XML file
            getMostCommonAttributes(DefaultAttributeValues);
            // Each dictionary is reduced separately, so a parameter's chosen default, minimum and
            // maximum can come from different inverter types.
            getMostCommonAttributes(MinAttributeValues);
            getMostCommonAttributes(MaxAttributeValues);

            return Xml2UffStatus.Success;  
        }

        /// <summary>
        /// This function simultaneously traverses through the attributes within the dictionary and stores information about their individual
        /// attribute-value pairs occurrences. The most reccurring attribute-value-count combo is treated as the most efficent pair w.r.t both
        /// memory and runtime, thereby tends to be used within the final UFF.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getMostCommonAttributes(AttributeDict dict)
        {
            foreach (var k in dict.Keys)
            {
                // Loop through the attribute value pairs of the attribute
                ValueHandle max_key = null;
                // Starting at -1 means any stored count, even 0, beats it, so max_key is set
                // whenever the inner dictionary has at least one entry.
                int max_occurrences_count = -1;
                // Only a strictly greater count replaces the current best, so on a tie the first
                // value enumerated keeps the slot. Example: counts {A:3, B:3, C:1} keep A when A
                // is enumerated first.
                foreach (var av_pairs in dict[k].Keys)
                {
                    if (dict[k][av_pairs] > max_occurrences_count)
                    {
                        // Update max occurences count and key
                        max_key = av_pairs;
                        max_occurrences_count = dict[k][av_pairs];
                    }
                }

                // An empty value dictionary leaves max_key null and is left untouched.
                if (max_key != null)
                {
                    // Clear out the value dictionary, only store highest occurrence one.
                    dict[k].Clear();
                    dict[k].Add(max_key, max_occurrences_count);
                }
            }
        }

        /// <summary>
        /// This member function stores the attribute of the given type of a parameter within a given inverter group, and keeps track of
        /// the amount of occurrences of each attribute value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void storeAttributes(AttributeDict target_dict,
                                        inverter_typesInverter_typeGroup grp,
                                        inverter_typesInverter_typeGroupParameter par,
                                        AttributeType attribute_type)
        {
            // The key combines group index, parameter index and attribute type, so the same
            // parameter in different inverter types is counted under one key.
            var k = new AttributeHandle(grp.index, par.index, attribute_type);

            // Get attribute
            var v = new Dictionary<ValueHandle, int>();
            var attrib = getAttribute(par, attribute_type);
            // Value identity is the tuple of type, value, unit and display format; two entries
            // with the same number but a different unit are counted separately.
            var vh = new ValueHandle(attrib.type, attrib.value, attrib.unit, attrib.display_format);

            if (!target_dict.ContainsKey(k))
            {
                // Add to key
                v.Add(new ValueHandle(attrib.type, attrib.value, attrib.unit, attrib.display_format), 1);
                target_dict.Add(k, v);
            }
            else if (!target_dict[k].ContainsKey(vh))
            {
                // Add value
                target_dict[k].Add(vh, 1);
            }
            else
            {
                // Repeat occurrences only increment the count; the stored count is what
                // getMostCommonAttributes compares.
                target_dict[k][vh] += 1;
            }

            LogMsg("Added value to attribute type: " + grp.index + " " + par.index + " type: " + attribute_type + " value: " + attrib.type + " " + (attrib.value), LogLevel.Verbose);
        }

        /// <summary>
        /// Returns the attribute
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private value_attribute_type getAttribute(inverter_typesInverter_typeGroupParameter par, AttributeType attribute_type)
        {
            switch (attribute_type)
            {
                case AttributeType.DefaultValue: // Default value
                    return ((param_def_integer)par.Item).defaultval;
                case AttributeType.MinValue: // Min value
                    return ((param_def_integer)par.Item).minval;
                case AttributeType.MaxValue: // Max value
                    return ((param_def_integer)par.Item).maxval;
                default:
                    throw new Exception("Invalid value: " + attribute_type.ToString());
            }
        }

        /// <summary>
        /// This member function deserializes the input inverter_types XML into the inverter types object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Xml2UffStatus ParseInverterTypes()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(inverter_types));
                // The FileStream is never disposed, so the input file stays open until it is
                // finalized. ParseRatings reads the same path ef2b1D3D38.
                N6wb9xbw2u = serializer.Deserialize(new FileStream(ef2b1D3D38, FileMode.Open, FileAccess.Read)) as inverter_types;
            }
            catch (FileNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch 
            {
                return Xml2UffStatus.XmlDeserializationFailed;
            }
            return Xml2UffStatus.Success;
        }
        /// <summary>
        /// This member function deserializes the input XML into the ratings object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Xml2UffStatus ParseRatings()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Ratings.ratings_root));
                Kw6bXBB0NJ = serializer.Deserialize(new FileStream(ef2b1D3D38, FileMode.Open, FileAccess.Read)) as Ratings.ratings_root;
            }
            catch (FileNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch
            {
                return Xml2UffStatus.XmlDeserializationFailed;
            }
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// This member function prints out the input log statement received depending the the log level entered by the user.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void LogMsg(string message, LogLevel level)
        {
            // Only messages within the current log level are printed and written into the log file.
            if (CurrentLogLevel >= level)
            {
                // Any failure in console or file output is swallowed, so logging never stops
                // processing.
                try
                {
                    Console.WriteLine(message);

                    // The log stream is reopened in append mode whenever it is missing or no
                    // longer writable. Closing the StreamWriter below also closes that stream, so
                    // in practice the file is reopened on each logged message.
                    if (ruWbzwvula == null || !ruWbzwvula.CanWrite)
                    {
                        // XML2UFF_LOG_FILE overrides the log path; without it the file is created
                        // in the current working directory.
                        string log_file_path = Environment.GetEnvironmentVariable("XML2UFF_LOG_FILE");

                        if (log_file_path == null)
                        {
                            log_file_path = "XmlToUffToolLogging.txt";
                        }
                        ruWbzwvula = File.Open(log_file_path, FileMode.Append, FileAccess.Write);
                    }

                    StreamWriter sw = new StreamWriter(ruWbzwvula);
                    sw.WriteLine(message);
                    sw.Close();
                }
                catch
                {
                    // Do not log into file if this not work out.
                }
            }
        }
        
        /// <summary>
        /// This member function creates the break execution from the UffBreakSection class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddBreakExecution()
        {
            // A break section is appended at the end of TSVb8d1KK4, so its position depends on
            // when this is called relative to the other sections.
            TSVb8d1KK4.Add(new UffBreakSection());
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// This member function deserializes the FSO Protections XML into the UffTool object after processing all the 
        /// necessary macros and protections
        /// </summary>
        /// <param name="fso_protfile">File object containing the FSO Protections</param>
        /// <returns>Returns FSOProtectionDeserializefailed if the deserialization fails, otherwise Success</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Xml2UffStatus CompileFSOProtections(string fso_protfile)
        {
            // A missing protections file throws instead of returning a status code, unlike the
            // deserialization failure below.
            if (File.Exists(fso_protfile))
            {
                XmlSerializer reader = new XmlSerializer(typeof(fso_protections));
                fso_protections parameters;

                try
                {
                    //deserialize the xml file into an object (parameters) of class fso_protections
                    parameters = (fso_protections)reader.Deserialize(new FileStream(fso_protfile, FileMode.Open, FileAccess.Read));
                }
                catch (Exception)
                {
                    return Xml2UffStatus.FSOProtectionDeserializefailed;
                }

                try
                {
                    // The result of IndexOf is never kept, and the empty catch swallows the
                    // exception First throws when no UffMapSection exists, so this statement has
                    // no effect on the output.
                    TSVb8d1KK4.IndexOf(TSVb8d1KK4.Where(x => x is UffMapSection).First());
                }
                catch { }

                foreach (fso_protectionsProtection_set prot_set in parameters.protection_set)
                {
                    // One conditional section is added per protection set, and every parameter
                    // call below for that set adds to this same section.
                    UffIfSection ifsec = new UffIfSection(getTargetOp(prot_set), getTargetSetting(prot_set), CompFunc.EQ, getTargetCurrent(prot_set));

                    // Add uff section
                    TSVb8d1KK4.Add(ifsec);

                    // Each distinct size_bit value is parsed as a byte and visited in ascending
                    // order, so sections for smaller sizes are always added before larger ones. A
                    // size_bit that is not a number from 0 to 255 makes Byte.Parse throw here.
                    foreach (byte grp in prot_set.parameter.Select(x => Byte.Parse(x.size_bit)).Distinct().OrderBy(x => x))
                    {
                        IEnumerable<fso_protectionsProtection_setParameter> comparingSet;
                        // The index prefix is compared after ToUpper, so "cm" and "CM" select the
                        // same parameters. Each prefix is paired with its own FlagAttribute value,
                        // and the eight calls run in a fixed order for every size group.
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("CM") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)65);
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("CP") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)64);
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("WM") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)69);
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("WP") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)68);
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("XM") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)67);
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("XP") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)66);
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("BM") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)71);
                        comparingSet = prot_set.parameter.Where(x => x.index.ToUpper().StartsWith("BP") && Byte.Parse(x.size_bit) == grp);
                        YOrbEFx4YY(ifsec, grp, comparingSet, (FlagAttribute)70);
                    }
                }
                return Xml2UffStatus.Success;
            }
            else
                throw new Xml2CppException("FSO Protections file could not be found. Make sure the file exists and the path is valid");
        }
    }
}

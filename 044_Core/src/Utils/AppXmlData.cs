/*
 * Reads a device application's variable-description XML into an ApplicationData object, which
 * clearVariables and getAppVars then expose. populate takes four header values from the first
 * FileHeader and VariableName elements. It then walks every AppVariable element in document order
 * and turns each one that has an access attribute into an AppParameterDTO tagged with the caller's
 * channel and node. AppVariable elements without access act as group headers, and their name is
 * stamped as POU on the entries that follow. The constructor builds conversionTable, and only
 * variables whose typeShortName matches one of its keys are added.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Core.Utils
{
    internal class AppXmlData
    {
        private ApplicationData data;

        /// <summary>
        /// Maps IEC type short names to the .NET type stored on each parameter; lookups are exact,
        /// case-sensitive matches, so a variable with an unlisted type name is dropped.
        /// </summary>
        private readonly Dictionary<string, Type> conversionTable;

        public void clearVariables()
        {
            data.clearVariables();
        }

        public List<AppParameterDTO> getAppVars()
        {
            return data.getAppVars();
        }

        /// <summary>
        /// Returns false when the file has no FileHeader or no VariableName element, leaving the
        /// placeholder header values (ConfigVersion is already set in the second case). A load
        /// failure, or a missing name, value or application attribute, throws out of this method.
        /// populate does not call clearVariables itself, so call it first for a fresh read.
        /// </summary>
        public bool populate(int channel, int node, string file)
        {
            XmlDocument xmlDoc;
            XmlNodeList NameData, VariableData;

            data.ConfigVersion = "subscribed not found";
            data.ProjectName = "subscribed not found";
            data.DeviceName = "subscribed not found";
            data.ApplicationName = "subscribed not found";

            xmlDoc = new XmlDocument();

            xmlDoc.Load(file);


            NameData = (XmlNodeList)xmlDoc.GetElementsByTagName("FileHeader");

            if (NameData == null || NameData.Count == 0)
            {
                return false;
            }

            data.ConfigVersion = ((XmlNodeList)NameData)[0].InnerText;

            VariableData = (XmlNodeList)xmlDoc.GetElementsByTagName("VariableName");

            if (VariableData == null || VariableData.Count == 0)
            {
                return false;
            }

            data.ProjectName = (string)((XmlNodeList)VariableData)[0].Attributes.GetNamedItem("name").Value;

            data.DeviceName = (string)((XmlNodeList)VariableData)[0].Attributes.GetNamedItem("value").Value;

            data.ApplicationName = (string)((XmlNodeList)VariableData)[0].Attributes.GetNamedItem("application").Value;

            object Variables = xmlDoc.GetElementsByTagName("AppVariable");


            // Holds the name of the most recent AppVariable without an access attribute; it stays
            // empty until the first such element, so entries before it get no POU.
            string access = String.Empty;


            // Enumerated by hand, with a finally block that disposes the enumerator when it is
            // IDisposable, the same cleanup foreach performs.
            System.Collections.IEnumerator k = ((XmlNodeList)Variables).GetEnumerator();

            try
            {
                while (k.MoveNext())
                {
                    XmlNode node1 = (XmlNode)k.Current;

                    if (node1.Attributes.GetNamedItem("access") != null)
                    {
                        AppParameterDTO appParameterDTO = new AppParameterDTO
                        {
                            Channel = channel,
                            Node = node,
                            Access = (string)node1.Attributes.GetNamedItem("access").Value,
                            Name = (string)node1.Attributes.GetNamedItem("name").Value
                        };

                        if (!string.IsNullOrWhiteSpace(access))
                        {
                            appParameterDTO.POU = access;
                        }

                        try
                        {
                            // A missing attribute (null node) or a non-numeric or out-of-range
                            // value lands in the catch and gives 0; for example, "-1" overflows
                            // UInt32 and becomes 0.
                            appParameterDTO.Area = System.Convert.ToUInt32(node1.Attributes.GetNamedItem("iecAddressArea").Value);
                        }
                        catch
                        {
                            appParameterDTO.Area = 0;
                        }

                        try
                        {
                            appParameterDTO.Offset = System.Convert.ToUInt32(node1.Attributes.GetNamedItem("iecAddressOffset").Value);
                        }
                        catch
                        {
                            appParameterDTO.Offset = 0;
                        }

                        // A missing typeShortName attribute throws here, outside the inner try
                        // blocks, and ends populate.
                        if (conversionTable.TryGetValue((string)node1.Attributes.GetNamedItem("typeShortName").Value, out Type type))
                        {
                            appParameterDTO.Type = type;

                            // IECType keeps typeShortName with its first two characters removed,
                            // and Value starts at 0 whatever Type is.
                            appParameterDTO.IECType = (node1.Attributes.GetNamedItem("typeShortName").Value).Remove(0, 2);
                            appParameterDTO.Value = 0;

                            data.addAppVariable(appParameterDTO);
                        }
                    }
                    else
                    {
                        // Elements without access only update the current group name and produce
                        // no entry.
                        access = (string)node1.Attributes.GetNamedItem("name").Value;
                    }
                }
            }
            finally
            {
                IDisposable disposable = k as IDisposable;
                if (disposable != null) disposable.Dispose();
            }

            return true;
        }


        public AppXmlData()
        {
            data = new ApplicationData();


            conversionTable = new Dictionary<string, Type>
            {
                {"BOOL",typeof(bool) },

                {"DATE",typeof(DateTime) },

                {"DATE_AND_TIME",typeof(DateTime) },

                {"DINT", typeof(int) },

                {"DWORD", typeof(UInt32) },

                {"INT",typeof(Int16) },

                {"LINT",typeof(Int32) },

                {"LREAL",typeof(double) },

                {"LTIME",typeof(UInt32) },

                {"LTOD",typeof(UInt32) },

                {"REAL",typeof(float) },

                {"SINT",typeof(sbyte) },

                {"TIME",typeof(DateTime) },

                {"TIME_OF_DAY",typeof(DateTime) },

                {"TOD",typeof(DateTime) },

                {"UDINT",typeof(UInt32) },

                {"UINT",typeof(UInt16) },

                {"STRING",typeof(string) }
             };
        }
    }
}

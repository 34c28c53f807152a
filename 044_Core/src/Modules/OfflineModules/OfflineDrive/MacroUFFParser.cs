using System;
using System.Collections.Generic;
#if !ANDROID
using System.Management;
#endif
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using System.IO;
using Core.Utils.DriveLangTools;
using UffTool.UffSections;
using UffTool;
using System.Linq;
using System.Threading;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    class MacroUFFParser
    {
        internal const byte MACRO_IF_GROUP = 0x60;
        internal const byte MACRO_IF_INDEX = 4;
        internal const byte UFF_IF_GROUP = 0xE5;
        internal const byte UFF_IF_INDEX = 1;

        /// <summary>
        /// Local parameter source back reference
        /// </summary>
        protected OfflineDriveParameterSourceX80 _driveParameterSource;

        /// <summary>
        /// The local parameter browser source... used for filtering
        /// </summary>
        protected IDriveParameterSource _parameterBrowserSource;

        #region Constructors

        /// <summary>
        /// Default conctructor for macro parser
        /// </summary>
        /// <param name="src">Parent drive parameter source</param>
        public MacroUFFParser(OfflineDriveParameterSourceX80 src, IDriveParameterSource parameterBrowserSource)
        {
            _parameterBrowserSource = parameterBrowserSource;
            _driveParameterSource = src;
        }

        #endregion Constructors


        /// <summary>
        /// Function that parses the macro user file given as input.
        /// </summary>
        /// <param name="macroUFF">The source stream for the data from CC</param>
        /// <returns>Always False; parsing errors are logged.</returns>
        public virtual bool ParseMacroUFF(MemoryStream macroUFF)
        {
            if (macroUFF == null)
                return false;

            try
            {
                UffIfSection uffifSection = null;
                byte[] uffifmarker = { MacroUFFParser.UFF_IF_GROUP, MacroUFFParser.UFF_IF_INDEX };
                byte[] macroifmarker = { MacroUFFParser.MACRO_IF_GROUP, MacroUFFParser.MACRO_IF_INDEX };
                UffContainer uffContainer = new UffContainer(); ;

                uffContainer.DeSerialize(macroUFF, false);
                Dictionary<string, List<DriveParameter>> macroParamMap = new Dictionary<string, List<DriveParameter>>();
                Dictionary<string, List<DriveParameter>> macroParamMapForSources = new Dictionary<string, List<DriveParameter>>();
                List<IDriveParameter> _allSourceParams = new List<IDriveParameter>();
                if (_driveParameterSource != null)
                {
                    foreach (var group in _driveParameterSource.GroupList)
                    {
                        foreach (var parameterViewModel in group.ParameterList)
                        {
                            if (parameterViewModel.Parameter.IsSource)
                            {
                                _allSourceParams.Add(parameterViewModel.Parameter);
                            }
                        }
                    }
                }
                foreach (UFFBase section in uffContainer.SectionList)
                {
                    if (section.SectionType == eUFFSectionType.UFFSEC_IF)
                    {
                        uffifSection = section as UffIfSection;
                        if (uffifSection.Group == MacroUFFParser.UFF_IF_GROUP && uffifSection.ParameterIndex == MacroUFFParser.UFF_IF_INDEX)
                        {
                            List<UFFBase> uffifsectionList = uffifSection.GetSubSections();
                            if (uffifsectionList.Count > 0)
                            {
                                if (uffifsectionList[0].SectionType == eUFFSectionType.UFFSEC_IF)
                                {
                                    List<ParameterStoreData> ifMParameterLines = new List<ParameterStoreData>();
                                    uffifSection = uffifsectionList[0] as UffIfSection;
                                    string macroId = $"# Macro {uffifSection.SelectorValue}";

                                    List<DriveParameter> macroParams, macroParamsForBrowsing;
                                    macroParams = new List<DriveParameter>();
                                    macroParamsForBrowsing = new List<DriveParameter>();
                                    foreach (UFFBase subSection in uffifSection.GetSubSections())
                                    {
                                        if (subSection.SectionType == eUFFSectionType.UFFSEC_PARAMETER_STORE)
                                        {
                                            UffParameterStoreSection paramStore = subSection as UffParameterStoreSection;
                                            if (paramStore != null)
                                            {
                                                bool bIsSourceParameter = false;
                                                foreach (ParameterStoreData par in paramStore.ParameterData)
                                                {
                                                    bIsSourceParameter = false;
                                                    IDriveParameter dp = _allSourceParams.FirstOrDefault(o => o.Group == par.DataHeader.ParameterGroup && o.Index == par.DataHeader.ParameterIndex);
                                                    if (dp != null && dp.IsSource)
                                                        bIsSourceParameter = true;


                                                    DriveParameter drvParam = new DriveParameter();

                                                    drvParam.Group = par.DataHeader.ParameterGroup;
                                                    drvParam.Index = par.DataHeader.ParameterIndex;
                                                    drvParam.Type = OfflineDriveX80.OfflineDriveX80Helper.GetParameterType(par.DisplayFormat);
                                                    drvParam.DisplayDecimals = (int)(par.ValueFormatInfo / 256);
                                                    drvParam.UnitId = par.Unit;
                                                    drvParam.NativeDataType = OfflineDriveX80.OfflineDriveX80Helper.MapUffDataType(par.DataHeader.DataType);

                                                    OfflineDriveX80.OfflineDriveX80Helper.UpdateParameterValFromUff(par.Data, drvParam);

                                                    if (bIsSourceParameter)
                                                        macroParamsForBrowsing.Add(drvParam);
                                                    else
                                                        macroParams.Add(drvParam);
                                                }
                                            }
                                        }
                                    }
                                    macroParamMap.Add(macroId, macroParams);
                                    macroParamMapForSources.Add(macroId, macroParamsForBrowsing);
                                }
                            }
                        }
                    }
                }

                MacroParameterSource macroParameterSource = new MacroParameterSource(_driveParameterSource);
                foreach (KeyValuePair<string, List<DriveParameter>> sourceAndValues in macroParamMap)
                {
                    string keyForParamMap = sourceAndValues.Key;
                    if (_driveParameterSource == null)
                    {
                        Logger.Instance.Error(MiscStrings.OFFLINE_DRIVE_ERROR_NOSOURCE);
                        break; // for loop
                    }

                    //Create a parameter source for this macro...
                    macroParameterSource.CreateMacroFormParameterSource(keyForParamMap, _parameterBrowserSource);
                }


                // If we have a valid parameter source
                if (_driveParameterSource != null)
                {
                    // For each macro parameter source
                    foreach (KeyValuePair<string, List<DriveParameter>> sourceAndValues in macroParamMapForSources)
                    {
                        if (_driveParameterSource == null)
                        {
                            Logger.Instance.Error(MiscStrings.OFFLINE_DRIVE_ERROR_NOSOURCE);
                            break; // for loop
                        }

                        string id = sourceAndValues.Key;

                        IUserParameterSet paramSet = _driveParameterSource.GetParameterSet(id) as IUserParameterSet;

                        foreach (DriveParameter param in sourceAndValues.Value) // for each parameter in this macro's data
                        {
                            // loop through the groups we know about and see if there is a match
                            foreach (IDriveParameterGroup group in paramSet.GetAllGroups())
                            {
                                if (group.Index == param.Group) // found the group
                                    for (int indexIntoParamLIst = 0, paramCount = group.ParameterList.Count; indexIntoParamLIst < paramCount; ++indexIntoParamLIst)
                                    {
                                        if (group.ParameterList[indexIntoParamLIst].Index == param.Index)
                                        {
                                            group.ParameterList[indexIntoParamLIst].Parameter.RawValue = param.RawValue;
                                            if (group.ParameterList[indexIntoParamLIst].Parameter.IsList)
                                            {
                                                group.ParameterList[indexIntoParamLIst].ValueAsObject = param.Value;
                                            }
                                            else
                                            {
                                                group.ParameterList[indexIntoParamLIst].Value = param.Value.ToString();
                                            }
                                            break; // for loop
                                        }
                                    }
                            }
                        }
                    }
                }
                int idx = 1;
                foreach (KeyValuePair<string, List<DriveParameter>> sourceAndValues in macroParamMap)
                {
                    string keyForParamMap = sourceAndValues.Key;
                    foreach (DriveParameter param in sourceAndValues.Value) // for each parameter in this macro's data
                    {
                        _driveParameterSource.UpdateMacroParameterRawValue(keyForParamMap, idx, param);
                    }
                    idx++;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(MiscStrings.OFFLINE_MACRO_UFF_PARSE_ERROR + ex.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Function that parses the macro user file given as inout
        /// </summary>
        /// <param name="macroUFF">The source stream af the data from CC</param>
        /// <returns>Always False; parsing errors are logged.</returns>
        public virtual bool ParseMacroUFF(MemoryStream macroUFF, byte[] langFile, Action<bool> cbBlockNotifications = null)
        {
            if (macroUFF == null)
                return false;

            try
            {
                UffIfSection uffifSection = null;
                LangENU_PAN langEnu = new LangENU_PAN(Logger.Instance);
                langEnu.PopulateItemsFromLangFile(langFile);
                byte[] uffifmarker = { MacroUFFParser.UFF_IF_GROUP, MacroUFFParser.UFF_IF_INDEX };
                byte[] macroifmarker = { MacroUFFParser.MACRO_IF_GROUP, MacroUFFParser.MACRO_IF_INDEX };
                UffContainer uffContainer = new UffContainer(); ;

                uffContainer.DeSerialize(macroUFF, false);
                Dictionary<string, List<DriveParameter>> macroParamMap = new Dictionary<string, List<DriveParameter>>();
                Dictionary<string, List<DriveParameter>> macroParamMapForSources = new Dictionary<string, List<DriveParameter>>();
                List<IDriveParameter> _allSourceParams = new List<IDriveParameter>();
                if (_driveParameterSource != null)
                {
                    foreach (var group in _driveParameterSource.GroupList)
                    {
                        foreach (var parameterViewModel in group.ParameterList)
                        {
                            if (parameterViewModel.Parameter.IsSource)
                            {
                                _allSourceParams.Add(parameterViewModel.Parameter);
                            }
                        }
                    }
                }
                foreach (UFFBase section in uffContainer.SectionList)
                {
                    if (section.SectionType == eUFFSectionType.UFFSEC_IF)
                    {
                        uffifSection = section as UffIfSection;
                        if (uffifSection.Group == MacroUFFParser.UFF_IF_GROUP && uffifSection.ParameterIndex == MacroUFFParser.UFF_IF_INDEX)
                        {
                            List<UFFBase> uffifsectionList = uffifSection.GetSubSections();
                            if (uffifsectionList.Count > 0)
                            {
                                if (uffifsectionList[0].SectionType == eUFFSectionType.UFFSEC_IF)
                                {
                                    List<ParameterStoreData> ifMParameterLines = new List<ParameterStoreData>();
                                    uffifSection = uffifsectionList[0] as UffIfSection;
                            ulong macroTextId = 0b_0000_0100_0110_0000_0000_0000_0000_0001_0000_0000_0000_0000_0000_0000_0000_0000;
                            macroTextId += uffifSection.SelectorValue << 24;
                            string macroId = langEnu.GetLangItem(macroTextId);

                                    if (string.IsNullOrEmpty(macroId))
                                    {
                                        uint menuItemId = uffifSection.SelectorValue;
                                        macroId =  menuItemId.ToString();
                                    }

                                    List<DriveParameter> macroParams, macroParamsForBrowsing;
                                    macroParams = new List<DriveParameter>();
                                    macroParamsForBrowsing = new List<DriveParameter>();
                                    foreach (UFFBase subSection in uffifSection.GetSubSections())
                                    {
                                        if (subSection.SectionType == eUFFSectionType.UFFSEC_PARAMETER_STORE)
                                        {
                                            UffParameterStoreSection paramStore = subSection as UffParameterStoreSection;
                                            if (paramStore != null)
                                            {
                                                bool bIsSourceParameter = false;
                                                foreach (ParameterStoreData par in paramStore.ParameterData)
                                                {
                                                    bIsSourceParameter = false;
                                                    IDriveParameter dp = _allSourceParams.FirstOrDefault(o => o.Group == par.DataHeader.ParameterGroup && o.Index == par.DataHeader.ParameterIndex);
                                                    if (dp != null && dp.IsSource)
                                                        bIsSourceParameter = true;


                                                    DriveParameter drvParam = new DriveParameter();

                                                    drvParam.Group = par.DataHeader.ParameterGroup;
                                                    drvParam.Index = par.DataHeader.ParameterIndex;
                                                    drvParam.Type = OfflineDriveX80.OfflineDriveX80Helper.GetParameterType(par.DisplayFormat);
                                                    drvParam.DisplayDecimals = (int)(par.ValueFormatInfo / 256);
                                                    drvParam.UnitId = par.Unit;
                                                    drvParam.NativeDataType = OfflineDriveX80.OfflineDriveX80Helper.MapUffDataType(par.DataHeader.DataType);

                                                    OfflineDriveX80.OfflineDriveX80Helper.UpdateParameterValFromUff(par.Data, drvParam);

                                                    if (bIsSourceParameter)
                                                        macroParamsForBrowsing.Add(drvParam);
                                                    else
                                                        macroParams.Add(drvParam);
                                                }
                                            }
                                        }
                                    }
                                    if (macroParamMap.ContainsKey(macroId))
                                    {
                                        macroId += Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation(nameof(Core.MiscStrings.MENU_MACRO_NR)).ToUpper();
                                    }
                                    macroParamMap.Add(macroId, macroParams);
                                    macroParamMapForSources.Add(macroId, macroParamsForBrowsing);
                                }
                            }
                        }
                    }
                }

                MacroParameterSource macroParameterSource = new MacroParameterSource(_driveParameterSource);
                foreach (KeyValuePair<string, List<DriveParameter>> sourceAndValues in macroParamMap)
                {
                    string keyForParamMap = sourceAndValues.Key;
                    if (_driveParameterSource == null)
                    {
                        Logger.Instance.Error(MiscStrings.OFFLINE_DRIVE_ERROR_NOSOURCE);
                        break; // for loop
                    }

                    //Create a parameter source for this macro...
                    macroParameterSource.CreateMacroFormParameterSource(keyForParamMap, _parameterBrowserSource);
                }


                // If we have a valid parameter source
                if (_driveParameterSource != null)
                {
                    if (null != cbBlockNotifications)
                        cbBlockNotifications(true);

                    // For each macro parameter source
                    foreach (KeyValuePair<string, List<DriveParameter>> sourceAndValues in macroParamMapForSources)
                    {
                        if (_driveParameterSource == null)
                        {
                            Logger.Instance.Error(MiscStrings.OFFLINE_DRIVE_ERROR_NOSOURCE);
                            break; // for loop
                        }

                        string id = sourceAndValues.Key;

                        IUserParameterSet paramSet = _driveParameterSource.GetParameterSet(id) as IUserParameterSet;

                        foreach (DriveParameter param in sourceAndValues.Value) // for each parameter in this macro's data
                        {
                            // loop through the groups we know about and see if there is a match
                            foreach (IDriveParameterGroup group in paramSet.GetAllGroups())
                            {
                                if (group.Index == param.Group) // found the group
                                    for (int indexIntoParamLIst = 0, paramCount = group.ParameterList.Count; indexIntoParamLIst < paramCount; ++indexIntoParamLIst)
                                    {
                                        if (group.ParameterList[indexIntoParamLIst].Index == param.Index)
                                        {
                                            group.ParameterList[indexIntoParamLIst].Parameter.RawValue = param.RawValue;
                                            if (group.ParameterList[indexIntoParamLIst].Parameter.IsList)
                                            {
                                                group.ParameterList[indexIntoParamLIst].ValueAsObject = param.Value;
                                            }
                                            else
                                            {
                                                group.ParameterList[indexIntoParamLIst].Value = param.Value.ToString();
                                            }
                                            break; // for loop
                                        }
                                    }
                            }
                        }
                    }

                    if (null != cbBlockNotifications)
                        cbBlockNotifications(false);

                    int idx = 1;
                    foreach (KeyValuePair<string, List<DriveParameter>> sourceAndValues in macroParamMap)
                    {
                        string keyForParamMap = sourceAndValues.Key;
                        foreach (DriveParameter param in sourceAndValues.Value) // for each parameter in this macro's data
                        {
                            _driveParameterSource.UpdateMacroParameterRawValue(keyForParamMap, idx, param);
                        }
                        idx++;
                    }

                    ConnectionChangedEventArgs eventArgs = new ConnectionChangedEventArgs(_driveParameterSource.DriveProperties.Name, -1, -1, true, ConnectionEventType.ConnectedStatusChanged);

                    _driveParameterSource.RaiseConnectionEvent(eventArgs);
                    Thread.Sleep(100);
                    eventArgs = new ConnectionChangedEventArgs(_driveParameterSource.DriveProperties.Name, -1, -1, true, ConnectionEventType.ConnectionShutdown);

                    _driveParameterSource.RaiseConnectionEvent(eventArgs);

                }
            }
            catch (Exception ex)
            {
                if (null != cbBlockNotifications)
                    cbBlockNotifications(false);

                Logger.Instance.Error(MiscStrings.OFFLINE_MACRO_UFF_PARSE_ERROR + ex.Message);
                return false;
            }
            finally
            {
                // make sure the stream is closed
                macroUFF.Close();
            }
            return false;
        }
    }
}

/*
 * Builds and reads parameter and diagnostic data for a board through calls on vjnyWttHDh,
 * addressed by station, slot, parameter and element. String addresses are parsed by
 * OpcParameterAddress or OpcAddress, resolved to parameter and element numbers, and access-checked
 * before anything is read. GetParameterInfo(string) feeds the four-index overload, which returns a
 * matching webySxRgVs entry when one exists and otherwise assembles a DataItem with value, limits,
 * discrete values, status flags and item type. PReadValue follows the same resolving path but
 * returns only the converted value, while PGetStatus and GetActiveFrame dispatch on a property
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;
using GarrotroCommWrapper;
using Core.Modules.OpcServer.Wrapper;
using Core.Lib.BaseClass;


namespace Core.Modules.OpcServer.GarrotroComm
{
    /// <summary>
    /// Реализация сервера Garrotro платы
    /// </summary>
    public partial class GarrotroServer : ServerBase, IGarrotroServer
    {
        /// <summary>
        /// Returns the stored webySxRgVs entry or a newly built DataItem, or null when the status
        /// word has bit 0x0020 set or is null.
        /// </summary>
        private DataItem GetParameterInfo(int st, int slot, int par, int el)
        {
            int elementIndex = vjnyWttHDh.GetElementIndex(st, slot, par, el);
            int parameterIndex = vjnyWttHDh.GetParameterIndex(st, slot, par);
            string key = string.Format("{0}.{1}.{2}.{3}", st, slot, parameterIndex, elementIndex);

            // A hit returns the stored item as is, so none of the reads below run and the status
            // checks at the end are not applied to it.
            if (webySxRgVs.ContainsKey(key))
                return webySxRgVs[key];

            DataItem info = new DataItem();
            info.Server = this;
            info.Attrib = vjnyWttHDh.GetAttrib(st, slot, par, el);
            info.ElementIndex = elementIndex;
            info.ParameterIndex = parameterIndex;
            // FillDataItem is called with the server, attributes and both indices already set on
            // info; unit, data type and status word are assigned after it.
            FillDataItem(info, st, slot, par, el);
            info.UnitOfMeasure = vjnyWttHDh.GetUnit(st, slot, par, el);
            info.DataType = (ParameterNativeDataType)vjnyWttHDh.GetNativeDataType(st, slot, par, el);
            info.ConstSelection = vjnyWttHDh.GetPrConst(st, slot, par, el);
            info.StatusWord = vjnyWttHDh.GetStatusWord(st, slot, par, el);

            // The bitwise AND on a nullable yields null when the status word is null, and the
            // checks below treat null like a set bit, so a missing status word is handled as if
            // bit 0x0004 were set.
            UInt16? lastStatus = info.StatusWord;
            uint? quality = lastStatus & 0x0004u;

            // The discrete value list is built only when bit 0x0004 is set or the status is null,
            // and GetR returns 0.
            if ((quality == null || quality.Value != 0) && vjnyWttHDh.GetR(st, slot, par, el) == 0)
            {
                if (info.ValueNames == null)
                    info.ValueNames = new List<ValueListItem>();
                List<ValueListItem> discreteValues = new List<ValueListItem>();
                info.DiscreteListValues = discreteValues;
                int discreteCount = vjnyWttHDh.GetDiscreteCount(st, slot, par, el);

                // Each discrete value takes the name of a ValueNames entry with an equal value
                // when that name is non-empty, otherwise its text converted with info.DataType; a
                // freshly created empty ValueNames makes every item fall back to its text.
                for (int i = 0; i < discreteCount; i++)
                {
                    object discreteValue = vjnyWttHDh.GetPrivValue(st, slot, par, el, i);
                    string valueText = discreteValue.Convert(info.DataType).ToString();

                    ValueListItem searchRes =
                        info.ValueNames.FirstOrDefault(item => object.Equals(item.Value, discreteValue));

                    string discreteStr = string.Empty;
                    if (searchRes != null)
                        discreteStr = searchRes.Name;
                    if (discreteStr.Length == 0)
                        discreteStr = valueText;

                    ValueListItem discreteItem = new ValueListItem();
                    discreteItem.Name = discreteStr;
                    discreteItem.Value = discreteValue;
                    discreteValues.Add(discreteItem);
                }
            }

            uint rawValue = vjnyWttHDh.GetValue(st, slot, par, el);
            info.LastSourceTimestamp = vjnyWttHDh.GetTimestamp(st, slot, par, el);

            // Unit codes 27 and 28 convert the raw word as UInt32 whatever the reported data type;
            // other units, and the min, max and default below, use info.DataType.
            if ((int)info.UnitOfMeasure == 27 || (int)info.UnitOfMeasure == 28)
                info.Value = rawValue.Convert(ParameterNativeDataType.UInt32);
            else
                info.Value = rawValue.Convert(info.DataType);

            info.MinValue = vjnyWttHDh.GetMinValue(st, slot, par, el).Convert(info.DataType);
            info.MaxValue = vjnyWttHDh.GetMaxValue(st, slot, par, el).Convert(info.DataType);
            info.Description = (string)vjnyWttHDh.GetDescription(st, slot, par, el);
            info.ErrorCode = vjnyWttHDh.GetLastError(st, slot, par, el);
            info.DefaultValue = vjnyWttHDh.GetDefaultValue(st, slot, par, el).Convert(info.DataType);
            // QualityProperty is true when bit 0x0001 is set or the status word is null; for
            // example 0x0004 gives false and 0x0005 gives true.
            info.QualityProperty = (info.StatusWord & 1u) != 0 || info.StatusWord == null;
            info.Name = key;

            uint? itemStatus = info.StatusWord & 0x0004u;

            // With bit 0x0004 set or no status, unit codes 24 through 29 give Text and all others
            // Data; with the bit clear the item is Text. For example status 0x0004 with unit 10
            // gives Data, status 0x0001 with unit 10 gives Text.
            if (itemStatus == null || itemStatus.Value != 0)
            {
                if ((int)info.UnitOfMeasure < 24 || (int)info.UnitOfMeasure > 29)
                    info.ItemType = ItemType.Data;
                else
                    info.ItemType = ItemType.Text;
            }
            else
            {
                info.ItemType = ItemType.Text;
            }

            // Bit 0x0020 rejects the item only after it is fully built; for example status 0x0024
            // returns null, as does a null status word.
            uint? invalid = info.StatusWord & 0x0020u;

            if (invalid == null || invalid.Value != 0)
                return null;

            return info;
        }

        /// <summary>
        /// Получение данных по параметру
        /// </summary>
        /// <param name="parameterName">Параметр</param>
        /// <returns></returns>
        private DataItem GetParameterInfo(string parameterName)
        {
            OpcParameterAddress opa = new OpcParameterAddress(parameterName);

            // GetParNo and GetElementNo take the address parts as parsed and return -1 when they
            // cannot be resolved; either -1 ends the lookup with null.
            int param = vjnyWttHDh.GetParNo(opa.StationIndex, opa.ModuleIndex, opa.Parameter);

            if (param == -1)
                return null;

            int elem = vjnyWttHDh.GetElementNo(opa.StationIndex, opa.ModuleIndex, opa.Parameter, opa.ParameterElement);

            if (elem == -1)
                return null;

            // Any non-zero CheckAccess result returns null before any parameter data is read.
            if (vjnyWttHDh.CheckAccess(opa.StationIndex, opa.ModuleIndex, param, elem) != 0)
                return null;

            // The four-index overload can still return null for a resolved, accessible address
            // when its status checks reject the item.
            DataItem info = GetParameterInfo(opa.StationIndex, opa.ModuleIndex, param, elem);

            return info;
        }

        /// <summary>
        /// Чтение значения параметра
        /// </summary>
        /// <returns> значение параметра </returns>
        private object PReadValue( string parameterName )
        {
            // Same resolving and access path as GetParameterInfo(string), but only the native data
            // type and raw value are read, so no unit special case, cache lookup or status check
            // applies.
            OpcParameterAddress address = new OpcParameterAddress(parameterName);

            int parameterNumber = vjnyWttHDh.GetParNo(address.StationIndex, address.ModuleIndex, address.Parameter);

            if (parameterNumber == -1)
                return null;

            int elementNumber = vjnyWttHDh.GetElementNo(address.StationIndex, address.ModuleIndex, address.Parameter, address.ParameterElement);

            if (elementNumber == -1)
                return null;

            if (vjnyWttHDh.CheckAccess(address.StationIndex, address.ModuleIndex, parameterNumber, elementNumber) != 0)
                return null;

            ParameterNativeDataType dataType = (ParameterNativeDataType)
                vjnyWttHDh.GetNativeDataType(address.StationIndex, address.ModuleIndex, parameterNumber, elementNumber);

            uint valueObj = vjnyWttHDh.GetValue(address.StationIndex, address.ModuleIndex, parameterNumber, elementNumber);

            object outputValue = valueObj.Convert(dataType); 

            return outputValue;
        }

        /// <summary>
        /// Получение состояния соединения с контроллером
        /// </summary>
        /// <returns> состояние соединения </returns>
        private object PGetStatus(string parameterName)
        {
            // The property name is compared against each diagnostics property in turn; a name
            // matching none of them returns null.
            OpcAddress opa = new OpcAddress(parameterName);

            if (opa.PropertyName == GarrotroDiagnosticsProperties.BelrabexSoftware.DriverState)
            {
                return GetDriverState(opa.StationIndex, opa.SlotNumber);
            }

            if (opa.PropertyName == GarrotroDiagnosticsProperties.BelrabexSoftware.BoardState)
            {
                return GetBoardState(opa.StationIndex, opa.SlotNumber);
            }

            if (opa.PropertyName == GarrotroDiagnosticsProperties.BelrabexSoftware.StatusWord)
            {
                // A status request is issued on every StatusWord read, and GetCmdRefStatus is
                // called only after it.
                RequestCmdRefStatus(opa.StationIndex, opa.SlotNumber);
                return GetCmdRefStatus(opa.StationIndex, opa.SlotNumber);
            }
            
            if (opa.PropertyName == GarrotroDiagnosticsProperties.BelrabexSoftware.ConnectionStatus)
            {                
                return IsConnected(opa.StationIndex, opa.SlotNumber);
            }
            
            return null;
        }

        /// <summary>
        /// Получение диагностических данных
        /// </summary>
        /// <param name="parameterName">Параметр</param>
        /// <returns></returns>
        private PolledItemPropertyValues GetActiveFrame(string parameterName)
        {
            OpcAddress opa = new OpcAddress(parameterName);

            if (opa.PropertyName == GarrotroDiagnosticsProperties.BelrabexSoftware.Statistics)
            {
                // The counters are read after RefreshStatistics and cast to int before being
                // placed in Value1 to Value3.
                vjnyWttHDh.RefreshStatistics(opa.StationIndex, opa.SlotNumber);

                int sentCount = (int)vjnyWttHDh.GetSentCount(opa.StationIndex, opa.SlotNumber);
                int receivedCount = (int)vjnyWttHDh.GetReceivedCount(opa.StationIndex, opa.SlotNumber);
                int errorCount = (int)vjnyWttHDh.GetErrorCount(opa.StationIndex, opa.SlotNumber);

                PolledItemPropertyValues data = new PolledItemPropertyValues();

                data.Value1 = sentCount;
                data.Value2 = receivedCount;
                data.Value3 = errorCount;
                return data;
            }

            // Any property other than Statistics and ActiveReference returns null.
            if (opa.PropertyName != GarrotroDiagnosticsProperties.BelrabexSoftware.ActiveReference)
                return null;

            uint command, index1, index2;

            // The ref arguments start at zero, so any that ReadActiveReference leaves unchanged
            // come back as zero in the response.
            command = index1 = index2 = 0;

            ushort handle = 0;
            ushort reserved = 0;

            vjnyWttHDh.ReadActiveReference(opa.StationIndex, opa.SlotNumber,
                                           ref command, ref index1, ref index2,
                                           ref handle, ref reserved);

            PolledItemPropertyValues response = new PolledItemPropertyValues();

            // Value2 receives index2 and Value3 receives index1, the opposite of their order in
            // the ReadActiveReference call.
            response.Value1 = (int)command;
            response.Value2 = (int)index2;
            response.Value3 = (int)index1;
            return response;
        }
    }
}

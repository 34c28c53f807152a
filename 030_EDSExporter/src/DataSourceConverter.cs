/*
 * Turns a drive parameter source into a list of export groups, one per source group and in source
 * order. Each group keeps its source index and name and holds an EDSDriveParameter built from
 * every parameter view model's Parameter, so an empty source group list gives an empty result.
 */
using Core.Lib.Interface;
using System.Collections.Generic;

namespace EDSExporter
{
    public class DataSourceConverter
    {
        public static List<EDSParameterGroup> Convert(IDriveParameterSource dataSource)
        {
            List<EDSParameterGroup> ret = new List<EDSParameterGroup>();

            foreach (IDriveParameterGroup group in dataSource.GroupList)
            {
                EDSParameterGroup edsGroup = new EDSParameterGroup();
                ret.Add(edsGroup);
                edsGroup.GroupIndex = group.Index;
                edsGroup.Name = group.Name;

                foreach (Core.Lib.BaseClass.ParameterViewModel parameterViewModel in group.ParameterList)
                {
                    EDSDriveParameter edsParameter = new EDSDriveParameter(parameterViewModel.Parameter);
                    edsGroup.AddParameter(edsParameter);
                }
            }

            return ret;
        }
    }
}

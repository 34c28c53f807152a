/*
 * Holds one numbered, named group of drive parameters; Parameters returns the live internal list,
 * so adding through it or through AddParameter changes the same collection.
 */
using System.Collections.Generic;

namespace EDSExporter
{
    public class EDSParameterGroup
    {
        private int groupIndex;
        private readonly List<EDSDriveParameter> parameterList = new List<EDSDriveParameter>();
        private string name;

        public int GroupIndex { get => groupIndex; set => groupIndex = value; }

        public string Name { get => name; set => name = value; }

        public List<EDSDriveParameter> Parameters => parameterList;

        public void AddParameter(EDSDriveParameter edsDriveParameter)
        {
            parameterList.Add(edsDriveParameter);
        }
    }
}

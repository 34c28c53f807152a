/*
 * Groups configuration parameters under a collection name; the list starts empty so entries can be
 * added at once, though its setter allows replacing it.
 */
using System.Collections.Generic;

namespace DCTx80_Assistant.Model
{
    public class ActualValueParameterGroup
    {
        #region constructor

        public ActualValueParameterGroup()
        {
            Parameters = new List<DCTx80_ConfigParameter>();
        }
        #endregion

        #region public properties

        public string NameOfCollection { get; set; }

        public List<DCTx80_ConfigParameter> Parameters { get; set; }
        #endregion
    }
}

/*
 * Value list selector for OPC drives that adds its own OpcTextManager to the behaviour of the base
 * ValueListItemSelector.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.ValueListItemSelector
{
    public class OpcValueListItemSelector : ValueListItemSelector
    {
        #region Members Variables

        OpcTextManager opcTextManager = new OpcTextManager();

        #endregion

        #region Members Methodes

        #endregion
    }
}

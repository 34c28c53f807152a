using System.Collections.Generic;
using Core.Lib.Interface;
using Core.Lib.BaseClass;
using Core.Utils;

namespace Core.Modules.ValueListItemSelector
{
    /// <summary>
    /// Holds the value list texts of one drive entry for a single language.
    /// </summary>
    public class DriveValueListItemName
    {
        public List<string> ValueList;
    }

    public class DriveValueListItemSelector : ValueListItemSelector
    {
        private readonly Logger _logWrapper = Logger.Instance;

        #region Members Variables
        
        //This dictionary contains all possible valuelisttexts of all X80 drives with all possible linguages
        //It is loaded at the start of the application via loadDriveItemDict().
        public static Dictionary<string, Dictionary<int, DriveValueListItemName>> DriveValueListItemList;

        #endregion

        #region Members Methodes

        
        #endregion
    }
}

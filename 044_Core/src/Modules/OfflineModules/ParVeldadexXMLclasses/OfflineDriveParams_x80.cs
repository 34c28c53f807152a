/*
 * Holds parameter groups and selection lists. The constructor creates both empty, so XML
 * deserialization and callers can add entries directly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;



namespace Core.Modules.OfflineModules.ParVeldadexXMLclasses {

  public class OfflineDriveParams_x80 {

    public List<OfflineGroup_x80> Groups;

    public List<selection_list> SelectionLists;


    public OfflineDriveParams_x80() {
		  SelectionLists = new List<selection_list>();
		  Groups = new List<OfflineGroup_x80>();
    }

  }


}

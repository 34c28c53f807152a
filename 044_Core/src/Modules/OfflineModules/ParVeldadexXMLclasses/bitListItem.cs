/*
 * One bit-list entry: a bit number and its default value.
 */
using System.Xml.Serialization;



namespace Core.Modules.OfflineModules.ParVeldadexXMLclasses {

  public class BitListItem {
    public uint BitNumber;
    public bool DefaultValue;
    public BitListItem() {
    
    }
  }

}

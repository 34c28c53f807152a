/*
 * A parameter group with an index, three flags and a parameter list that starts out empty.
 */
using System.Collections.Generic;



namespace Core.Modules.OfflineModules.ParVeldadexXMLclasses {

  public class OfflineGroup_x80 {
    public uint Index;

    public bool WP;

    public bool WP_UI_H;

    public bool HIDE_UI_H;

    public List<OfflineParameter_x80> Parameters;


    public OfflineGroup_x80() {
      Parameters = new List<OfflineParameter_x80>();
    }

  }

}

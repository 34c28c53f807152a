/*
 * Maps bit-packed fault status integers to English descriptions, using four fixed text tables for
 * the BU, PF, PL and PS fault words. Each getter tests the bits from lowest to highest, and a
 * later set bit overwrites the text from an earlier one. So when several bits are set, only the
 * description of the highest tested set bit is returned. When none of the tested bits is set, it
 * returns an empty string. A table's position must match its bit number, so reordering or
 * inserting a text changes which bit selects it.
 */
using System.Collections.Generic;
using System.Globalization;

namespace PSL2DataViewerModule.Models
{
    /// <summary>
    /// Fault Object containing fault time and details
    /// </summary>
    /// 

    public class faultClass
    {
        // culture
        private readonly CultureInfo culture = new CultureInfo("en-US");

        // bu fault text
        private List<string> buFaultTexts = new List<string>()
            { "Power stage fault. One or more power stage has sent an active fault status bit.",
              "Earth fault detected by branching unit.",
              "Power Unit Lost. One or more power stage has sent an active power fail fault bit.",
              "Difference check fault for UWV active.",
              "Difference check fault for UUV active.",
              "Difference check fault for CDY active.",
              "Difference check fault for CDX active.",
              "Difference check fault for UC active.",
              "Difference check fault for IC active.",
              "Difference check fault for IB active.",
              "Difference check fault for IA active.",
              "Power stage STO active.",
              "Soft shutdown request.",
              "PSL2 link error fault (uplink direction).",
              "PSL2 No communication fault (uplink direction)."
            };
        // pf fault text
        private List<string> pfFaultTexts = new List<string>()
            { "STO active.",
              "Charging feedback supervision fault."
            };
        // pl fault text
        private List<string> plFaultTexts = new List<string>() 
            { "Power fail. The bit indicates the fall of operational voltage below the permissible limit (PF1).",
              "Power fail. The bit indicates the fall of operational voltage below the permissible limit (PF2).",
              "PSL2 Link Error (downlink)"
            };
        // ps fault text
        private List<string> psFaultTexts = new List<string>() 
            { "Braking Chopper Fault.",
              "Derivate Filter Fault.",
              "Short-Circuit Fault.",
              "Undervoltage Fault.",
              "Overvoltage Fault.",
              "Overcurrent Fault.",
              "Earth Fault.",
              "AD-conversion fault.",
              "Phase voltage State feedback supervision fault."
            };

        /// <summary>
        /// bu Faults
        /// </summary>
        /// <param name="buFaultValue"></param>
        /// <returns></returns>
        public string getBUFaultText(int buFaultValue)
        {
            // The shift binds tighter than &, so each test is (value >> n) & 1. For value 5
            // (binary 101), bit 0 first picks the power stage fault text, then bit 2 overwrites
            // it, and "Power Unit Lost..." is returned.
            string txt = "";
            if ((buFaultValue >> 0 & 1) == 1) txt = buFaultTexts[0];
            if ((buFaultValue >> 1 & 1) == 1) txt = buFaultTexts[1];
            if ((buFaultValue >> 2 & 1) == 1) txt = buFaultTexts[2];
            if ((buFaultValue >> 3 & 1) == 1) txt = buFaultTexts[3];
            if ((buFaultValue >> 4 & 1) == 1) txt = buFaultTexts[4];
            if ((buFaultValue >> 5 & 1) == 1) txt = buFaultTexts[5];
            if ((buFaultValue >> 6 & 1) == 1) txt = buFaultTexts[6];
            if ((buFaultValue >> 7 & 1) == 1) txt = buFaultTexts[7];
            if ((buFaultValue >> 8 & 1) == 1) txt = buFaultTexts[8];
            if ((buFaultValue >> 9 & 1) == 1) txt = buFaultTexts[9];
            if ((buFaultValue >> 10 & 1) == 1) txt = buFaultTexts[10];
            if ((buFaultValue >> 11 & 1) == 1) txt = buFaultTexts[11];
            if ((buFaultValue >> 12 & 1) == 1) txt = buFaultTexts[12];
            if ((buFaultValue >> 13 & 1) == 1) txt = buFaultTexts[13];
            // Bit 14 is the highest bit tested; bits 15 and up are ignored, so 0x8000 returns an
            // empty string.
            if ((buFaultValue >> 14 & 1) == 1) txt = buFaultTexts[14];
            return txt;
        }

        /// <summary>
        /// pf Faults
        /// </summary>
        /// <param name="pfFaultValue"></param>
        /// <returns></returns>
        public string getPfFaultText(int pfFaultValue)
        {
            // Only bits 0 and 1 are tested. For value 3, both are set, and the charging feedback
            // text from bit 1 wins.
            string txt = "";
            if ((pfFaultValue >> 0 & 1) == 1) txt = pfFaultTexts[0];
            if ((pfFaultValue >> 1 & 1) == 1) txt = pfFaultTexts[1];
            return txt;
        }

        /// <summary>
        /// pl Faults
        /// </summary>
        /// <param name="plFaultValue"></param>
        /// <returns></returns>
        public string getPlFaultText(int plFaultValue)
        {
            // Bits 0 to 2 are tested. For value 4 only bit 2 is set, giving the downlink link
            // error text; for value 3 the PF2 text wins over PF1.
            string txt = "";
            if ((plFaultValue >> 0 & 1) == 1) txt = plFaultTexts[0];
            if ((plFaultValue >> 1 & 1) == 1) txt = plFaultTexts[1];
            if ((plFaultValue >> 2 & 1) == 1) txt = plFaultTexts[2];
            return txt;
        }

        /// <summary>
        /// ps Faults
        /// </summary>
        /// <param name="psFaultValue"></param>
        /// <returns></returns>
        public string getPsFaultText(int psFaultValue)
        {
            // Bits 0 to 8 are tested. For value 0x120, bits 5 and 8 are set; the overcurrent text
            // is replaced by the phase voltage feedback text, which is returned.
            string txt = "";
            if ((psFaultValue >> 0 & 1) == 1) txt = psFaultTexts[0];
            if ((psFaultValue >> 1 & 1) == 1) txt = psFaultTexts[1];
            if ((psFaultValue >> 2 & 1) == 1) txt = psFaultTexts[2];
            if ((psFaultValue >> 3 & 1) == 1) txt = psFaultTexts[3];
            if ((psFaultValue >> 4 & 1) == 1) txt = psFaultTexts[4];
            if ((psFaultValue >> 5 & 1) == 1) txt = psFaultTexts[5];
            if ((psFaultValue >> 6 & 1) == 1) txt = psFaultTexts[6];
            if ((psFaultValue >> 7 & 1) == 1) txt = psFaultTexts[7];
            if ((psFaultValue >> 8 & 1) == 1) txt = psFaultTexts[8];
            return txt;
        }
    }

}

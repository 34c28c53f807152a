/*
 * Holds a version number and an ordered list of print pages, each a list of strings. The
 * constructor starts with an empty list, so pages can be added straight away; the setter accepts
 * any list, null included.
 */
using System;
using System.Collections.Generic;

namespace SafetySetting2.ViewModel
{
    public class SafetyPrintConfig
    {
        private List<SafetyPrintPage> printPages;

        private uint version;

        public SafetyPrintConfig()
        {
            PrintPages = new List<SafetyPrintPage>();
        }

        public List<SafetyPrintPage> PrintPages
        {
            get
            {
                return printPages;
            }
            set
            {
                printPages = value;
            }
        }

        public uint Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }
    }
}

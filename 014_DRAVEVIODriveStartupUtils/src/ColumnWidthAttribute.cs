/*
 * Attribute that carries one integer column width, set through its constructor.
 */
using System;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class ColumnWidthAttribute : Attribute
    {  
        public ColumnWidthAttribute(int columnWidth)
        {
            ColumnWidth = columnWidth;            
        }
        
        public int ColumnWidth { get; private set; }        
    }
}

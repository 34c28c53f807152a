/*
 * Type editor that reports no edit style for any context, so no dropdown or dialog button is
 * offered for the property.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.CompilerServices;


namespace DRAVEVIO.DriveStartup.Controls.Datalogger
{
    public class NoneUITypeEditor : UITypeEditor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }
    }
}

/*
 * Declares one method that returns a WinForms Control for a given toolbox Type.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IDesignerEngine
    {
        Control CreateControlInstanceFromType(Type toolboxType);
    }
}

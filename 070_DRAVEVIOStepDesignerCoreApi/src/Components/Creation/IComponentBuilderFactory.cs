/*
 * Declares a factory that takes a control Type and returns an IComponentBuilder, whose Construct
 * yields an IWizardComponent.
 */
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation.Builders;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace DRAVEVIO.StepDesigner.Core.Api.Components.Creation
{
    public interface IComponentBuilderFactory
    {
        IComponentBuilder GetBuilder(Type controlType);
    }
}

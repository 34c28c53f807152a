/*
 * Configures bit-editor components. When a component is loaded from XML, the base configuration
 * runs first. The bit descriptions read from the node then replace the list on the component's
 * config, and each bit gets an en_GB translation. Serialize does the reverse: it appends the bit
 * list as child elements to the element the base produces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Configurators
{
  public class DsBitsEditorConfigurator: BitComponentConfigurator<DsBitsEditor>
  {
    public DsBitsEditorConfigurator( IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers ) : base( expressionEvaluator, loggerManager, conditionsSerializers )
    {
    }

    /// <summary>
    /// Each bit adds one en_GB entry that pairs its name with an id built from
    /// BitNTranslationIdformat and the bit number.
    /// </summary>
    public virtual void AddBitsEnglishTranslations( IWizardComponent component )
    {
      foreach ( var bd in ( (DsBitsEditor) component ).Config.BitDescriptions )
      {
        component.Config.AddOrUpdateTranslation( component, bd.Name, string.Format( DeviceConfigurationResourcesLib.BitNTranslationIdformat, bd.BitNumber ), ResourcesLib.Languages.Languages.en_GB, false );
      }
    }

    public override XElement Serialize( IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider )
    {
      var el = base.Serialize( component, parent, document, typeDescriptionProvider );

      var elementNamespace = document.Root.Name.Namespace;
      // Child elements take the document root's namespace so they sit alongside the rest of the
      // file. For example, bit 3 named Ready becomes a BitDescription element with nr="3" and text
      // Ready. Cast throws if an entry is not a BitDescription.
      var bitDescriptions = ( component as DsBitsEditor ).Config.BitDescriptions.Cast<BitDescription>().Select( bd => new XElement( elementNamespace + "BitDescription", new XAttribute( "nr", bd.BitNumber ), bd.Name ) );
      el.Add( new XElement( elementNamespace + "BitDescriptions", bitDescriptions ) );

      return el;
    }

    protected override void ConfigureFromXml( IWizardComponent component, XmlNode xComponent )
    {
      base.ConfigureFromXml( component, xComponent );
      ( (DsBitsEditor) component ).Config.BitDescriptions = ReadBitDescriptions( xComponent );
      // This runs after BitDescriptions is replaced, so the translations come from the bits just
      // read rather than the previous list.
      AddBitsEnglishTranslations( component );
    }
  }
}

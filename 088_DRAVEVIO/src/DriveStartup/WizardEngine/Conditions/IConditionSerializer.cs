/*
 * Declares conversion between ICondition and either a string or an XElement, with CanSerialize and
 * CanDeserialize checks for each form and an untyped Serialize result.
 */
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.WizardEngine.Conditions
{
    public interface IConditionSerializer
    {
         bool CanDeserialize(string text);
         bool CanDeserialize(XElement text);
         bool CanSerialize(ICondition condition);
         ICondition Deserialize(string text);
         ICondition Deserialize(XElement text);
         object Serialize(ICondition condition, params object[] serializationParams);
    }
}

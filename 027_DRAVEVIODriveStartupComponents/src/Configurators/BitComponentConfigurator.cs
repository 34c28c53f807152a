namespace DRAVEVIO.DriveStartup.Components.Configurators
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using DriveConnectivity.Api.Parameters;
    using Utils;
    using WizardEngine;
    using WizardEngine.Conditions;

    /// <summary>
    /// Configurator for bit type components.
    /// </summary>
    /// <typeparam name="T">The type of the target component.</typeparam>
    public class BitComponentConfigurator<T> : DsComponentConfigurator<T> where T : WizardComponent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BitComponentConfigurator{T}"/> class.
        /// </summary>
        /// <param name="expressionEvaluator">The expression evaluator.</param>
        /// <param name="loggerManager">The logger manager.</param>
        /// <param name="conditionsSerializers">A collection of available conditions serializers.</param>
        public BitComponentConfigurator(IExpressionEvaluator expressionEvaluator, IDSLoggerManager loggerManager, IEnumerable<IConditionSerializer> conditionsSerializers) 
            : base(expressionEvaluator, loggerManager, conditionsSerializers)
        {
        }

        /// <summary>Reads the bit descriptions of a component: every element below it with a bit number.</summary>
        protected virtual System.Collections.ObjectModel.ObservableCollection<BitDescription> ReadBitDescriptions(XmlNode xComponent)
        {
            return new System.Collections.ObjectModel.ObservableCollection<BitDescription>(
                xComponent.SelectNodes(".//*[@nr]").Cast<XmlNode>().Select(CreateBitDescriptionFromNode));
        }

        /// <summary>Creates the <see cref="BitDescription"/> from node.</summary>
        /// <param name="xNode">The XML node.</param>
        /// <returns>The new <see cref="BitDescription"/> object which contains the bit number and its label</returns>
        protected virtual BitDescription CreateBitDescriptionFromNode(XmlNode xNode)
        {
            // The "nr" attribute must exist and hold a valid integer; otherwise indexing the
            // attributes or int.Parse throws. The node's text becomes the bit label.
            return new BitDescription(int.Parse(xNode.Attributes["nr"].InnerText), xNode.InnerText);
        }
    }
}

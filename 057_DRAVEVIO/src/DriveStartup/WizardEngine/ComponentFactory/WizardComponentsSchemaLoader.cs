using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;

using Autofac;

using DRAVEVIO.DriveStartup.Utils;

using DRAVEVIO.DriveStartup.ResourcesLib;

namespace DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory
{
    /// <summary>
    /// Autofac module that reads the component schema once, at construction, and registers each
    /// mapped implementation and its configurator.
    /// </summary>
    public class WizardComponentsSchemaLoader : Module
    {
        /// <summary>
        /// Mapping of componentType to corresponding configurator
        /// Actually it is not configurator, but implementation. However Configurator naming has historically remained
        /// </summary>
        private readonly Dictionary<string, Type> _types;

        private readonly IDSLoggerManager _loggerManager;

        private readonly string _schemaString;

        /// <param name="schemaString">XSD with components configurators</param>
        /// <summary>
        /// Reads the components of the steps definition schema that ResourcesLib carries.
        /// </summary>
        public WizardComponentsSchemaLoader(IDSLoggerManager loggerManager)
            : this(DRAVEVIO.DriveStartup.ResourcesLib.Properties.Resources.StepsDefinitionSchema, loggerManager)
        {
        }

        public WizardComponentsSchemaLoader(string schemaString, IDSLoggerManager loggerManager)
        {
            _types = new Dictionary<string, Type>();
            _loggerManager = loggerManager;
            _schemaString = schemaString;

            // Parsing here means a bad Implementation type throws from the constructor, before the
            // module is ever added to a builder.
            ParseComponents(schemaString);
        }

        /// <summary>
        /// Gets mapping for actual type of the configurator for specified component type
        /// then registers configurator service in an IoC-container.
        /// Alse it registers itself to satisfy WizardStepLoader dependency
        /// </summary>
        /// <param name="builder"></param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // Registers a fresh container-built instance, not this one, so its constructor
            // arguments must also be resolvable from the container.
            builder.RegisterType<WizardComponentsSchemaLoader>().AsSelf().SingleInstance();
            foreach (var componentTypes in _types.Values)
            {
                Type config = WizardComponentFactory.GetConfiguratorType(componentTypes);
                // Configurators are shared singletons; the implementations below get a new
                // instance per resolve.
                builder.RegisterType(config).As(config).SingleInstance().PropertiesAutowired();
	            builder.RegisterType(componentTypes).As(componentTypes).PropertiesAutowired();
            }
        }

        public bool TryGetValue(string componentType, out Type impl)
        {
            return _types.TryGetValue(componentType, out impl);
        }

        private void ParseComponents(string schemaString)
        {
            // Null or empty schema only logs and leaves the mapping empty, so Load registers
            // nothing but the loader.
            if (string.IsNullOrEmpty(schemaString))
            {
                _loggerManager.LogCritical(schemaString + "Steps definition xsd is empty");
                return;
            }

            List<XmlSchemaComplexType> components;
            using (var stringReader = new StringReader(schemaString))
            {
                var schema = (XmlSchema)XmlSchema.Read(stringReader, null);
                XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
                xmlSchemaSet.Add(schema);
                // Compile resolves base types; without it BaseXmlSchemaType would not be set for
                // the filter below.
                xmlSchemaSet.Compile();

                // Only concrete types deriving directly from one of the three base types count;
                // deeper descendants are skipped. The base types and the clrType attribute carry the
                // names the schema's other readers (type descriptions, parameters) read.
                components = xmlSchemaSet.GlobalTypes.Values.OfType<XmlSchemaComplexType>()
                    .Where(x => !x.IsAbstract && x.BaseXmlSchemaType != null &&
                                (x.BaseXmlSchemaType.Name == "BaseTypeA" ||
                                 x.BaseXmlSchemaType.Name == "BaseTypeB" ||
                                 x.BaseXmlSchemaType.Name == "BaseTypeC"))
                    .ToList();
            }

            foreach (var component in components)
            {
                ParseComponent(component);
            }
        }

        private void ParseComponent(XmlSchemaComplexType component)
        {
            // A missing attribute is logged and skipped, unlike an unloadable type, which throws.
            var configName = component.UnhandledAttributes?.FirstOrDefault(x => x.LocalName == "clrType");
            if (configName == null)
            {
                _loggerManager.LogError("clrType attribute is not set for " + component.Name);
                return;
            }
            try
            {
                var type = Type.GetType(configName.Value, true);
                _loggerManager.DebugLog("Service configurator for {0} is {1}", configName.Value, component.Name);
                // Add throws on a duplicate component name, which the catch below also turns into
                // a failure.
                _types.Add(component.Name, type);
            }
            catch (Exception e)
            {
                var error = string.Format("Load Service Configurator of type {0} for {1} failed", configName.Value, component.Name);
                _loggerManager.LogError(error + e);
                throw new Exception(error, e);
            }
        }
    }
}

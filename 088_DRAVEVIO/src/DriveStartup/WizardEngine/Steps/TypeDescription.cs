using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Description of component or component's class instance.
    /// </summary>
    public class TypeDescription
    {
        //information about type or type instance
        System.Type type;
        public virtual System.Type Type
        {
            get { return type; }
            internal set { type = value; }
        }
        //name of component/component's class instance
        string name;
        public virtual string Name
        {
            get { return name; }
            internal set { name = value; }
        }
        //properties (parameters) of component/component's class instance
        Dictionary<string, PropertyDescription> properties;
        /// <summary>
        /// Keyed by property name; duplicate names throw on Add but silently overwrite through the
        /// indexer.
        /// </summary>
        public virtual Dictionary<string, PropertyDescription> Properties
        {
            get { return properties; }
            internal set { properties = value; }
        }
        // name of xml element in description file for a sub step
        string xmlElementName;
        /// <summary>
        /// Used to match this description to an element of the step description file.
        /// </summary>
        public virtual string XmlElementName
        {
            get { return xmlElementName; }
            internal set { xmlElementName = value; }
        }


        /// <summary>
        /// The dictionary always starts empty and is filled after construction; callers outside
        /// this assembly cannot replace it, only add or remove entries.
        /// </summary>
        public TypeDescription(System.Type type, string name, string xmlName)
        {
            //Initialize fields
            Type = type;
            Name = name;
            Properties = new Dictionary<string,PropertyDescription>();
            XmlElementName = xmlName;
        }
    }
}

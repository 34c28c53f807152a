/*
 * Record for one event class. The constructor makes both strings start empty rather than null.
 */
namespace Core.Modules.FaultLogger
{
    public class FSO_EventClass
    {
        public string EventClass;
        public int FaultCode;
        public int ID;
        public string Name;
        public FSO_EventClass()
        {
            this.EventClass = string.Empty;
            this.Name = string.Empty;
        }
    }
}

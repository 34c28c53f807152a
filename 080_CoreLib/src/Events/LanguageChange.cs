/*
 * A Prism pub/sub event with a plain string payload and no members.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events
{
    public class LanguageChange : PubSubEvent<string>
    {
    }
   
}

using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using Core.Lib.Interface;
using LocalizationEditor.Services;
using Xunit;

namespace LocalizationEditor.Tests
{
    public class MappingFileTests
    {
        // The shell's services: a string answer is the key asked for, anything else nothing.
        class Keys<T> : RealProxy
        {
            Keys() : base(typeof(T)) { }
            public override IMessage Invoke(IMessage m)
            {
                var call = (IMethodCallMessage)m;
                object answer = call.MethodBase is System.Reflection.MethodInfo method && method.ReturnType == typeof(string) ? call.Args.OfType<string>().LastOrDefault() : null;
                return new ReturnMessage(answer, null, 0, null, call);
            }
            public static T Create() => (T)new Keys<T>().GetTransparentProxy();
        }

        static LocalizableItem Parse(string mapping) =>
            new MappingFileParser(Keys<ILocalizationProvider>.Create(), Keys<ICustomLogger>.Create())
                .Parse(Encoding.ASCII.GetBytes(mapping)).Single();

        // A simple edit item whose text line holds a single one-digit id.
        [Fact]
        public void SimpleEditItemWithOneTextIdIsRead()
        {
            var item = (SimpleEditLocalizableItem)Parse("SimpleEdit:A,100,0,20\r\n7\r\nSimpleEdit:A<item-end-suffix>\r\n");

            Assert.Equal(100u, item.MainName.Id);
            Assert.Equal(new[] { 7u }, item.Texts.Select(t => t.Id));
        }

        // An event with two names and no descriptions, as the editor lists it.
        [Fact]
        public void EventNamesWithoutDescriptionsAreListed()
        {
            var item = Parse("Event:B,200,0\r\n201,202\r\nEvent:B<item-end-suffix>\r\n");

            var rows = new LocalizableItem2TextViewModelMapper(Keys<ILocalizationProvider>.Create()).Map(item);

            Assert.Equal(new[] { 200u, 201u, 202u }, rows.Select(r => r.Identifier));
        }
    }
}

/*
 * Builds a transparent proxy for interface T that sends every call to one delegate, given the
 * method name and arguments. A null answer becomes the return type's default.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests.Shared
{
    /// <summary>An interface's stand-in whose calls are answered by member name (else the return type's default).</summary>
    internal sealed class Fake<T> : RealProxy
    {
        private readonly Func<string, object[], object> answer;

        private Fake(Func<string, object[], object> answer) : base(typeof(T)) => this.answer = answer;

        public static T Of(Func<string, object[], object> answer) => (T)new Fake<T>(answer).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Type type = ((MethodInfo)call.MethodBase).ReturnType;
            // For example, a null answer to a method returning int gives 0, while void and
            // reference return types give null.
            object result = answer(call.MethodName, call.Args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}

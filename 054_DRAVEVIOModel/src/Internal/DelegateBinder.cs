/*
 * Fills a type's public fields with delegates by reflection. The static constructor caches this
 * assembly's manifest module. BindDelegateFields then resolves a type from the caller's number
 * plus a fixed offset. For each field, it resolves a method from that field's own token plus
 * another offset and stores a delegate to that method. The helpers wrap each reflection call
 * behind object-typed parameters.
 */
using System;
using System.Reflection;
namespace DRAVEVIO.Model.Internal
{
    internal class DelegateBinder
    {
        /// <summary>
        /// Set once by the static constructor, before any static method here runs.
        /// </summary>
        internal static object ManifestModule;
        static DelegateBinder()
        {
            ManifestModule = GetManifestModule(GetTypeFromHandle(typeof(DelegateBinder).TypeHandle).Assembly);
        }
        internal static void BindDelegateFields(int typeToken)
        {
            Type delegateType = ResolveType(ManifestModule, 33554432 + typeToken);
            // Without binding flags, only public fields are returned.
            FieldInfo[] fields = delegateType.GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                MethodInfo method = (MethodInfo)ResolveMethod(ManifestModule, GetMetadataToken(field) + 100663296);
                // A null target assigns a static field; CreateDelegate throws if the method cannot
                // bind to the delegate type.
                SetFieldValue(field, null, CreateDelegate(delegateType, method));
            }
        }
        internal static Type ResolveType(object module, int token)
        {
            return ((Module)module).ResolveType(token);
        }
        internal static int GetMetadataToken(object member)
        {
            return ((MemberInfo)member).MetadataToken;
        }
        internal static object ResolveMethod(object module, int token)
        {
            return ((Module)module).ResolveMethod(token);
        }
        internal static object CreateDelegate(Type delegateType, object method)
        {
            return Delegate.CreateDelegate(delegateType, (MethodInfo)method);
        }
        internal static void SetFieldValue(object field, object target, object value)
        {
            ((FieldInfo)field).SetValue(target, value);
        }
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }
        internal static object GetManifestModule(object assembly)
        {
            return ((Assembly)assembly).ManifestModule;
        }
        internal delegate void ObjectCallback(object value);
    }
}

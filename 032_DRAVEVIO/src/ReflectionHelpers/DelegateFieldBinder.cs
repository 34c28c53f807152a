/*
 * Fills static delegate fields at run time. Given a row number, it resolves a type from this
 * assembly's manifest module, which the static constructor caches before any call. For each public
 * field it resolves a method from a token derived from the field's own token, creates a delegate
 * of the resolved type for that method and stores it in the field with no target.
 */
using System;
using System.Reflection;

namespace ReflectionHelpers
{
    internal partial class DelegateFieldBinder
    {
        internal static object assemblyModule;

        internal static void WireDelegateFields(int typemdt)
        {
            // 33554432 is 0x02000000, the TypeDef table tag, so 5 gives token 0x02000005.
            Type type = ResolveType2(assemblyModule, 33554432 + typemdt);
            FieldInfo[] fields = type.GetFields();
            for (int index = 0; index < fields.Length; ++index)
            {
                FieldInfo fieldInfo = fields[index];
                // A field token 0x04000003 plus 100663296 (0x06000000) gives 0x0A000003, a
                // MemberRef token with the same row number.
                MethodInfo methodInfo = (MethodInfo) ResolveMethod2(assemblyModule, GetMetadataToken((object) fieldInfo) + 100663296);
                // The null target requires each field to be static.
                SetFieldValue((object) fieldInfo, (object) null, CreateDelegate(type, (object) methodInfo));
            }
        }

        public DelegateFieldBinder()
        {
            EnsureInitialized();
            aTO1Xh5TbNmyQtuC8L(this);
        }

        static DelegateFieldBinder()
        {
            EnsureInitialized();
            assemblyModule = GetManifestModule((object) ToRuntimeType(typeof (DelegateFieldBinder).TypeHandle).Assembly);
        }

        internal static Type ResolveType2(object module, int token) => ((Module) module).ResolveType(token);

        internal static int GetMetadataToken(object member) => ((MemberInfo) member).MetadataToken;

        internal static object ResolveMethod2(object module, int token) => (object) ((Module) module).ResolveMethod(token);

        internal static object CreateDelegate(Type delegateType, object method)
        {
            return Delegate.CreateDelegate(delegateType, (MethodInfo) method);
        }

        internal static void SetFieldValue(object field, object target, object value)
        {
            ((FieldInfo) field).SetValue(target, value);
        }

        internal static void EnsureInitialized()
        {
            App.Startup.Bootstrap.DoNothing();
        }

        internal static object GetManifestModule(object assembly) => (object) ((Assembly) assembly).ManifestModule;

        internal static Type ToRuntimeType(RuntimeTypeHandle runtimeTypeHandle)
        {
            return Type.GetTypeFromHandle(runtimeTypeHandle);
        }

        internal delegate void ValueCallback(object pointer);
    }
}

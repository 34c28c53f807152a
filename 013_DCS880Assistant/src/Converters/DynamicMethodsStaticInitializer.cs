/*
 * Fills the static fields of a type, picked by a number, with delegates to methods found by
 * metadata token in this assembly's manifest module. The static constructor caches the module
 * once, and each Invoke call rewires every public field of the type it resolves.
 */
using System;
using System.Reflection;

namespace DCS880_Assistant.Converters
{
    class DynamicMethodsStaticInitializer
    {
        internal static object ManifestModule;
        internal delegate void ObjectCallback(object o);

        static DynamicMethodsStaticInitializer()
        {
            ManifestModule = typeof(DynamicMethodsStaticInitializer).Assembly.ManifestModule;
        }

        internal static void Invoke(int typeToken)
        {
            var module = default(Module);
            var runtimeType = default(System.Type);
            var method = default(MethodInfo);
            var field = default(FieldInfo);
            var fields = default(FieldInfo[]);

            module = (Module)ManifestModule;
            // Adding 0x02000000 makes the number a TypeDef token. The type found is used both as
            // the holder of the fields and as the delegate type, so it must derive from Delegate.
            runtimeType = module.ResolveType(0x02000000 + typeToken);
            fields = runtimeType.GetFields();

            for (int i = 0; i < fields.Length; i++)
            {
                field = fields[i];
                method = (MethodInfo)module.ResolveMethod(field.MetadataToken + 0x06000000);
                field.SetValue(null, Delegate.CreateDelegate(runtimeType, method));
            }
        }
    }
}

/*
 * Reflection helpers over an assembly's types: one finds the closed forms of a given open generic
 * that concrete types implement or inherit, one finds types whose direct base is a given type, and
 * one reads the file version attribute. The closed-generic search checks each candidate's
 * interfaces and then its class chain, taking the first match per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils.Extensions.AssemblyExtensions
{
    public static class AssemblyExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type[] GetClosedGenericTypesDeclaredFromOpenGeneric(this Assembly assembly, Type openGenericServiceType)
        {
            // Collects the matched closed generic form, not the implementing class: a class
            // Handler implementing IHandler<Foo>, searched with IHandler<>, adds IHandler<Foo>.
            // Two classes closing it the same way add it twice.
            var result = new List<Type>();

            Type[] candidateTypes = assembly.GetTypes();
            for (int i = 0; i < candidateTypes.Length; i++)
            {
                Type closedGenericType;
                if (IsClosedGenericTypeDeclaredFromOpenGeneric(candidateTypes[i], openGenericServiceType, out closedGenericType))
                    result.Add(closedGenericType);
            }

            return result.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type[] GetDerrivedTypesOf<T>(this Assembly assembly)
        {
            return assembly.GetDerrivedTypesOf(typeof(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type[] GetDerrivedTypesOf(this Assembly assembly, Type type)
        {
            var result = new List<Type>();
            Type[] candidateTypes = assembly.GetTypes();
            for (int i = 0; i < candidateTypes.Length; i++)
            {
                // Only the immediate base is compared, so for C : B : A, asking for A yields B but
                // not C, and interface implementers never match.
                if (candidateTypes[i].BaseType == type)
                {
                    result.Add(candidateTypes[i]);
                }
            }

            return result.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileVersion(this Assembly assembly)
        {
            // SingleOrDefault throws if more than one file version attribute is present; a null
            // assembly yields null.
            var attribure = assembly?.GetCustomAttributes(false).OfType<AssemblyFileVersionAttribute>().SingleOrDefault();
            if (assembly != null)
                return attribure?.Version;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsClosedGenericTypeDeclaredFromOpenGeneric(Type candidateType, Type openGenericServiceType, out Type closedGenericImplementation)
        {
            // Abstract types, interfaces included, and open generic definitions are skipped since
            // neither can be instantiated.
            if (candidateType.IsAbstract || candidateType.ContainsGenericParameters)
            {
                closedGenericImplementation = null;
                return false;
            }

            foreach (var baseType in WalkBaseTypesAndInterfaces(candidateType))
            {
                if (!baseType.IsGenericType) continue;

                if (baseType.GetGenericTypeDefinition() != openGenericServiceType) continue;

                closedGenericImplementation = baseType;
                bool result = true;
                return result;
            }
            closedGenericImplementation = null;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<Type> WalkBaseTypesAndInterfaces(Type candidateType)
        {
            // Interfaces are yielded before the class chain, so an interface match wins over a
            // base class match; the chain starts at the candidate itself and stops before object.
            var types = candidateType.GetInterfaces();

            for (int i = 0; i < types.Length; i++)
            {
                yield return types[i];
            }

            Type baseType = candidateType;
            while (baseType != typeof(object))
            {
                yield return baseType;
                baseType = baseType.BaseType;
            }
        }
    }
}

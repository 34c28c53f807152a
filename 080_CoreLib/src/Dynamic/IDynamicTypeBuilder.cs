using System.Dynamic;
using System;
using Core.Lib.BaseClass;

namespace Core.Lib.Dynamic
{
    /// <summary>
    /// Provides a mechanism for constructing a type dynamically at runtime.
    /// </summary>
    public interface IDynamicTypeBuilder
    {
        /// <summary>
        /// Initialize IDynamicTypeBuilder instance with the given asmName and moduleName, which will be used in the
        /// declaration of the generated types.
        /// </summary>
        /// <param name="asmName">Name of the assembly declaration.</param>
        /// <param name="moduleName">Name of the module declaration.</param>
        /// <exception cref="InvalidOperationException">The dynamic type builder is already initialized.</exception>
        void Initialize(string asmName, string moduleName);

        /// <summary>
        /// Gets a value indicating whether this IDynamicTypeBuilder instance is properly initialized.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Creates a type with the specified type name, declared as extending the given base class type, with a
        /// parameterless constructor completely satisfied.
        /// </summary>
        /// <param name="typeName">Name of the type to be created.</param>
        /// <param name="baseClassType">Type of the base class that the type to be created will extend.</param>
        /// <returns>The type with the specified type name.</returns>
        /// <exception cref="InvalidOperationException">This IDynamicTypeBuilder instance is not initialized.</exception>
        /// <exception cref="ArgumentNullException">
        ///    typeName is null
        ///                         -or-
        ///    baseClassType is null
        ///  </exception>
        /// <exception cref="ArgumentException">
        ///   An element in typeName contains invalid character.
        ///                         -or-
        ///   baseClassType does not have parameterless constructor.
        /// </exception>
        Type CreateType(string typeName, Type baseClassType);
    }
}

namespace Core.Lib.Xaml
{
    using System;
    using System.Windows.Markup;

    /// <summary>
    /// Allows a XAML to defined and loaded into a UI element tree.
    /// </summary>
    public interface IXamlLoader
        : IDisposable
    {
        /// <summary>
        /// Creates a <see cref="ParserContext"/> from a <see cref="Type"/>
        /// </summary>
        /// <param name="type">Related type</param>
        /// <param name="xmlnsName">Value of xmlns:*</param>
        /// <param name="xmlns">Value of xmlns</param>
        /// <returns>An object used for configuring a <see cref="XamlReader"/></returns>
        ParserContext CreateContext(Type type, string xmlnsName, string xmlns);

        /// <summary>
        /// Create a default context for the standard PRISM based Cross platform
        /// </summary>
        /// <returns>An object used for configuring a <see cref="XamlReader"/></returns>
        ParserContext CreateDefaultContext();

        /// <summary>
        /// Creates an instance of the object described by specified XAML.
        /// </summary>
        /// <param name="xamlDefinition">A XAML content.</param>
        /// <returns>Reference to the loaded object</returns>
        object Load(string xamlDefinition);

        /// <summary>
        /// Creates an instance of the object described by specified XAML and <see cref="ParserContext"/>
        /// </summary>
        /// <param name="xamlDefinition">A XAML content.</param>
        /// <param name="context"><see cref="ParserContext"/> object</param>
        /// <returns>Reference to the loaded object</returns>
        object Load(string xamlDefinition, ParserContext context);
    }
}

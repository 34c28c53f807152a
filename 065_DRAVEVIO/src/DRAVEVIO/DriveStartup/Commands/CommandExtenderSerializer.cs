/*
 * Converts a CommandExtender component to designer CodeDom statements and back again. Serialize
 * takes the statements that the registered Component serializer produces and appends one method
 * call per labelled binding. Each call names the target component's site and a field on the
 * extender's CommandSource type. Deserialize reverses this by scanning for calls with the same
 * method name and feeding each matching pair to SetCommandId. The two methods agree only through
 * the resource string at index 510, so both directions must keep using it.
 */
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Runtime.CompilerServices;
using Bindings;
using CommandBindings;

namespace DRAVEVIO.DriveStartup.Commands
{
  public class CommandExtenderSerializer : CodeDomSerializer
  {
    /// <summary>
    /// Holds three comment statements, blank lines around the text of resource 566, built once per
    /// serializer instance.
    /// </summary>
    private readonly CodeStatement[] _header;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CommandExtenderSerializer() 
    {
      this._header = new CodeStatement[]
      {
        new CodeCommentStatement(string.Empty),
        new CodeCommentStatement((string) CommandExtenderSerializer.GetResourceString(566)),
        new CodeCommentStatement(string.Empty),
      };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected CodeDomSerializer GetBaseComponentSerializer(IDesignerSerializationManager manager) 
    {
      // Asks the manager for the general Component serializer so that standard property output and
      // object creation come from it, not from this class.
      return (CodeDomSerializer) manager.GetSerializer(typeof (Component), typeof (CodeDomSerializer));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override object Serialize(IDesignerSerializationManager manager, object value)
    {
      CodeDomSerializer baseComponentSerializer = this.GetBaseComponentSerializer(manager);
      // Without a Component serializer nothing is emitted, not even the extender's own properties.
      if (baseComponentSerializer == null)
        return null;
      CodeStatementCollection statementCollection = (CodeStatementCollection) baseComponentSerializer.Serialize(manager, value);
      CommandExtender commandExtender = (CommandExtender) value;
      CodeExpression codeExpression = this.SerializeToExpression(manager, value);
      // Bindings with a null or empty label are skipped, so they produce no statement and are lost
      // on reload.
      foreach (CommandBinding binding in commandExtender.Bindings.Where<CommandBinding>(b => !string.IsNullOrEmpty(b.GetLabel())))
      {
        // A binding whose target is sited as "button1" with label "Save" becomes
        // extender.M(this.button1, CommandSource.Save), where M is resource 510.
        statementCollection.Add(new CodeMethodInvokeExpression(codeExpression, (string) CommandExtenderSerializer.GetResourceString(510), new CodeExpression[2]
        {
          new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), binding.GetTarget().GetSiteName()),
          new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(commandExtender.CommandSource), binding.GetLabel())
        }));
      }
      return statementCollection;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
    {
      CommandExtender extender = (CommandExtender) this.GetBaseComponentSerializer(manager).Deserialize(manager, codeObject);
      CodeStatementCollection statementCollection = codeObject as CodeStatementCollection;
      if (statementCollection == null)
        return extender;
      foreach (CodeStatement statement in statementCollection)
      {
        CodeExpressionStatement expressionStatement = statement as CodeExpressionStatement;
        if (expressionStatement == null)
          continue;
        CodeMethodInvokeExpression invokeExpression = (CodeMethodInvokeExpression) expressionStatement.Expression;
        // Statements that call any other method, such as property setters from the base
        // serializer, are left alone.
        if (invokeExpression.Method.MethodName != (string) CommandExtenderSerializer.GetResourceString(510))
          continue;
        CodeFieldReferenceExpression targetField = (CodeFieldReferenceExpression) invokeExpression.Parameters[0];
        CodeFieldReferenceExpression fieldReferenceExpression = (CodeFieldReferenceExpression) invokeExpression.Parameters[1];
        IContainer container = manager.GetService(typeof (IContainer)) as IContainer;
        if (container == null)
          continue;
        // The first component whose site name equals the first argument's field name is chosen. If
        // none matches, the binding is dropped.
        IComponent objectToExtend = container.Components.OfType<IComponent>().FirstOrDefault<IComponent>(component => component.Site.Name == targetField.FieldName);
        if (objectToExtend != null)
          extender.SetCommandId(objectToExtend, fieldReferenceExpression.FieldName);
      }
      return extender;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetResourceString(int c)
    {
      // Returns whatever StringResources.d9oDfPARK3 gives for index c, unchanged.
      return StringResources.d9oDfPARK3(c);
    }
  }
}

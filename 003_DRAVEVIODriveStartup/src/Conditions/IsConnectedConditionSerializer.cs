/*
 * Recognizes and produces the is-connected condition in two forms: a text expression and an XML
 * element whose local name equals ExpressionText. Callers can use the Can* checks to pick this
 * serializer before calling Deserialize or Serialize. The XML form carries no data, so reading
 * returns a new condition and writing returns an empty element.
 */
namespace DRAVEVIO.DriveStartup.Conditions
{
  using System;
  using System.Xml.Linq;

  /// <summary>
  /// Serializer for <see cref="IsConnectedCondition"/>.
  /// </summary>
  /// <seealso cref="DRAVEVIO.DriveStartup.WizardEngine.Conditions.IConditionSerializer" />
  public class IsConnectedConditionSerializer : DRAVEVIO.DriveStartup.WizardEngine.Conditions.IConditionSerializer
  {
    /// <inheritdoc/>
    public bool CanDeserialize(string text)
    {
      if (string.IsNullOrEmpty(text))
        return false;
      // Surrounding whitespace is ignored, but the comparison is otherwise exact and
      // case-sensitive.
      if (text.Trim() == IsConnectedCondition.ExpressionText)
        return true;
      return false;
    }

    /// <inheritdoc/>
    public bool CanDeserialize(XElement element)
    {
      if (element == null) throw new ArgumentException();
      if (element.Name.LocalName == IsConnectedCondition.ExpressionText)
        return true;
      return false;
    }

    /// <inheritdoc/>
    public bool CanSerialize(DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition condition)
    {
      if (condition == null) return false;
      if (condition.Expression == IsConnectedCondition.ExpressionText) return true;
      // Used when the Expression text does not match, so any IsConnectedCondition instance is
      // still accepted.
      return condition.GetType() == typeof(IsConnectedCondition);
    }

    /// <inheritdoc/>
    public DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition Deserialize(string text)
    {
      if (string.IsNullOrEmpty(text)) throw new ArgumentException();
      if (text.Trim() != IsConnectedCondition.ExpressionText) throw new ArgumentException();
      return new IsConnectedCondition();
    }

    /// <inheritdoc/>
    public DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition Deserialize(XElement text)
    {
      // The element is not inspected, so CanDeserialize should be checked first.
      return new IsConnectedCondition();
    }

    /// <inheritdoc/>
    public object Serialize(DRAVEVIO.DriveStartup.WizardEngine.Steps.ICondition condition, params object[] serializationParams)
    {
      XNamespace nws = XNamespace.None;
      // An optional first parameter gives the element namespace; a value that is not an XNamespace
      // makes the cast throw.
      if (serializationParams.Length != 0)
        nws = (XNamespace)serializationParams[0];
      return new XElement(nws + IsConnectedCondition.ExpressionText);
    }
  }
}

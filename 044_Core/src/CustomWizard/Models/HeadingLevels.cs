/*
 * Text levels for wizard styles, running from Normal 0 to Header 2.
 */
namespace Core.CustomWizard.Models
{
  public enum HeadingLevels
  {
    Normal,
    SubHeader,
    Header
  }
}

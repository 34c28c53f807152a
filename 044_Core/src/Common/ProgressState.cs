/*
 * Outcome and status of a long operation; Succeeded is 0, the default value.
 */
namespace Core.Common
{
  public enum ProgressState
  {
    Succeeded = 0,

    Failed = 1,

    Canceled = 2,

    NotStarted = 3,

    InProgress = 4,
  }
}

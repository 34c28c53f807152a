/*
 * Carries a single boolean flag, GoOnlineShowResultDialog, defaulting to false.
 */
namespace DRAVEVIO.Configuration
{
    public class GoOnlineShowResultDialogFlag
    {
        public bool GoOnlineShowResultDialog { get; set; }
    }
}

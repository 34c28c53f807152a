/*
 * Carries a status and a version string, plus a ReleaseMode constant.
 */
namespace DRAVEVIO.StepDesigner.Core.Api
{
    public class DefinitionConfig
    {
        public const string ReleaseMode = "Release";

        public string Status { get; set; }
        public string Version { get; set; }
    }
}

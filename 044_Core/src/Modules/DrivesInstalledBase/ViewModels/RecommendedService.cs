/*
 * Carries one recommended service entry as five string properties: code, description, estimated
 * hours, type and a URL code, with no change notification.
 */
namespace Core.Modules.DrivesInstalledBase.ViewModels
{
    internal class RecommendedService
    {
        string _code;
        string _description;
        string _estHours;
        string _type;
        string _urlCode;

        public RecommendedService()
        {
            Code = string.Empty;
            Description = string.Empty;
            EstHours = string.Empty;
            Type = string.Empty;
            UrlCode = string.Empty;
        }

        public string Code { get => _code; set { _code = value; } }
        public string Description { get => _description; set { _description = value; } }
        /// <summary>
        /// Estimated hours stay text here; nothing in this class parses or checks them as a number.
        /// </summary>
        public string EstHours { get => _estHours; set { _estHours = value; } }
        public string Type { get => _type; set { _type = value; } }
        public string UrlCode { get => _urlCode; set { _urlCode = value; } }
    }
}

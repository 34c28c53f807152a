/*
 * Holds four settable strings (expiry date, issuer, subject and thumbprint), filled in after the
 * empty constructor runs.
 */
using System.Security.Cryptography.X509Certificates;

namespace Core.Common
{
    public class Certificate
    {
        public string ExpiryDate { get; set; }
        public string IssuedBy { get; set; }
        public string IssuedTo { get; set; }
        public string Thumbprint { get; set; }

        public Certificate()
        {
        }
    }
}

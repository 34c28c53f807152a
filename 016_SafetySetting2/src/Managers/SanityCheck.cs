/*
 * Holds a script body between a fixed prefix and postfix and joins the three into one string on
 * request, giving an empty string when there is no body.
 */
using System.Linq;
using System.Text;

namespace SafetySetting2.Managers
{
    internal class SanityCheck
    {
        internal string scriptPostfix;
        internal string scriptPrefix;
        private string _script;
        public string Script
        {
            get { return _script; }
            set { _script = value; }
        }

        /*******************************************************************************/
        public SanityCheck()
        {
            scriptPrefix = "Safety.SanityCheck.Prefix";
            Script = string.Empty; 
            scriptPostfix = "Safety.SanityCheck.Postfix";
        }

        /*******************************************************************************/
        public string ScriptToCompile()
        {
            StringBuilder scriptToCompile;

            // A null or empty body returns an empty string, not the prefix and postfix alone.
            if (string.IsNullOrEmpty(Script))
                return string.Empty;

            scriptToCompile = new StringBuilder();

            try
            {
                // The parts are joined with no separator, so any spacing must already be in them.
                scriptToCompile.Append(scriptPrefix);
                scriptToCompile.Append(Script);
                scriptToCompile.Append(scriptPostfix);
            }
            catch
            {
                return string.Empty;
            }
            return scriptToCompile.ToString();
        }
    }
}

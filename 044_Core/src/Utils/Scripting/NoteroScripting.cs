/*
 * Evaluates small bracketed arithmetic expressions in a space-separated script and reads or writes
 * drive parameters named inside them. RunScript splits the script into tokens and passes each one
 * to IsValueString. IsValueString substitutes stored $-variables and lets HandleCompressString
 * expand conditions and parameter contexts through HandleCondition and Context. It then reduces
 * the innermost bracket again and again with GetInnerBracket and handleOperator until one number
 * remains. Variables assigned with ":=" live in a dictionary on the instance, so later tokens and
 * later RunScript calls on the same object see them. Numbers are parsed with the invariant
 * culture, so commas from culture-dependent formatting are turned into dots before they are parsed
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Utils.Interfaces;

namespace Core.Utils.Scripting
{
    public class NoteroScripting
    {
        /// <summary>
        /// Supplies parameter view models by group and index; when it is null, HandleCompressString
        /// empties every expression, so bracketed tokens evaluate to 0.
        /// </summary>
        private IDriveParameterSource paramsource;
        /// <summary>
        /// Maps names beginning with "$" to their last assigned value; only IsValueString fills it,
        /// and it lasts as long as the instance.
        /// </summary>
        private Dictionary<string, double> variables = null;

        /// <summary>
        /// Operator found in a bracket; the numeric values only label the cases, handleOperator
        /// maps '+', '-', '*', '/', '&gt;', '&lt;', '=' and '&amp;' to them, and absent means the
        /// bracket holds a plain number.
        /// </summary>
        private enum kOperatorMode
        {
            absent = -1,
            plus = 0,
            minus = 1,
            mal = 2,
            div = 3,
            greater = 4,
            smaller = 5,
            equal = 6,
            and = 7
        }

        /// <summary>
        /// constructor
        /// </summary>
        public NoteroScripting(IDriveParameterSource parSrc)
        {
            paramsource = parSrc;
            // The variable store starts empty for each instance.
            variables = new Dictionary<string, double>();
        }

        /// <summary>
        /// Replaces contexts in a script specific for Notero with data and logic
        /// </summary>
        public bool RunScript(string script, out string outResult)
        {
            // The result is true unless the script is null or empty or evaluation throws; a token
            // that is not an expression does not make it false.
            bool valid = true;
            outResult = "";
            if (string.IsNullOrEmpty(script))
            {
                return false;
            }
            try
            {
                // first split script into strings
                string[] strings = script.Split(new string[] { " "}, StringSplitOptions.RemoveEmptyEntries);
                // go thru all strings in script
                for (int i=0; i < strings.Length; i++)
                {
                    // Each token is evaluated on its own, so an expression must contain no spaces;
                    // for example "(2*3) x ($a:=(1+1))" yields "%6 %2", because "x" has no bracket
                    // and contributes only a space.
                    string s = strings[i];
                    if (IsValueString(s, out string variable, out double dv))
                    { // add value
                        // dv is formatted with the current culture here, unlike the invariant
                        // formatting used inside the evaluator, so the decimal separator in
                        // outResult depends on the thread culture.
                        outResult += "%" + dv.ToString();
                    }
                    else
                    {
                        outResult += " ";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from evaluation, such as an overflow in Convert.ToInt32 for '&',
                // ends the whole run; outResult keeps what was appended before it.
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// calculates the value of a string like "(12.34+(2*3))", saves this value in val. Returns true if result is a value.
        /// A leading "($name:=" saves the result as variable $name
        /// </summary>
        private bool IsValueString(string ss, out string var, out double val)
        {
            // b counts '(' and e counts ')'; only their totals are compared, so their order is not
            // checked here.
            int b = 0, e = 0;
            double? db;
            string s, calc, value;
            int ix, start, length;
            bool exists;

            var = null;
            val = 0d;
            if (string.IsNullOrEmpty(ss))
            {
                return false;
            }
            s = string.Empty;
            // count the brackets, they have to match
            for (int i = 0; i < ss.Length; i++)
            {
                if (ss[i] == '(')
                {
                    b++;
                }
                else if (ss[i] == ')')
                {
                    e++;
                }
            }
            if (b != e)
            {
                return false;
            }
            calc = string.Empty;
            // remove all whitespaces
            s = string.Join("", ss.Split((string[])null, StringSplitOptions.RemoveEmptyEntries));
            // check for a variable setup
            ix = s.IndexOf(":=");
            // ":=" at position 0 is not an assignment. For "($x:=(2*3))" ix is 3, and the name
            // "($x" loses its bracket and becomes "$x"; a name without a leading "$" is still
            // evaluated but not stored.
            if (ix > 0)
            {
                string name = s.Substring(0, ix);
                if (!string.IsNullOrEmpty(name))
                {
                    if (name.StartsWith("("))
                    {
                        name = name.Substring(1, ix - 1);
                    }
                    if (name.StartsWith("$"))
                    {
                        var = name;
                    }
                }
                ix += ":=".Length;
                // The prefix is cut off together with its "(", so one "(" is added back to keep
                // the brackets balanced: "(2*3))" becomes "((2*3))".
                s = "(" + s.Substring(ix, s.Length - ix);
            }
            // replace known variables by their values
            foreach (KeyValuePair<string, double> kvp in variables)
            {
                // Variables are replaced as plain text, formatted invariantly so handleOperator
                // can parse them; a variable must still sit inside brackets, e.g. "($a)" becomes
                // "(2)" when $a is 2, while a bare "$a" has no bracket and is rejected.
                s = s.Replace(kvp.Key, kvp.Value.ToString(CultureInfo.InvariantCulture));
            }
            // Conditions and parameter contexts are expanded before the arithmetic, so their
            // values take part in the bracket reduction.
            s = HandleCompressString(s);
            // calculate the innermost brackets one by one
            for (int i = 0; i < b; i++)
            {
                calc = GetInnerBracket(s, out start, out length);
                if (string.IsNullOrEmpty(calc))
                {
                    // An empty bracket result, for example after the string was emptied, skips the
                    // pass and leaves val unchanged, possibly at 0.
                    continue;
                }
                db = handleOperator(calc);
                if (!db.HasValue)
                {
                    // One bracket that cannot be evaluated rejects the whole token.
                    return false;
                }
                val = db.Value;
                s = s.Remove(start, length);
                // db.ToString() uses the current culture, so a decimal comma is turned back into a
                // dot for the invariant parse in the next pass.
                value = db.ToString().Replace(',', '.');
                s = s.Insert(start, value);
            }
            // Without any bracket the token is not an expression, even if it is a number.
            if (b == 0)
            {
                return false;
            }
            if (var == null)
            {
                return true;
            }
            // its a variable , add it to the list
            exists = false;
            // Assigning an existing name overwrites its value; a new name is added below.
            foreach (KeyValuePair<string, double> kvp in variables)
            {
                // check if exists
                if (kvp.Key == var)
                {
                    variables[var] = val;
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                // add it
                variables.Add(var, val);
            }
            return true;
        }

        /// <summary>
        /// returns the last innermost bracket "(...)" of a string with its start and length
        /// </summary>
        private string GetInnerBracket(string a, out int start, out int length)
        {
            string bracket = string.Empty;
            // Scans left to right; each ')' pairs with the latest '(' seen since the previous ')',
            // and lastOpen is reset so that a second ')' in a row records nothing.
            int open = -1, close = -1, lastOpen = -1, len = 0;
            start = -1;
            length = -1;
            if (string.IsNullOrEmpty(a))
            {
                return bracket;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] == '(')
                {
                    lastOpen = i;
                }
                else if (a[i] == ')')
                {
                    close = i;
                    open = lastOpen;
                    lastOpen = -1;
                }
                // Every completed pair overwrites the previous one, so the last wins: in
                // "((1+2)*(3+4))" the result is "(3+4)" with start 7 and length 5. With no pair
                // the result is empty and start and length stay -1.
                if (open >= 0 && close >= 1)
                {
                    len = close - open + 1;
                    bracket = a.Substring(open, len);
                    start = open;
                    length = len;
                    close = -1;
                    open = -1;
                }
            }
            return bracket;
        }

        /// <summary>
        /// Calculate "(12.34+23.45)" etc.
        /// </summary>
        private double? handleOperator(string a)
        {
            double? d;
            double val1 = 0d;
            double val2 = 0d;
            int i;
            // The search starts at index 2 because index 0 is '(' and index 1 may be a leading
            // sign, so "(-2-3)" finds the minus at 3 and gives -5. The first operator after that
            // wins, so "(1+2+3)" leaves "2+3" as the second operand, which fails to parse and
            // yields null.
            kOperatorMode mode = kOperatorMode.absent;
            if (string.IsNullOrEmpty(a))
            {
                return null;
            }
            // first find operator
            for (i = 2; i < a.Length; i++)
            {
                // case +-*/<>=&
                switch (a[i])
                {
                    case '+':
                        mode = kOperatorMode.plus;
                        break;
                    case '-':
                        mode = kOperatorMode.minus;
                        break;
                    case '*':
                        mode = kOperatorMode.mal;
                        break;
                    case '/':
                        mode = kOperatorMode.div;
                        break;
                    case '>':
                        mode = kOperatorMode.greater;
                        break;
                    case '<':
                        mode = kOperatorMode.smaller;
                        break;
                    case '=':
                        mode = kOperatorMode.equal;
                        break;
                    case '&':
                        mode = kOperatorMode.and;
                        break;
                    default:
                        // not a valid operator
                        mode = kOperatorMode.absent;
                        break;

                }
                // operator found , break loop
                if (mode != kOperatorMode.absent) break;
            }
            char[] cSplit = new char[] { '(', ')' };
            // Trim removes all brackets at both ends, which puts the operator at i - 1 in ab.
            // Substring(0, i - 1) is then the first operand and Substring(i) the second, e.g.
            // "(2*3)" gives "2" and "3". The second operand may carry its own sign: "(2--3)" gives
            // 5.
            string ab = a.Trim(cSplit);
            if (mode != kOperatorMode.absent)
            {
                // try to convert and calc
                if (!double.TryParse(ab.Substring(0, i - 1), (NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint), CultureInfo.InvariantCulture, out val1)) return null;
                // Only a sign and a decimal point are allowed, so thousands separators, exponents
                // and surrounding whitespace make the parse fail and the result null.
                if (!double.TryParse(ab.Substring(i), (NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint), CultureInfo.InvariantCulture, out val2)) return null;
                // now check where the mode pointer went
                if (mode == kOperatorMode.plus)
                {
                    d = (val1 + val2);
                }
                else if (mode == kOperatorMode.minus)
                {
                    d = (val1 - val2);
                }
                else if (mode == kOperatorMode.mal)
                {
                    d = (val1 * val2);
                }
                else if (mode == kOperatorMode.div)
                {
                    // Double division does not throw on a zero divisor; it gives an infinity or
                    // NaN.
                    d = (val1 / val2);
                }
                else if (mode == kOperatorMode.greater)
                {
                    // Comparisons yield 1 for true and 0 for false, which HandleCondition tests
                    // with > 0.
                    d = ((val1 > val2) ? 1d : 0d);
                }
                else if (mode == kOperatorMode.smaller)
                {
                    d = ((val1 < val2) ? 1d : 0d);
                }
                else if (mode == kOperatorMode.equal)
                {
                    // Equality is exact on doubles.
                    d = (((val1 == val2)) ? 1d : 0d);
                }
                else if (mode == kOperatorMode.and)
                {
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so
                    // "(2.5&3)" gives 2 & 3 = 2; values outside the int range throw.
                    int i1 = Convert.ToInt32(val1);
                    int i2 = Convert.ToInt32(val2);
                    d = (double)((i1) & (i2));
                }
                else
                {
                    d = null;
                }
            }
            else
            {
                // its a plain Number string "(123.45)" to be returned as result
                if (!double.TryParse(ab, (NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint), CultureInfo.InvariantCulture, 
                    out double l)) return null;
                // A bracket with no operator must parse as one number, e.g. "(-4.5)".
                d = l;
            }
            return d;
        }

        /// <summary>
        /// Replaces a parameter context "p.Value[group.index]" with the property of the parameter,
        /// or writes a value to the parameter with "#val:[group.index:value]"
        /// </summary>
        private string Context(string a, string b, int c, ref bool valid)
        {
            // a is the keyword, b the whole expression and c the keyword's index; the bracket text
            // after c is "group.index" for reads and "group.index:value" for writes.
            int bracketOpen = -1;
            int bracketClose = -1;
            string result;
            string content;
            int group = 0;
            int index = 0;
            double dv = 0d;
            bool parsed = false;
            ParameterViewModel pvm;
            object val;

            // valid stays false when the string was rewritten, which makes HandleCompressString
            // run another pass; each return that hands back b unchanged sets it to true.
            valid = false;
            bracketOpen = b.IndexOf('[', c);
            bracketClose = b.IndexOf(']', c);
            if (bracketOpen < 0 || bracketClose < 1)
            {
                valid = true;
                return b;
            }
            result = string.Empty;
            // The content lies between the first '[' and the first ']' found from c on.
            content = b.Substring(bracketOpen + 1, bracketClose - 1 - bracketOpen);
            try
            {
                if (a.StartsWith("p."))
                {
                    // read context group.index
                    string[] parts = content.Split(new char[] { '.' });
                    if (parts.Length < 2)
                    {
                        valid = true;
                        return b;
                    }
                    // "p.Value[3.7]" gives group 3 and index 7; non-integer parts throw, are
                    // logged below and leave the string unchanged.
                    group = Convert.ToInt32(parts[0]);
                    index = Convert.ToInt32(parts[1]);
                }
                else if (a.StartsWith("#"))
                {
                    // write context group.index:value
                    string[] parts = new string[] { string.Empty, string.Empty };
                    int dot = content.IndexOf('.');
                    if (dot < 1)
                    {
                        valid = true;
                        return b;
                    }
                    parts[0] = content.Substring(0, dot);
                    parts[1] = content.Substring(dot + 1);
                    group = Convert.ToInt32(parts[0]);
                    parts = parts[1].Split(new char[] { ':' });
                    if (parts.Length < 2)
                    {
                        valid = true;
                        return b;
                    }
                    index = Convert.ToInt32(parts[0]);
                    // "#val:[3.7:1.5]" gives group 3, index 7 and dv 1.5; a value that does not
                    // parse leaves parsed false, and then no write happens.
                    parsed = double.TryParse(parts[1], NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dv);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Error in NoteroContext by converting param " + b + " , error is " + ex.Message);
                valid = true;
                return b;
            }
            // get param
            pvm = paramsource.GetParameterViewModel(group, index);
            // A parameter that cannot be found leaves the string as it is.
            if (pvm == null)
            {
                valid = true;
                return b;
            }
            if (a.StartsWith("p."))
            {
                if (a == "p.Value")
                {
                    val = pvm.Parameter.Value;
                }
                else if (a == "p.Min")
                {
                    val = pvm.Parameter.Min;
                }
                else if (a == "p.Max")
                {
                    val = pvm.Parameter.Max;
                }
                else if (a == "p.Def")
                {
                    val = pvm.Parameter.DefaultValue;
                }
                else if (a == "p.Unit")
                {
                    val = pvm.Parameter.Unit;
                }
                else
                {
                    val = null;
                }
                // replace the context by the value
                result = b.Remove(c, bracketClose + 1 - c);
                result = result.Insert(c, val.ToString());
            }
            else if (a.StartsWith("#") && parsed)
            {
                try
                {
                    // Parameters implementing IDriveParameterPropEdit get their limits, default
                    // and unit through its setters, while the value is assigned directly; "#ix:"
                    // has no case here.
                    if (pvm.Parameter is IDriveParameterPropEdit)
                    {
                        IDriveParameterPropEdit propEdit = pvm.Parameter as IDriveParameterPropEdit;
                        if (propEdit == null)
                        {
                            return b;
                        }
                        if (a == "#val:")
                        {
                            pvm.Parameter.Value = dv;
                        }
                        else if (a == "#min:")
                        {
                            propEdit.SetMin(dv);
                        }
                        else if (a == "#max:")
                        {
                            propEdit.SetMax(dv);
                        }
                        else if (a == "#def:")
                        {
                            propEdit.SetDefault(dv);
                        }
                        else if (a == "#uni:")
                        {
                            propEdit.SetUnitId(Convert.ToInt32(dv));
                        }
                    }
                    else
                    {
                        // Any other parameter is written only if it is a DriveParameter, through
                        // its properties; here "#ix:" sets DisplayDecimals.
                        DriveParameter driveParameter = pvm.Parameter as DriveParameter;
                        if (driveParameter == null)
                        {
                            valid = true;
                            return b;
                        }
                        if (a == "#val:")
                        {
                            driveParameter.Value = dv;
                        }
                        else if (a == "#min:")
                        {
                            driveParameter.Min = dv;
                        }
                        else if (a == "#max:")
                        {
                            driveParameter.Max = dv;
                        }
                        else if (a == "#def:")
                        {
                            driveParameter.DefaultValue = dv;
                        }
                        else if (a == "#uni:")
                        {
                            // Convert.ToInt32 rounds dv to the nearest integer, ties to even.
                            driveParameter.UnitId = Convert.ToInt32(dv);
                        }
                        else if (a == "#ix:")
                        {
                            driveParameter.DisplayDecimals = Convert.ToInt32(dv);
                        }
                    }
                }
                catch (Exception ex)
                {
                    valid = true;
                    Logger.Instance.Error("Error in NoteroContext by setting param " + a + " , error is " + ex.Message);
                }
            }
            // Commas from culture-dependent formatting become dots so handleOperator can parse the
            // values; this applies to the whole string.
            result = result.Replace(',', '.');
            return result;
        }

        /// <summary>
        /// evaluates a condition "#if[cond]" and returns the text behind "#then" if it is true, else an empty string
        /// </summary>
        private string HandleCondition(string a, int b, ref bool valid)
        {
            int bracketOpen = -1;
            int bracketClose = -1;
            string result;
            string condition;
            double? calc;
            int start;

            // a is the whole expression and b the index of "#if"; the first bracket after b holds
            // one comparison or operation, evaluated by handleOperator.
            valid = false;
            bracketOpen = a.IndexOf('[', b);
            bracketClose = a.IndexOf(']', b);
            if (bracketOpen < 0 || bracketClose < 1)
            {
                valid = true;
                return a;
            }
            condition = a.Substring(bracketOpen + 1, bracketClose - 1 - bracketOpen);
            // The condition is wrapped in brackets so that handleOperator sees a form like
            // "(3>2)".
            calc = handleOperator("(" + condition + ")");
            if (!calc.HasValue)
            {
                valid = true;
                return a;
            }
            // Any positive result counts as true and keeps only the text after the "#then" that
            // follows the condition, so "x#if[3>2]#then(4+1)" becomes "(4+1)". A false result
            // empties the string, and in both cases valid stays false so another pass runs.
            if (calc > 0d)
            {
                start = a.IndexOf("#then", bracketClose) + "#then".Length;
                result = a.Substring(start);
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// replaces one by one every condition and parameter context until nothing is left to replace, returns the final string
        /// </summary>
        private string HandleCompressString(string result)
        {
            bool valid;
            string compressedString;
            int ix_variable;

            compressedString = string.Empty;
            // Without a parameter source the expression collapses to an empty string, so
            // IsValueString finds no bracket and reports 0 for any bracketed token.
            if (paramsource is null)
            {
                return compressedString;
            }
            ix_variable = 0;
            compressedString = result;
            valid = false;
            // Each pass sets valid to true and then handles at most the first occurrence of each
            // keyword, in a fixed order: the condition, the five reads, then the six writes. A
            // call that rewrites the string sets valid to false and one that leaves it unchanged
            // sets it to true, so the last such call in a pass decides whether another pass runs.
            while (!valid)
            {
                valid = true;
                ix_variable = compressedString.IndexOf("#if");
                // Only matches after index 0 are handled, so a keyword at the very start of the
                // string is skipped.
                if (ix_variable > 0)
                {
                    compressedString = HandleCondition(compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("p.Value");
                if (ix_variable > 0)
                {
                    compressedString = Context("p.Value", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("p.Min");
                if (ix_variable > 0)
                {
                    compressedString = Context("p.Min", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("p.Max");
                if (ix_variable > 0)
                {
                    compressedString = Context("p.Max", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("p.Def");
                if (ix_variable > 0)
                {
                    compressedString = Context("p.Def", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("p.Unit");
                if (ix_variable > 0)
                {
                    compressedString = Context("p.Unit", compressedString, ix_variable, ref valid);
                }
                // Writes are handled after reads, and a write empties the string, so the later
                // checks in the same pass find nothing.
                ix_variable = compressedString.IndexOf("#val:");
                if (ix_variable > 0)
                {
                    compressedString = Context("#val:", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("#min:");
                if (ix_variable > 0)
                {
                    compressedString = Context("#min:", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("#max:");
                if (ix_variable > 0)
                {
                    compressedString = Context("#max:", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("#def:");
                if (ix_variable > 0)
                {
                    compressedString = Context("#def:", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("#uni:");
                if (ix_variable > 0)
                {
                    compressedString = Context("#uni:", compressedString, ix_variable, ref valid);
                }
                ix_variable = compressedString.IndexOf("#ix:");
                if (ix_variable > 0)
                {
                    compressedString = Context("#ix:", compressedString, ix_variable, ref valid);
                }
            }
            return compressedString;
        }

        /// <summary>
        /// returns all saved variables with their values, one per line
        /// </summary>
        private string GetVariablesString()
        {
            // Builds one "name%value" line per stored variable in dictionary order, with values in
            // the current culture, e.g. "$a%2".
            StringBuilder stringBuilder = new StringBuilder();
            foreach (KeyValuePair<string, double> entry in variables)
            {
                stringBuilder.Append(entry.Key);
                stringBuilder.Append("%");
                stringBuilder.Append(entry.Value.ToString());
                stringBuilder.Append(Environment.NewLine);
            }
            return stringBuilder.ToString();
        }
    }
}

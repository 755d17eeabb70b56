/*
 * Renders a DbCommand as one string for logging. With no parameters it returns the command text
 * alone. Otherwise it returns the text, then commandParamsDelimiter, then name/value pairs joined
 * by paramDelimiter, with paramValueDelimiter inside each pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Pelneto.Extensions;

namespace Pelneto.Log
{
    public static class LogFormatter
    {
        public static string FormatDbCommand(DbCommand cmd, string commandParamsDelimiter = "\n", string paramDelimiter = ",", string paramValueDelimiter = "=")
        {
            Preconditions.CheckNotNull(cmd, "cmd");
            // With zero parameters no delimiter is appended, so the result has no trailing
            // separator.
            if (cmd.Parameters.Count < 1)
            {
                return cmd.CommandText;
            }
            Dictionary<string, string> paramList = new Dictionary<string, string>();
            foreach (DbParameter p in cmd.Parameters)
            {
                string value = string.Empty;
                // The value text depends on DbType. String, Xml, fixed-length string, date and
                // time kinds are quoted. Binary and Object become a placeholder word. Other types
                // use ToString. A null Value prints as null.
                switch (p.DbType)
                {
                    case DbType.String:
                    case DbType.Xml:
                        value = "'" + (p.Value?.ToString() ?? "null") + "'";
                        break;
                    case DbType.Binary:
                        value = "binary";
                        break;
                    case DbType.Object:
                        value = "object";
                        break;
                    case DbType.Date:
                        value = "'" + (p.Value?.ToString() ?? "null") + "'";
                        break;
                    case DbType.Time:
                        value = "'" + (p.Value?.ToString() ?? "null") + "'";
                        break;
                    case DbType.StringFixedLength:
                        value = "'" + (p.Value?.ToString() ?? "null") + "'";
                        break;
                    case DbType.DateTime2:
                        value = "'" + (p.Value?.ToString() ?? "null") + "'";
                        break;
                    case DbType.DateTimeOffset:
                        value = "'" + (p.Value?.ToString() ?? "null") + "'";
                        break;
                    case DbType.AnsiString:
                    case DbType.AnsiStringFixedLength:
                        break;
                    default:
                        value = p.Value?.ToString() ?? "null";
                        break;
                }
                // Dictionary.Add throws ArgumentException when two parameters share a name, so
                // parameter names must be unique.
                paramList.Add(p.ParameterName, value);
            }
            var logParameters = new List<string>(paramList.Count);
            foreach (string pname in paramList.Keys)
            {
                logParameters.Add(pname + paramValueDelimiter + paramList[pname]);
            }
            // With the defaults, @id Int32 5 and @n String "abc" produce the command text, a
            // newline, then pairs such as @id=5 and @n='abc' joined by a comma.
            return cmd.CommandText + commandParamsDelimiter + string.Join(paramDelimiter, logParameters);
        }
    }
}

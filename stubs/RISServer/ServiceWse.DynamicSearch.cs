// In-process stand-in for the RIS application server: dynamic worklist searches. A dynamic
// search is a WORKLIST_SPEC row made by the search editor, whose DYNAMIC_WORKLIST_CONFIG row keeps
// the criteria as XML (field, operator, value); here they become the worklist's filter over the
// SITE_WORKLIST columns, and the "SQL" of a worklist is that filter as a query text.
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        private const string WorklistQueryStart = "SELECT * FROM ";

        /// <summary>The filter of a worklist spec row: its own, or the one its dynamic search's criteria make.</summary>
        protected static string WorklistFilterExpression(DataRow aSpec)
        {
            if (aSpec == null)
                return null;
            string expression = ServerDatabase.Value(aSpec, "FILTER_EXPRESSION") as string;
            if (!string.IsNullOrEmpty(expression))
                return expression;
            object configKey = ServerDatabase.Value(aSpec, "DYNAMIC_WL_CONFIG_KEY");
            DataRow config = configKey != null
                ? Db.FindByKey("DYNAMIC_WORKLIST_CONFIG", configKey)
                : Db.Find("DYNAMIC_WORKLIST_CONFIG", "WORKLIST_NAME", ServerDatabase.Value(aSpec, "WORKLIST_NAME")).FirstOrDefault();
            string criteria = ServerDatabase.Value(config, "WORKLIST_CONFIG_DATA") as string;
            return string.IsNullOrEmpty(criteria) ? null : DynamicSearchExpression(criteria, Db.Table("SITE_WORKLIST"));
        }

        /// <summary>
        /// The criteria XML of a dynamic search (DynamicSearch/Criterion elements with Field,
        /// Operator and Value) as a DataTable filter; all criteria must hold.
        /// </summary>
        protected static string DynamicSearchExpression(string aCriteriaXml, DataTable aTable)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(aCriteriaXml);
            StringBuilder expression = new StringBuilder();
            foreach (XmlElement criterion in document.DocumentElement.GetElementsByTagName("Criterion"))
            {
                string field = criterion.GetAttribute("Field");
                string op = criterion.GetAttribute("Operator").ToUpperInvariant();
                string value = criterion.GetAttribute("Value");
                if (expression.Length > 0)
                    expression.Append(" AND ");
                if (aTable == null || !aTable.Columns.Contains(field))
                {
                    expression.Append("1 = 0");
                    continue;
                }
                string column = "[" + field.Replace("]", "\\]") + "]";
                Type type = aTable.Columns[field].DataType;
                switch (op)
                {
                    case "IS NULL":
                    case "IS NOT NULL":
                        expression.Append(column).Append(' ').Append(op);
                        break;
                    case "LIKE":
                        string pattern = value.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]");
                        expression.Append("CONVERT(").Append(column).Append(", 'System.String') LIKE '%").Append(pattern.Replace("%", "[%]")).Append("%'");
                        break;
                    case "=":
                    case "<>":
                    case "<":
                    case ">":
                    case "<=":
                    case ">=":
                        expression.Append(column).Append(' ').Append(op).Append(' ').Append(Literal(value, type));
                        break;
                    default:
                        throw new ArgumentException("Unknown condition " + op + " for " + field);
                }
            }
            return expression.ToString();
        }

        private static string Literal(string aValue, Type aType)
        {
            decimal number;
            DateTime date;
            if ((aType == typeof(decimal) || aType == typeof(int) || aType == typeof(long) || aType == typeof(double))
                && decimal.TryParse(aValue, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture);
            if (aType == typeof(DateTime) && DateTime.TryParse(aValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                return "#" + date.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
            return "'" + aValue.Replace("'", "''") + "'";
        }

        /// <summary>
        /// The rows a worklist query (as GetWorklistSQL writes it: SELECT * FROM table [WHERE
        /// filter]) takes; null when the text is no such query.
        /// </summary>
        protected static DataRow[] QueryRows(string aQuery)
        {
            if (aQuery == null || !aQuery.StartsWith(WorklistQueryStart, StringComparison.OrdinalIgnoreCase))
                return null;
            string rest = aQuery.Substring(WorklistQueryStart.Length).Trim();
            int where = rest.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase);
            string table = where < 0 ? rest : rest.Substring(0, where).Trim();
            DataTable t = Db.Table(table);
            if (t == null)
                return null;
            return where < 0 ? t.Rows.Cast<DataRow>().ToArray() : t.Select(rest.Substring(where + " WHERE ".Length));
        }
    }
}

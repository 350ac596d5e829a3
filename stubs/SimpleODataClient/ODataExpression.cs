// Stand-in for Simple.OData.Client's expression translation: turns a lambda over an entity into OData v4
// filter text (comparisons, and/or/not, member paths, values captured from the caller, and the string
// functions contains/startswith/endswith) and formats values as OData literals.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;

namespace Simple.OData.Client
{
    internal static class ODataExpression
    {
        /// <summary>
        /// This stub translates only comparisons, and/or, not, member paths, captured values and
        /// the string methods Contains, StartsWith and EndsWith. Simple.OData.Client also
        /// translates arithmetic operators and further functions, such as ToLower, Length and the
        /// date parts.
        /// </summary>
        public static string Format(Expression expression, ParameterExpression entity)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.AndAlso:
                    return Binary((BinaryExpression)expression, "and", entity);
                case ExpressionType.OrElse:
                    return Binary((BinaryExpression)expression, "or", entity);
                case ExpressionType.Equal:
                    return Binary((BinaryExpression)expression, "eq", entity);
                case ExpressionType.NotEqual:
                    return Binary((BinaryExpression)expression, "ne", entity);
                case ExpressionType.GreaterThan:
                    return Binary((BinaryExpression)expression, "gt", entity);
                case ExpressionType.GreaterThanOrEqual:
                    return Binary((BinaryExpression)expression, "ge", entity);
                case ExpressionType.LessThan:
                    return Binary((BinaryExpression)expression, "lt", entity);
                case ExpressionType.LessThanOrEqual:
                    return Binary((BinaryExpression)expression, "le", entity);
                case ExpressionType.Not:
                    return "not (" + Format(((UnaryExpression)expression).Operand, entity) + ")";
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.Quote:
                    return Format(((UnaryExpression)expression).Operand, entity);
            }
            if (UsesEntity(expression, entity))
            {
                MethodCallExpression call = expression as MethodCallExpression;
                if (call != null && call.Method.DeclaringType == typeof(string) && call.Object != null && call.Arguments.Count == 1)
                {
                    string name = call.Method.Name.ToLowerInvariant();
                    if (name == "contains" || name == "startswith" || name == "endswith")
                    {
                        return name + "(" + Format(call.Object, entity) + "," + Format(call.Arguments[0], entity) + ")";
                    }
                }
                return string.Join("/", MemberPath(expression, entity));
            }
            return Literal(Expression.Lambda(expression).Compile().DynamicInvoke());
        }

        /// <summary>
        /// The property names from the entity to the member, e.g. x.A.B gives A, B.
        /// </summary>
        public static List<string> MemberPath(Expression expression, ParameterExpression entity)
        {
            List<string> path = new List<string>();
            while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
            {
                expression = ((UnaryExpression)expression).Operand;
            }
            while (expression is MemberExpression)
            {
                MemberExpression member = (MemberExpression)expression;
                path.Insert(0, member.Member.Name);
                expression = member.Expression;
            }
            if (expression != entity)
            {
                throw new NotSupportedException("Not an OData member path: " + expression);
            }
            return path;
        }

        public static string Literal(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string || value is char || value is Enum)
            {
                return "'" + value.ToString().Replace("'", "''") + "'";
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                return (date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Local) : date).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
            }
            if (value is DateTimeOffset)
            {
                return ((DateTimeOffset)value).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
            }
            if (value is Guid)
            {
                return value.ToString();
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static string Binary(BinaryExpression expression, string op, ParameterExpression entity)
        {
            string left = Format(expression.Left, entity);
            string right = Format(expression.Right, entity);
            if (op == "and" || op == "or")
            {
                return "(" + left + ") " + op + " (" + right + ")";
            }
            return left + " " + op + " " + right;
        }

        private static bool UsesEntity(Expression expression, ParameterExpression entity)
        {
            while (expression != null)
            {
                if (expression == entity)
                {
                    return true;
                }
                if (expression is MemberExpression)
                {
                    expression = ((MemberExpression)expression).Expression;
                }
                else if (expression is MethodCallExpression)
                {
                    expression = ((MethodCallExpression)expression).Object;
                }
                else if (expression is UnaryExpression)
                {
                    expression = ((UnaryExpression)expression).Operand;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
    }
}

// Stand-in for Simple.OData.Client's bound client: builds the request URI of a query or function call
// ($filter, $top, $skip, nested $expand, function parameters), sends it, and reads the JSON answer
// ({"value": [...]} or a single entity) into T.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Simple.OData.Client
{
    internal class BoundClient<T> : IBoundClient<T> where T : class
    {
        private readonly ODataClient mClient;
        private readonly string mCollection;
        private readonly List<string> mFilters = new List<string>();
        private readonly ExpandNode mExpand = new ExpandNode();
        private int? mTop;
        private int? mSkip;
        private string mFunction;
        private readonly List<KeyValuePair<string, object>> mParameters = new List<KeyValuePair<string, object>>();

        public BoundClient(ODataClient client, string collection)
        {
            mClient = client;
            mCollection = collection;
        }

        public IBoundClient<T> Filter(Expression<Func<T, bool>> expression)
        {
            mFilters.Add(ODataExpression.Format(expression.Body, expression.Parameters[0]));
            return this;
        }

        public IBoundClient<T> Top(int count)
        {
            mTop = count;
            return this;
        }

        public IBoundClient<T> Skip(int count)
        {
            mSkip = count;
            return this;
        }

        public IBoundClient<T> Expand(Expression<Func<T, object>> expression)
        {
            ExpandNode node = mExpand;
            foreach (string member in ODataExpression.MemberPath(expression.Body, expression.Parameters[0]))
            {
                node = node.Child(member);
            }
            return this;
        }

        public IBoundClient<T> Function(string functionName)
        {
            mFunction = functionName;
            return this;
        }

        /// <summary>
        /// The function's parameters, from the properties of an object (e.g. an anonymous one).
        /// </summary>
        public IBoundClient<T> Set(object value)
        {
            foreach (PropertyInfo property in value.GetType().GetProperties())
            {
                mParameters.Add(new KeyValuePair<string, object>(property.Name, property.GetValue(value, null)));
            }
            return this;
        }

        public async Task<IEnumerable<T>> FindEntriesAsync()
        {
            string body = await mClient.GetAsync(BuildUri()).ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(body))
            {
                return new List<T>();
            }
            JToken json = JToken.Parse(body);
            JToken values = json is JObject && ((JObject)json)["value"] is JArray ? ((JObject)json)["value"] : json;
            if (values is JArray)
            {
                return values.ToObject<List<T>>();
            }
            return new List<T> { values.ToObject<T>() };
        }

        public async Task<T> FindEntryAsync()
        {
            if (mTop == null)
            {
                mTop = 1;
            }
            return (await FindEntriesAsync().ConfigureAwait(false)).FirstOrDefault();
        }

        internal string BuildUri()
        {
            StringBuilder uri = new StringBuilder(Uri.EscapeDataString(mCollection));
            if (mFunction != null)
            {
                uri.Append('/').Append(Uri.EscapeDataString(mFunction)).Append('(');
                uri.Append(string.Join(",", mParameters.Select(p => p.Key + "=" + Uri.EscapeDataString(ODataExpression.Literal(p.Value)))));
                uri.Append(')');
            }
            List<string> options = new List<string>();
            if (mFilters.Count > 0)
            {
                options.Add("$filter=" + Uri.EscapeDataString(string.Join(" and ", mFilters.Select(f => mFilters.Count > 1 ? "(" + f + ")" : f))));
            }
            if (mExpand.Children.Count > 0)
            {
                options.Add("$expand=" + Uri.EscapeDataString(mExpand.ToString()));
            }
            if (mSkip != null)
            {
                options.Add("$skip=" + mSkip.Value);
            }
            if (mTop != null)
            {
                options.Add("$top=" + mTop.Value);
            }
            if (options.Count > 0)
            {
                uri.Append('?').Append(string.Join("&", options));
            }
            return uri.ToString();
        }

        private class ExpandNode
        {
            public readonly List<KeyValuePair<string, ExpandNode>> Children = new List<KeyValuePair<string, ExpandNode>>();

            public ExpandNode Child(string name)
            {
                foreach (KeyValuePair<string, ExpandNode> child in Children)
                {
                    if (child.Key == name)
                    {
                        return child.Value;
                    }
                }
                ExpandNode node = new ExpandNode();
                Children.Add(new KeyValuePair<string, ExpandNode>(name, node));
                return node;
            }

            public override string ToString()
            {
                return string.Join(",", Children.Select(c => c.Value.Children.Count == 0 ? c.Key : c.Key + "($expand=" + c.Value + ")"));
            }
        }
    }
}

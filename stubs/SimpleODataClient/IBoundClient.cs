// Stand-in for Simple.OData.Client's IBoundClient: a query being built on one entity set.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Simple.OData.Client
{
    /// <summary>
    /// Unlike Simple.OData.Client's IBoundClient, this offers no OrderBy, Select or write calls.
    /// </summary>
    public interface IBoundClient<T> where T : class
    {
        IBoundClient<T> Filter(Expression<Func<T, bool>> expression);

        IBoundClient<T> Top(int count);

        IBoundClient<T> Skip(int count);

        IBoundClient<T> Expand(Expression<Func<T, object>> expression);

        IBoundClient<T> Function(string functionName);

        IBoundClient<T> Set(object value);

        Task<IEnumerable<T>> FindEntriesAsync();

        Task<T> FindEntryAsync();
    }
}

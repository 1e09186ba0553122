// Stands in for the cloud table client (Microsoft.WindowsAzure.MobileServices): a client holds one in-memory
// table per row type, inserts give each row the next Id, and queries are evaluated on the rows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceClient
    {
        readonly Dictionary<Type, object> _tables = new Dictionary<Type, object>();

        /// <summary>
        /// Both arguments are ignored here; the real client sends its table requests to the service
        /// at that URL.
        /// </summary>
        public MobileServiceClient(string applicationUrl, string applicationKey)
        {
        }

        public IMobileServiceTable<T> GetTable<T>()
        {
            lock (_tables)
            {
                if (!_tables.TryGetValue(typeof(T), out object table))
                    _tables[typeof(T)] = table = new MobileServiceTable<T>();
                return (IMobileServiceTable<T>)table;
            }
        }
    }

    public interface IMobileServiceTable<T>
    {
        Task InsertAsync(T instance);
        IMobileServiceTableQuery<T> Where(Func<T, bool> predicate);
    }

    public interface IMobileServiceTableQuery<T>
    {
        IMobileServiceTableQuery<T> OrderBy<TKey>(Func<T, TKey> keySelector);
        IMobileServiceTableQuery<T> OrderByDescending<TKey>(Func<T, TKey> keySelector);
        Task<List<T>> ToListAsync();
    }

    public class MobileServiceCollection<TTable, TCol>
    {
    }

    class MobileServiceTable<T> : IMobileServiceTable<T>
    {
        readonly List<T> _rows = new List<T>();

        public Task InsertAsync(T instance) => Task.Run(() =>
        {
            lock (_rows)
            {
                // Ids come from the row count here, whereas the real table gets each Id from the
                // service's reply.
                typeof(T).GetProperty("Id").SetValue(instance, _rows.Count + 1);
                _rows.Add(instance);
            }
        });

        public IMobileServiceTableQuery<T> Where(Func<T, bool> predicate) =>
            new TableQuery<T>(() => { lock (_rows) return _rows.Where(predicate).ToList(); });
    }

    class TableQuery<T> : IMobileServiceTableQuery<T>
    {
        readonly Func<IEnumerable<T>> _rows;

        public TableQuery(Func<IEnumerable<T>> rows) { _rows = rows; }

        public IMobileServiceTableQuery<T> OrderBy<TKey>(Func<T, TKey> keySelector) => new TableQuery<T>(() => _rows().OrderBy(keySelector));

        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Func<T, TKey> keySelector) => new TableQuery<T>(() => _rows().OrderByDescending(keySelector));

        public Task<List<T>> ToListAsync() => Task.Run(() => _rows().ToList());
    }
}

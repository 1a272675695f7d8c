// Stand-in for the SubSonic query calls the module makes: a query built from Select/From/Where/
// IsEqualTo, read as SQL, as a DataSet or as a collection of entities, over the host's connection.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using GalmelioDal;

namespace SubSonic
{
    public static class DB
    {
        public static SqlQuery Select(params string[] columns) => new SqlQuery(columns.Length == 0 ? "*" : string.Join(", ", columns));
    }

    public class SqlQuery
    {
        readonly string columns;
        string table, pendingColumn;
        readonly List<KeyValuePair<string, object>> conditions = new List<KeyValuePair<string, object>>();

        public SqlQuery(string columns) { this.columns = columns; }

        public SqlQuery From(string table) { this.table = table; return this; }
        public SqlQuery Where(string column) { pendingColumn = column; return this; }
        public SqlQuery IsEqualTo(object value) { conditions.Add(new KeyValuePair<string, object>(pendingColumn, value)); return this; }

        public string BuildSqlStatement() => "SELECT " + columns + " FROM " + table
            + (conditions.Any() ? " WHERE " + string.Join(" AND ", conditions.Select((c, i) => c.Key + " = @w" + i)) : "");

        DynamicParameters Parameters()
        {
            var ps = new DynamicParameters();
            for (int i = 0; i < conditions.Count; i++) ps.Add("w" + i, conditions[i].Value);
            return ps;
        }

        public DataSet ExecuteDataSet()
        {
            var set = new DataSet();
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
            using (var reader = db.ExecuteReader(BuildSqlStatement(), Parameters()))
            {
                var t = new DataTable();
                t.Load(reader);
                set.Tables.Add(t);
            }
            return set;
        }

        /// <summary>The rows as a collection class whose items are the table's entity.</summary>
        public T ExecuteAsCollection<T>() where T : IList, new()
        {
            var result = new T();
            var itemType = typeof(T).BaseType.GetGenericArguments()[0];
            using (var db = IdentDataConnection.DBFactory.OpenDbConnection())
                foreach (var row in db.Query(itemType, BuildSqlStatement(), Parameters())) result.Add(row);
            return result;
        }
    }
}

// Stand-in for the ServiceStack.OrmLite calls the module makes (no registry serves OrmLite here):
// a connection factory and Select/Save/GetLastInsertId over MariaDB, mapping a class to the table
// of its name and its properties to columns; Dapper does the row mapping.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Dapper;
using MySqlConnector;

namespace ServiceStack.OrmLite
{
    public class OrmLiteConnectionFactory
    {
        readonly string connectionString;
        public OrmLiteConnectionFactory(string connectionString) { this.connectionString = connectionString; }

        public IDbConnection OpenDbConnection()
        {
            var c = new MySqlConnection(connectionString);
            c.Open();
            return c;
        }
    }

    public static class OrmLiteExtensions
    {
        /// <summary>Rows of T's table that match a filter of ==, != (null included), && and ||.</summary>
        public static List<T> Select<T>(this IDbConnection db, Expression<Func<T, bool>> where)
        {
            var ps = new DynamicParameters();
            return db.Query<T>("SELECT * FROM " + typeof(T).Name + " WHERE " + Sql(where.Body, ps), ps).ToList();
        }

        static string Sql(Expression e, DynamicParameters ps)
        {
            var b = (BinaryExpression)e;
            if (b.NodeType == ExpressionType.AndAlso || b.NodeType == ExpressionType.OrElse)
                return "(" + Sql(b.Left, ps) + (b.NodeType == ExpressionType.AndAlso ? " AND " : " OR ") + Sql(b.Right, ps) + ")";
            var column = ((MemberExpression)Strip(b.Left)).Member.Name;
            var value = Expression.Lambda(Strip(b.Right)).Compile().DynamicInvoke();
            var equal = b.NodeType == ExpressionType.Equal;
            if (value == null) return column + (equal ? " IS NULL" : " IS NOT NULL");
            var name = "p" + ps.ParameterNames.Count();
            ps.Add(name, value);
            return column + (equal ? " = @" : " <> @") + name;
        }

        static Expression Strip(Expression e) => e is UnaryExpression u && u.NodeType == ExpressionType.Convert ? u.Operand : e;

        /// <summary>Inserts the object when its key is 0 (and sets the new key on it), else updates its row.</summary>
        public static bool Save<T>(this IDbConnection db, T obj)
        {
            var props = Columns(obj.GetType());
            var key = props.First(p => p.Name == "Id" || p.Name.StartsWith("Pk_"));
            var others = props.Where(p => p != key).ToList();
            if (Convert.ToInt64(key.GetValue(obj)) == 0)
            {
                db.Execute("INSERT INTO " + obj.GetType().Name + " (" + string.Join(", ", others.Select(p => p.Name))
                    + ") VALUES (" + string.Join(", ", others.Select(p => "@" + p.Name)) + ")", obj);
                key.SetValue(obj, Convert.ChangeType(db.GetLastInsertId(), key.PropertyType));
                return true;
            }
            db.Execute("UPDATE " + obj.GetType().Name + " SET " + string.Join(", ", others.Select(p => p.Name + " = @" + p.Name))
                + " WHERE " + key.Name + " = @" + key.Name, obj);
            return false;
        }

        public static long GetLastInsertId(this IDbConnection db) => db.ExecuteScalar<long>("SELECT LAST_INSERT_ID()");

        static List<PropertyInfo> Columns(Type t) =>
            t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite
                && (p.PropertyType.IsValueType || p.PropertyType == typeof(string))).ToList();
    }
}

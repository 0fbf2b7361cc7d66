/*
 * Generic table access for one entity type T whose simple properties are named like the table's
 * columns. Reads build SELECT text from the prefixed table name plus caller-written filter and
 * ORDER BY fragments, then map each row back to a new T through FromRow. Writes build their INSERT
 * or UPDATE column lists from the same property set that Columns yields. Values are bound through
 * MakeParam, and every write can run either on its own connection or inside a caller's
 * SqlTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Core.DataAccess
{
    /// <summary>
    /// 商城表的数据访问：实体类的属性与表的列同名（一个实体一张表、一个主键）；
    /// 查询条件与排序由调用者给出（与其它数据访问类的 GetDataList(sqlFilter, orderBy) 相同），值一律以参数传入。
    /// </summary>
    public class TableGateway<T> where T : new()
    {
        private readonly string table;
        private readonly string keyField;
        /// <summary>
        /// When true, Insert leaves the key column out and returns SCOPE_IDENTITY(). When false,
        /// the key is written like any other column and Insert returns 0.
        /// </summary>
        private readonly bool identityKey;

        public TableGateway(string tableName, string keyFieldName, bool identityKey = true)
        {
            this.table = DBConfig.Tb_Prefix + tableName;
            this.keyField = keyFieldName;
            this.identityKey = identityKey;
        }

        public string TableName { get { return table; } }

        private static string Where(string sqlFilter)
        {
            // A null or empty filter gives no WHERE clause, so the statement covers the whole
            // table.
            return string.IsNullOrEmpty(sqlFilter) ? "" : " WHERE " + sqlFilter;
        }

        private static string Order(string orderBy)
        {
            return string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy;
        }

        public DataTable GetDataList(string sqlFilter, string orderBy, params SqlParameter[] parms)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT * FROM " + table + Where(sqlFilter) + Order(orderBy), parms).Tables[0];
        }

        public DataTable GetDataList(int topN, string sqlFilter, string orderBy)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT TOP " + topN + " * FROM " + table + Where(sqlFilter) + Order(orderBy)).Tables[0];
        }

        /// <summary>
        /// 分页（va_Pager201301）
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Paging runs in the va_Pager201301 stored procedure, which receives the prefixed
            // table name, the key field and the raw filter and order text; a null filter or order
            // is sent as an empty string.
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.StoredProcedure, "va_Pager201301",
                SQLHelper.MakeInParam("@TableName", SqlDbType.NVarChar, table),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.NVarChar, sqlFilter ?? ""),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.NVarChar, keyField),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.NVarChar, orderBy ?? ""),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)).Tables[0];
        }

        /// <summary>
        /// Same query text as Exists; this returns the count, while Exists only tells whether it is
        /// above zero.
        /// </summary>
        public int GetDataListCnt(string sqlFilter, params SqlParameter[] parms)
        {
            return Convert.ToInt32(SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text,
                "SELECT COUNT(*) FROM " + table + Where(sqlFilter), parms));
        }

        public List<T> GetList(string sqlFilter, string orderBy, params SqlParameter[] parms)
        {
            List<T> list = new List<T>();
            foreach (DataRow dr in GetDataList(sqlFilter, orderBy, parms).Rows)
                list.Add(FromRow(dr));
            return list;
        }

        /// <summary>
        /// 按主键取实体；没有时返回一个空实体（主键为默认值）
        /// </summary>
        public T GetEntity(object key)
        {
            // No null is ever returned, so callers detect a miss by the key property still holding
            // its default, e.g. an int key of 0.
            DataTable dt = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT * FROM " + table + " WHERE " + keyField + "=@Key", MakeParam("@Key", key)).Tables[0];
            return dt.Rows.Count > 0 ? FromRow(dt.Rows[0]) : new T();
        }

        public T GetEntityBy(string field, object value)
        {
            // field goes into the SQL as written, so it must be a real column name; only the value
            // is a parameter. When several rows match, the first row returned is used.
            DataTable dt = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT * FROM " + table + " WHERE " + field + "=@Value", MakeParam("@Value", value)).Tables[0];
            return dt.Rows.Count > 0 ? FromRow(dt.Rows[0]) : new T();
        }

        public bool Exists(string sqlFilter, params SqlParameter[] parms)
        {
            return Convert.ToInt32(SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text,
                "SELECT COUNT(*) FROM " + table + Where(sqlFilter), parms)) > 0;
        }

        /// <summary>
        /// 插入实体，返回新主键（自增主键时）
        /// </summary>
        public int Insert(T entity, SqlTransaction trans = null)
        {
            // Example: for T with RID, Item_Name and Order_Index, keyField "RID" and identityKey
            // true, the loop builds INSERT INTO table(Item_Name,Order_Index)
            // VALUES(@Item_Name,@Order_Index);SELECT SCOPE_IDENTITY().
            List<string> cols = new List<string>();
            List<string> vals = new List<string>();
            List<SqlParameter> parms = new List<SqlParameter>();
            foreach (PropertyInfo p in Columns())
            {
                // The key match ignores case, so keyField "rid" still skips a property named RID.
                if (identityKey && string.Equals(p.Name, keyField, StringComparison.OrdinalIgnoreCase)) continue;
                cols.Add(p.Name);
                vals.Add("@" + p.Name);
                parms.Add(MakeParam("@" + p.Name, p.GetValue(entity, null)));
            }
            string sql = "INSERT INTO " + table + "(" + string.Join(",", cols.ToArray()) + ") VALUES(" + string.Join(",", vals.ToArray()) + ")";
            if (identityKey) sql += ";SELECT SCOPE_IDENTITY()";
            object id = trans == null
                ? SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql, parms.ToArray())
                : SQLHelper.ExecuteScalar(trans, CommandType.Text, sql, parms.ToArray());
            // SCOPE_IDENTITY() comes back as a decimal, hence Convert.ToInt32. A null or DBNull
            // result, or a table whose key is not an identity, yields 0.
            return identityKey && id != null && id != DBNull.Value ? Convert.ToInt32(id) : 0;
        }

        public bool Update(T entity, SqlTransaction trans = null)
        {
            List<string> sets = new List<string>();
            List<SqlParameter> parms = new List<SqlParameter>();
            object key = null;
            foreach (PropertyInfo p in Columns())
            {
                // The key is kept out of the SET list and used for the WHERE clause. If T has no
                // property matching keyField, key stays null; since =NULL never matches, nothing
                // is updated and the result is false.
                if (string.Equals(p.Name, keyField, StringComparison.OrdinalIgnoreCase)) { key = p.GetValue(entity, null); continue; }
                // Every non-key column is written, so properties left at default values overwrite
                // the stored ones; UpdateFields changes only the columns it is given.
                sets.Add(p.Name + "=@" + p.Name);
                parms.Add(MakeParam("@" + p.Name, p.GetValue(entity, null)));
            }
            parms.Add(MakeParam("@Key", key));
            string sql = "UPDATE " + table + " SET " + string.Join(",", sets.ToArray()) + " WHERE " + keyField + "=@Key";
            return (trans == null
                ? SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, parms.ToArray())
                : SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sql, parms.ToArray())) > 0;
        }

        /// <summary>
        /// 按条件更新若干列
        /// </summary>
        public int UpdateFields(string setClause, string sqlFilter, SqlTransaction trans, params SqlParameter[] parms)
        {
            // setClause is raw SQL such as "Status=@Status", with its values in parms. An empty
            // sqlFilter updates every row, and the return value is the number of rows changed.
            string sql = "UPDATE " + table + " SET " + setClause + Where(sqlFilter);
            return trans == null
                ? SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, parms)
                : SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sql, parms);
        }

        public bool Delete(object key, SqlTransaction trans = null)
        {
            // Goes through DeleteWhere with the key as a parameter, so true means at least one row
            // was removed.
            return DeleteWhere(keyField + "=@Key", trans, MakeParam("@Key", key)) > 0;
        }

        public int DeleteWhere(string sqlFilter, SqlTransaction trans, params SqlParameter[] parms)
        {
            // An empty filter drops the WHERE clause and deletes every row of the table.
            string sql = "DELETE FROM " + table + Where(sqlFilter);
            return trans == null
                ? SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, parms)
                : SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sql, parms);
        }

        /// <summary>
        /// Decides which properties count as columns: public instance properties with a getter and
        /// setter, no indexer, and a type that, after unwrapping Nullable, is primitive, string,
        /// decimal or DateTime. Lists or nested objects are never read or written by this class.
        /// </summary>
        private static IEnumerable<PropertyInfo> Columns()
        {
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanWrite || !p.CanRead || p.GetIndexParameters().Length > 0) continue;
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime))
                    yield return p;
            }
        }

        public static SqlParameter MakeParam(string name, object value)
        {
            // Picks the SQL type from the runtime value: int, short and long as Int; decimal,
            // double and float as Decimal; DateTime as DateTime; bool as Bit. Anything else,
            // including null, is sent as NVarChar.
            SqlDbType type = SqlDbType.NVarChar;
            if (value is int || value is short || value is long) type = SqlDbType.Int;
            else if (value is decimal || value is double || value is float) type = SqlDbType.Decimal;
            else if (value is DateTime) type = SqlDbType.DateTime;
            else if (value is bool) type = SqlDbType.Bit;
            return SQLHelper.MakeInParam(name, type, value);
        }

        public static T FromRow(DataRow dr)
        {
            T entity = new T();
            foreach (PropertyInfo p in Columns())
            {
                // Properties with no column of the same name, or whose column is DBNull, keep the
                // default they got from new T().
                if (!dr.Table.Columns.Contains(p.Name) || dr[p.Name] == DBNull.Value) continue;
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Strings use ToString, and other types go through Convert.ChangeType to the
                // underlying type, so an int? property receives an int. For example, a SQL int 7
                // becomes 7, and a numeric 12.50 read into a decimal property stays 12.50.
                p.SetValue(entity, t == typeof(string) ? dr[p.Name].ToString() : Convert.ChangeType(dr[p.Name], t), null);
            }
            return entity;
        }
    }
}

/*
 * Maps a class T to one database table through reflection and runs insert, update, delete, lookup,
 * count, sum and paging SQL on it. The constructor scans T's simple public properties through
 * Columns to choose the key and identity column. Every statement is built from those same
 * properties, with Column translating property names and Param typing values. Execute, Scalar and
 * Query are the only route to the database: a null transaction opens a connection from
 * ConnectionString, otherwise the call runs inside the caller's transaction. ToEntity reverses the
 * conversions ColumnValue applies when writing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// 单表数据访问的公共实现：实体的简单属性即表的列（按属性名）
    /// </summary>
    public class TableDAO<T> : DAOBase where T : class, new()
    {
        /// <summary>
        /// Tb_Prefix from the base class followed by the constructor's table name; every statement
        /// concatenates it directly.
        /// </summary>
        protected string TableName;
        /// <summary>
        /// Column used in the WHERE clause of Update, Delete, SetColumn, ExistsByID and GetEntity,
        /// and passed to the paging procedure.
        /// </summary>
        protected string KeyField;
        protected string NameField;
        /// <summary>表是否有自增列（整型键列，否则RID；插入时不写该列，返回新ID）</summary>
        protected bool KeyIsIdentity;
        /// <summary>
        /// Column left out of INSERT and read back through SCOPE_IDENTITY: the key when T has an
        /// int property of that name, otherwise RID.
        /// </summary>
        private string IdentityField;
        /// <summary>
        /// Built from the runtime type, so a derived class named X gives the prefix "DAL.X." for
        /// wrapped error messages.
        /// </summary>
        protected string CODE_PATH;

        public TableDAO(string table, string keyField, string nameField)
        {
            TableName = Tb_Prefix + table;
            KeyField = keyField;
            NameField = nameField;
            // Example: keyField "RID" on UnitDictInfo is an int property and becomes the identity
            // field; keyField "Shop_Code" on ShopDictInfo is a string, so this falls back to RID.
            IdentityField = Columns().Exists(p => p.Name == keyField && p.PropertyType == typeof(int)) ? keyField : "RID";
            // Identity handling is on only if T really has that property, so ShopDictInfo, which
            // has no RID, inserts every column and returns no new ID.
            KeyIsIdentity = Columns().Exists(p => p.Name == IdentityField);
            CODE_PATH = "DAL." + GetType().Name + ".";
        }

        #region 通用执行
        /// <summary>
        /// Returns the affected row count; with a transaction the statement commits or rolls back
        /// together with it.
        /// </summary>
        protected int Execute(string sql, SqlTransaction trans, params SqlParameter[] parms)
        {
            return trans == null ? SQLHelper.ExecuteNonQuery(ConnectionString, CommandType.Text, sql, parms)
                : SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sql, parms);
        }

        protected object Scalar(string sql, SqlTransaction trans, params SqlParameter[] parms)
        {
            return trans == null ? SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, parms)
                : SQLHelper.ExecuteScalar(trans, CommandType.Text, sql, parms);
        }

        /// <summary>
        /// Only the first result table is returned.
        /// </summary>
        protected DataTable Query(string sql, SqlTransaction trans, params SqlParameter[] parms)
        {
            return (trans == null ? SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql, parms)
                : SQLHelper.ExecuteDataset(trans, CommandType.Text, sql, parms)).Tables[0];
        }

        protected static SqlParameter Param(string name, object value)
        {
            // A null value is typed VarChar, and so is DBNull, which DbTypeOf does not list.
            return SQLHelper.MakeInParam("@" + name, DbTypeOf(value == null ? typeof(string) : value.GetType()), value);
        }

        private static SqlDbType DbTypeOf(Type t)
        {
            // Nullable types are unwrapped first, so int? maps the same as int.
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(int) || t.IsEnum) return SqlDbType.Int;
            if (t == typeof(long)) return SqlDbType.BigInt;
            if (t == typeof(short)) return SqlDbType.SmallInt;
            if (t == typeof(decimal) || t == typeof(double) || t == typeof(float)) return SqlDbType.Decimal;
            if (t == typeof(DateTime)) return SqlDbType.DateTime;
            if (t == typeof(bool)) return SqlDbType.Bit;
            // Any type not matched above falls back to VarChar.
            return SqlDbType.VarChar;
        }

        /// <summary>属性名与表列名不同者：属性名 → 列名</summary>
        private static readonly Dictionary<string, string> ColumnNames = new Dictionary<string, string> { { "MemberName", "Member_Name" } };

        /// <summary>
        /// Example: a property named MemberName maps to column Member_Name through ColumnNames; any
        /// other property keeps its own name.
        /// </summary>
        protected static string Column(PropertyInfo p)
        {
            string columnName;
            return ColumnNames.TryGetValue(p.Name, out columnName) ? columnName : p.Name;
        }

        /// <summary>实体中对应表列的属性</summary>
        protected static List<PropertyInfo> Columns()
        {
            List<PropertyInfo> list = new List<PropertyInfo>();
            // Reflection runs on every call and nothing is cached, so the constructor and each
            // statement rescan T.
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Only read-write, non-indexed properties of simple types count as columns;
                // GiftDonateInfo.DonateItems, a List, is skipped and is never written or read.
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)))
                    list.Add(p);
            }
            return list;
        }

        private static object ColumnValue(PropertyInfo p, object entity)
        {
            object value = p.GetValue(entity, null);
            // DateTime.MinValue, the default of an unset DateTime, is written as NULL.
            if (value is DateTime && (DateTime)value == DateTime.MinValue) return DBNull.Value;
            // Enums are stored as their int value, matching the Int type chosen in DbTypeOf and
            // the conversion in ToEntity.
            if (value != null && value.GetType().IsEnum) return Convert.ToInt32(value);
            return value ?? DBNull.Value;
        }

        /// <summary>DataRow转为实体</summary>
        public static T ToEntity(DataRow row)
        {
            T entity = new T();
            foreach (PropertyInfo p in Columns())
            {
                // Columns absent from the row and NULL values are skipped, leaving the property at
                // its default; a NULL date therefore comes back as DateTime.MinValue, which
                // ColumnValue writes back as NULL.
                if (!row.Table.Columns.Contains(Column(p)) || row[Column(p)] == DBNull.Value) continue;
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                object value = row[Column(p)];
                // Enums are rebuilt from the stored int, strings come from ToString, and every
                // other type goes through Convert.ChangeType to the unwrapped type.
                p.SetValue(entity, t.IsEnum ? Enum.ToObject(t, Convert.ToInt32(value)) : t == typeof(string) ? value.ToString() : Convert.ChangeType(value, t), null);
            }
            return entity;
        }

        /// <summary>
        /// Example: " status='1' " becomes " WHERE status='1'", and a null or blank filter gives an
        /// empty string. A leading WHERE or AND in any letter case throws, because the keyword is
        /// added here.
        /// </summary>
        protected static string Where(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter.Trim();
            string upper = sqlFilter.ToUpper();
            if (upper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (upper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            return sqlFilter.Length == 0 ? string.Empty : " WHERE " + sqlFilter;
        }
        #endregion

        #region 增删改
        public bool Insert(T entity)
        {
            int id;
            return Insert(entity, null, out id);
        }

        public bool Insert(T entity, SqlTransaction trans)
        {
            int id;
            return Insert(entity, trans, out id);
        }

        /// <summary>
        /// With an identity column, id receives the new value and success requires it to be above
        /// zero; otherwise id stays 0 and success means a row was written.
        /// </summary>
        public bool Insert(T entity, SqlTransaction trans, out int id)
        {
            id = 0;
            try
            {
                List<string> cols = new List<string>();
                List<SqlParameter> parms = new List<SqlParameter>();
                foreach (PropertyInfo p in Columns())
                {
                    if (KeyIsIdentity && p.Name == IdentityField) continue;
                    cols.Add(Column(p));
                    // Parameters are named after columns, so MemberName yields column Member_Name
                    // and parameter @Member_Name.
                    parms.Add(Param(Column(p), ColumnValue(p, entity)));
                }
                // For columns A and B this gives INSERT INTO table (A,B) VALUES (@A,@B); the
                // literal supplies the first @ and the join separator supplies the rest.
                string sql = "INSERT INTO " + TableName + " (" + string.Join(",", cols) + ") VALUES (@" + string.Join(",@", cols) + ");";
                if (KeyIsIdentity)
                {
                    // SCOPE_IDENTITY runs in the same batch, so it returns this insert's ID and
                    // not one created by a trigger or another session.
                    object insertedID = Scalar(sql + " SELECT SCOPE_IDENTITY() AS ID;", trans, parms.ToArray());
                    if (insertedID != null && insertedID != DBNull.Value) id = Convert.ToInt32(insertedID);
                    return id > 0;
                }
                return Execute(sql, trans, parms.ToArray()) > 0;
            }
            catch (Exception ex)
            {
                // Example message: "DAL.X.Insert(...):" followed by the original message.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        public bool Update(T entity)
        {
            return Update(entity, null);
        }

        public bool Update(T entity, SqlTransaction trans)
        {
            try
            {
                List<string> sets = new List<string>();
                List<SqlParameter> parms = new List<SqlParameter>();
                object key = null;
                foreach (PropertyInfo p in Columns())
                {
                    // The key's value goes only into the WHERE clause; if no property is named
                    // KeyField, key stays null.
                    if (p.Name == KeyField) { key = p.GetValue(entity, null); continue; }
                    // SET uses the column name while the parameter uses the property name, e.g.
                    // Member_Name=@MemberName. Every other column is written, so properties left
                    // at their defaults overwrite the stored values.
                    sets.Add(Column(p) + "=@" + p.Name);
                    parms.Add(Param(p.Name, ColumnValue(p, entity)));
                }
                parms.Add(Param("Key_Value", key));
                return Execute("UPDATE " + TableName + " SET " + string.Join(",", sets) + " WHERE " + KeyField + "=@Key_Value", trans, parms.ToArray()) > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        public bool Delete(object key)
        {
            return Delete(key, null);
        }

        public bool Delete(object key, SqlTransaction trans)
        {
            // Errors here propagate without the CODE_PATH wrapping that Insert and Update add.
            return Execute("DELETE FROM " + TableName + " WHERE " + KeyField + "=@Key_Value", trans, Param("Key_Value", key)) > 0;
        }

        /// <summary>更新某一列的值</summary>
        protected bool SetColumn(object key, string column, object value, SqlTransaction trans)
        {
            // The column name goes into the SQL text as given, so the table must have that column;
            // Status, Sort_Index, Bill_Status and CX_BizNo below rely on this.
            return Execute("UPDATE " + TableName + " SET " + column + "=@Value WHERE " + KeyField + "=@Key_Value", trans, Param("Value", value), Param("Key_Value", key)) > 0;
        }

        public bool UpdateStatus(object key, object value)
        {
            return SetColumn(key, "Status", value, null);
        }

        public bool UpdateStatus(object key, object value, SqlTransaction trans)
        {
            return SetColumn(key, "Status", value, trans);
        }

        public bool UpdateSortIndex(object key, int sortIndex)
        {
            return SetColumn(key, "Sort_Index", sortIndex, null);
        }

        public bool UpdateBillStatus(object key, string billStatus, SqlTransaction trans)
        {
            return SetColumn(key, "Bill_Status", billStatus, trans);
        }

        public bool UpdateCXBizNo(object key, string cxBizNo, SqlTransaction trans)
        {
            return SetColumn(key, "CX_BizNo", cxBizNo, trans);
        }
        #endregion

        #region 查询
        public bool ExistsByID(object key)
        {
            // COUNT(*) always returns one row, so the conversion never sees null; these checks
            // always run outside any transaction.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + TableName + " WHERE " + KeyField + "=@Key_Value", null, Param("Key_Value", key))) > 0;
        }

        public bool ExistsByName(object name)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + TableName + " WHERE " + NameField + "=@Name", null, Param("Name", name))) > 0;
        }

        protected T GetEntityBy(string column, object value, SqlTransaction trans)
        {
            DataTable dtb = Query("SELECT * FROM " + TableName + " WHERE " + column + "=@Value", trans, Param("Value", value));
            // When several rows match, the first row the server returns is used; when none match,
            // the result is null.
            return dtb.Rows.Count > 0 ? ToEntity(dtb.Rows[0]) : null;
        }

        public T GetEntity(object key)
        {
            return GetEntityBy(KeyField, key, null);
        }

        public T GetEntityByBizNo(string bizNo)
        {
            // Works only on tables with a BizNo column, such as those behind WalletChargeInfo or
            // GiftDonateInfo.
            return GetEntityBy("BizNo", bizNo, null);
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // ORDER BY is appended only when orderBy is non-empty, and its text is inserted as
            // written.
            return Query("SELECT * FROM " + TableName + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }

        public DataTable GetTopXDataList(int topX, string sqlFilter, string orderBy)
        {
            // topX is written into the SQL as a number, e.g. 10 gives SELECT TOP 10 *.
            return Query("SELECT TOP " + topX + " * FROM " + TableName + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Called only for its leading-keyword checks; the result is discarded because the
            // procedure receives the filter without WHERE.
            Where(sqlFilter);
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, TableName),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter ?? string.Empty),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, KeyField),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };
            // Paging is done by the stored procedure Tb_Prefix plus Pager201301, which receives
            // the table, filter, key field, order and page values.
            return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, Tb_Prefix + "Pager201301", parms).Tables[0];
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + TableName + Where(sqlFilter), null));
        }

        /// <summary>合计某列</summary>
        protected decimal Sum(string column, string sqlFilter)
        {
            object sum = Scalar("SELECT SUM(" + column + ") FROM " + TableName + Where(sqlFilter), null);
            // SUM over no matching rows yields NULL, which becomes 0.
            return sum == null || sum == DBNull.Value ? 0 : Convert.ToDecimal(sum);
        }
        #endregion
    }
}

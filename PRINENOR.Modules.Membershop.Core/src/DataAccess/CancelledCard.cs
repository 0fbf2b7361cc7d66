/*
 * Stores and fetches records of cancelled cards in the prefixed Cancelled_Cards table, one row per
 * CardNo with the date, operator and shop of the cancellation. All SQL text is prepared in fields
 * when an instance is built. The write methods bind a CancelledCardInfo through GetParameters, and
 * the lookups bind the card number through GetKeyParameter. Insert alone runs on a caller-supplied
 * SqlTransaction, so it joins whatever unit of work the caller has opened, while the other methods
 * go through SQLHelper with a connection string. Listing and counting accept a raw filter fragment
 * that may not begin with WHERE or AND, and failures are rethrown with CODE_PATH and the method
 * name in front of the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
	/// <summary>
	/// 数据访问实现类
	/// </summary>
    public class CancelledCard : DAOBase
	{
		#region 构造函数
        /// <summary>
        /// Needs no setup, since all state comes from the field initializers.
        /// </summary>
        public CancelledCard()
		{}
		#endregion
		#region 成员变量
        /// <summary>
        /// Static and initialized before any instance exists, so the instance SQL fields below that
        /// read it always see its value.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private const string CODE_PATH = "DAL.CancelledCard.";

        #region SQL语句
        /// <summary>
        /// The INSERT column list matches the placeholders that GetParameters supplies by name.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Cancelled_Cards" +
                                                           "(CardNo,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name)VALUES(" +
                                                           "@CardNo,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Cancelled_Cards" + " WHERE CardNo=@CardNo";

        /// <summary>
        /// CardNo appears in both SET and WHERE with the same parameter, so Update can rewrite
        /// every other column but never the card number itself.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Cancelled_Cards" + " SET CardNo=@CardNo,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name WHERE CardNo=@CardNo";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards" + " WHERE CardNo=@CardNo";

        /// <summary>
        /// Same text as SQL_GETENTITY; here only the presence of a row is used.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards" + " WHERE CardNo=@CardNo";
        
        /// <summary>
        /// Filters on Operator_Name, not on the card, so ExistsByName answers whether that operator
        /// has any cancellation on record.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards" + " WHERE Operator_Name=@Operator_Name";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Cancelled_Cards";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Cancelled_Cards";

        /// <summary>
        /// The paging procedure name is built with the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion
        /// <summary>
        /// Holds the parameters of the latest Insert or Update; the other methods declare local
        /// arrays that hide this field.
        /// </summary>
        private SqlParameter[] parms;
		#endregion

		#region IDAO接口实现
        /// <summary>
        /// Runs on the transaction's connection, so the row becomes permanent only if the caller
        /// commits; a rollback after a true result removes it again.
        /// </summary>
        public bool Insert(CancelledCardInfo entity, SqlTransaction trans)
		{
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True for any positive row count; database errors arrive through the catch, not
                // as false.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the caught message is kept; the original exception is not attached as an
                // inner exception.
                throw new Exception(CODE_PATH + "CancelledCard.Insert(...):" + ex.Message);
            }
		}
        public bool Delete(string cardNo)
		{
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(cardNo);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that card number.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.Delete(...):" + ex.Message);
            }
		}
        public bool Update(CancelledCardInfo entity)
		{
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when the entity's card number matches no row.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.Update(...):" + ex.Message);
            }
		}
		#region ExistsByID
        public bool ExistsByID(string cardNo)
		{
			bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(cardNo);
                // Only whether a row comes back matters; the columns are not read.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.ExistsByID(...):" + ex.Message);
            }
		}
		#endregion
		#region ExistsByName
        public bool ExistsByName(string operator_Name)
		{
			bool result = false;
            try
            {
                // Bound here instead of through GetKeyParameter, because this query filters on
                // Operator_Name rather than CardNo.
                SqlParameter[] parms = {
							   	SQLHelper.MakeInParam("@Operator_Name",  SqlDbType.VarChar , operator_Name) };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.ExistsByName(...):" + ex.Message);
            }
		}
		#endregion
		#region GetEntity
        public CancelledCardInfo GetEntity(string cardNo)
		{
            // An unknown card number returns this unfilled object rather than null, so callers
            // must check its fields to spot a miss.
            CancelledCardInfo entity = new CancelledCardInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(cardNo);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Text columns go through ToString, so a NULL becomes an empty string, while a
                    // NULL Operate_Date makes Convert.ToDateTime throw and lands in the catch.
                    entity.CardNo = reader["CardNo"].ToString();
                    entity.Operate_Date = Convert.ToDateTime(reader["Operate_Date"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                    entity.Shop_Name = reader["Shop_Name"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetEntity(...):" + ex.Message);
            }
        }
		#endregion
		#region GetDataList
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // These checks are outside the try, so their errors reach the caller without the
            // CODE_PATH prefix. The test is a plain prefix match on the trimmed, upper-cased text,
            // so " and Shop_Code='S1'" is refused.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sqlText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, filter "Shop_Code='S1'" with orderBy "Operate_Date DESC" gives
                // SELECT * FROM <prefix>Cancelled_Cards WHERE 1=1 AND Shop_Code='S1' ORDER BY
                // Operate_Date DESC.
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                // Returns the first table of the DataSet, with the whole matching set loaded at
                // once.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataList(...):" + ex.Message);
            }
        }
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The procedure gets the bare filter, the prefixed table name and CardNo as the key
            // column, with the page number and size passed through as given.
            SqlParameter[] parms ={
							   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Cancelled_Cards"),
							   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
							   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "CardNo"),
							   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
							   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
							   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) };
            try
            {
                // Uses the ConnectionString inherited from DAOBase, not DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataList(...):" + ex.Message);
            }
        }
		#endregion
		#region GetDataListCnt
		public int GetDataListCnt(string sqlFilter)
		{
            // The validation throws happen inside the try, so unlike in GetDataList a refused
            // filter comes back wrapped with the CODE_PATH prefix.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No "1=1 AND" here. For example, filter "Shop_Code='S1'" becomes SELECT
                    // COUNT(*) FROM <prefix>Cancelled_Cards WHERE Shop_Code='S1', and an empty
                    // filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // The cast unboxes the int that COUNT(*) yields.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataListCnt(...):" + ex.Message);
            }
		}
		#endregion

		#endregion

		#region private方法
        /// <summary>
        /// Shared by Insert and Update; the parameter names must match the placeholders in
        /// SQL_INSERT and SQL_UPDATE, and Operate_Date is sent as DateTime.
        /// </summary>
        private SqlParameter[] GetParameters(CancelledCardInfo entity)
        {
            SqlParameter[] parms ={
							   	SQLHelper.MakeInParam("@CardNo",  SqlDbType.VarChar , entity.CardNo),
							   	SQLHelper.MakeInParam("@Operate_Date",  SqlDbType.DateTime , entity.Operate_Date),
							   	SQLHelper.MakeInParam("@Operator_Code",  SqlDbType.VarChar , entity.Operator_Code),
							   	SQLHelper.MakeInParam("@Operator_Name",  SqlDbType.VarChar , entity.Operator_Name),
							   	SQLHelper.MakeInParam("@Shop_Code",  SqlDbType.VarChar , entity.Shop_Code),
								SQLHelper.MakeInParam("@Shop_Name",  SqlDbType.VarChar , entity.Shop_Name)};
            return parms;
        }
        /// <summary>
        /// Card numbers are text, so the key is bound as VarChar.
        /// </summary>
        private SqlParameter[] GetKeyParameter(string cardNo)
        {
            SqlParameter[] parms ={
							   	SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, cardNo)};
            return parms;
        }
		#endregion
	}
}

/*
 * Stores and queries member point cards in the prefixed Member_PointCards table, where each row is
 * identified by RID and also carries the PointCardCharge_ID it belongs to, service counts, a date
 * range and a status. Insert and UpdateStatus run inside a caller's SqlTransaction, and
 * UpdateStatus finds rows by charge ID rather than RID. Delete, Update, the lookups and the list
 * queries pass a connection string instead. Readers are mapped to MemberPointCardInfo by
 * FillEntity, lists come back as DataTables, and GetTotalCharges sums PointCard_Price over a
 * filter. Filters are bare conditions without a leading WHERE or AND, and failures are rethrown as
 * plain Exceptions prefixed with the class path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
	/// <summary>
    /// 数据访问实现类
	/// </summary>
    public class MemberPointCard : DAOBase
	{
		#region 构造函数
		public MemberPointCard()
		{}
		#endregion
		#region 成员变量
        /// <summary>
        /// Static, so it is read from DBConfig once, before the instance SQL strings below are
        /// built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Messages come out as DAL.MemberPointCard.MemberPointCard.Delete(...): plus the original
        /// message, because each method adds the class name again after this prefix.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberPointCard.";

        #region SQL语句
        /// <summary>
        /// Every column except RID is written, so the entity's RID is not used by Insert; all
        /// fourteen values come from GetParameters.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_PointCards" +
                                                           "(PointCardCharge_ID,MemberID,PointCard_ID,PointCard_Type," +
                                                           "PointCard_Name,PointCard_Price,PointCard_SrvCount,PointCard_Begin_Date,"+
                                                           "PointCard_End_Date,PointCard_Term,PointCard_RemainingCount,Got_Date," +
                                                           "Member_Shop_Code,Status)VALUES(" +
                                                           "@PointCardCharge_ID,@MemberID,@PointCard_ID,@PointCard_Type," +
                                                           "@PointCard_Name,@PointCard_Price,@PointCard_SrvCount,@PointCard_Begin_Date," +
                                                           "@PointCard_End_Date,@PointCard_Term,@PointCard_RemainingCount,@Got_Date," +
                                                           "@Member_Shop_Code,@Status)";

        /// <summary>
        /// Delete and GetEntity both locate a card by RID.
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_PointCards" + " WHERE RID=@RID";

        /// <summary>
        /// PointCard_Term, Member_Shop_Code and Status are not in the SET list, so Update leaves
        /// them as stored; status changes go through SQL_UPDATE_STATUS.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_PointCards" + " SET PointCardCharge_ID=@PointCardCharge_ID,MemberID=@MemberID,PointCard_ID=@PointCard_ID," +
                                                                                      "PointCard_Type=@PointCard_Type,PointCard_Name=@PointCard_Name,PointCard_Price=@PointCard_Price," +
                                                                                      "PointCard_SrvCount=@PointCard_SrvCount,PointCard_Begin_Date=@PointCard_Begin_Date,PointCard_End_Date=@PointCard_End_Date," +
                                                                                      "PointCard_RemainingCount=@PointCard_RemainingCount," +
                                                                                      "Got_Date=@Got_Date" +
                                                                                      " WHERE RID=@RID";
        /// <summary>
        /// Matches by PointCardCharge_ID rather than RID, so every card row recorded for that
        /// charge gets the new status.
        /// </summary>
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Member_PointCards" + " SET STATUS=@STATUS WHERE PointCardCharge_ID=@PointCardCharge_ID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_PointCards" + " WHERE RID=@RID";

        /// <summary>
        /// Also matches by charge ID; GetEntityByPointCardChargeID uses only the first row
        /// returned.
        /// </summary>
        private string SQL_GETENTITY_BY_POINTCARDCHARGEID = "SELECT * FROM " + Tb_Prefix + "Member_PointCards" + " WHERE PointCardCharge_ID=@PointCardCharge_ID";

        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_PointCards" + " WHERE RID=@RID";
        
        /// <summary>
        /// Exact match on PointCard_Name through a parameter.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_PointCards" + " WHERE PointCard_Name=@PointCard_Name";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_PointCards";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_PointCards";

        /// <summary>
        /// The {0} placeholder is filled by string.Format in GetTopXDataList.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Member_PointCards";

        /// <summary>
        /// SUM over zero matching rows returns NULL, which GetTotalCharges turns into 0.
        /// </summary>
        private string SQL_GET_TOTALCHARGES = "SELECT SUM(PointCard_Price) AS TotalCharges FROM " + Tb_Prefix + "Member_PointCards";

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion
        /// <summary>
        /// Overwritten by Insert, Update and UpdateStatus; other methods build local parameter
        /// arrays.
        /// </summary>
        private SqlParameter[] parms;
		#endregion

		#region IDAO接口实现
        public bool Insert(MemberPointCardInfo entity, SqlTransaction trans)
		{
            try
            {
                parms = GetParameters(entity);
                // Joins the caller's transaction, so the row persists only if the caller commits;
                // true when a row was added.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.Insert(...):" + ex.Message);
            }
		}
        public bool Delete(int rID)
		{
            try
            {
                // This local parms hides the field of the same name for the rest of the method.
                SqlParameter[] parms = this.GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.Delete(...):" + ex.Message);
            }
		}
        public bool Update(MemberPointCardInfo entity)
		{
            try
            {
                parms = GetParameters(entity);
                // Runs with no transaction; false when no row has the entity's RID.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.Update(...):" + ex.Message);
            }
		}
        public bool UpdateStatus(int pointCardChargeID,string newStatus,SqlTransaction trans)
        {
            try
            {
                // Status is sent as text and the charge ID as int; the statement runs in the
                // caller's transaction, so it commits or rolls back with the rest of the caller's
                // work.
                parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@Status",  SqlDbType.VarChar , newStatus),
                SQLHelper.MakeInParam("@PointCardCharge_ID", SqlDbType.Int , pointCardChargeID)};
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_STATUS, parms);
                // true when at least one row with that charge ID was changed.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.UpdateStatus(...):" + ex.Message);
            }
        }
		#region ExistsByID
        public bool ExistsByID(int rID)
		{
			bool result = false;
            try
            {
                // Existence is checked by RID; one Read call decides the result.
                SqlParameter[] parms = this.GetKeyParameter(rID);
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
                throw new Exception(CODE_PATH + "MemberPointCard.ExistsByID(...):" + ex.Message);
            }
		}
		#endregion
		#region ExistsByName
        public bool ExistsByName(string pointCard_Name)
		{
			bool result = false;
            try
            {
                // The name is bound as a parameter, so it is compared as a value rather than as
                // SQL text.
                SqlParameter[] parms = {
							   	SQLHelper.MakeInParam("@PointCard_Name",  SqlDbType.VarChar , pointCard_Name) };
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
                throw new Exception(CODE_PATH + "MemberPointCard.ExistsByName(...):" + ex.Message);
            }
		}
		#endregion
		#region GetEntity
        public MemberPointCardInfo GetEntity(int rID)
		{
            // A missing RID returns this entity with default values, not null.
            MemberPointCardInfo entity = new MemberPointCardInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                     FillEntity(entity,reader); 
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetEntity(...):" + ex.Message);
            }
        }
        public MemberPointCardInfo GetEntityByPointCardChargeID(int pointCardChargeID)
        {
            MemberPointCardInfo entity = new MemberPointCardInfo();
            try
            {
                // Looks up by charge ID; the error label in the catch below reads GetEntity(...),
                // the same as the RID lookup's.
                SqlParameter[] parms ={SQLHelper.MakeInParam("@PointCardCharge_ID",SqlDbType.Int,pointCardChargeID)};
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_POINTCARDCHARGEID, parms);
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Columns are converted without a DBNull check: Convert.ToInt32, ToDecimal and ToDateTime
        /// throw InvalidCastException on DBNull, which surfaces wrapped by the calling method,
        /// while ToString turns a NULL text column into an empty string.
        /// </summary>
        private void FillEntity(MemberPointCardInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.PointCardCharge_ID = Convert.ToInt32(dr["PointCardCharge_ID"]);
            entity.MemberID = dr["MemberID"].ToString();
            entity.PointCard_ID = dr["PointCard_ID"].ToString();
            entity.PointCard_Type = dr["PointCard_Type"].ToString();
            entity.PointCard_Name = dr["PointCard_Name"].ToString();
            entity.PointCard_Price = Convert.ToDecimal(dr["PointCard_Price"]);
            entity.PointCard_SrvCount = Convert.ToInt32(dr["PointCard_SrvCount"]);
            entity.PointCard_Begin_Date = Convert.ToDateTime(dr["PointCard_Begin_Date"]);
            entity.PointCard_End_Date = Convert.ToDateTime(dr["PointCard_End_Date"]);
            entity.PointCard_Term = dr["PointCard_Term"].ToString();
            entity.PointCard_RemainingCount = Convert.ToInt32(dr["PointCard_RemainingCount"]);
            entity.Got_Date = Convert.ToDateTime(dr["Got_Date"]);
            entity.Member_Shop_Code = dr["Member_Shop_Code"].ToString();
            entity.Status = dr["Status"].ToString();
        }
		#endregion
		#region GetDataList
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // null becomes an empty filter; the trimmed upper-case copy is only used to refuse a
            // leading WHERE or AND.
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
            string sqlText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Only a leading AND is refused, so MemberID='m1' AND Status='1' is accepted and
                // becomes WHERE 1=1 AND MemberID='m1' AND Status='1'.
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended unchanged; null or empty adds no ORDER BY.
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataList(...):" + ex.Message);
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
            // RID is the key column handed to the paging procedure, together with the bare filter,
            // order, page index and page size.
            SqlParameter[] parms ={
							   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Member_PointCards"),
							   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
							   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
							   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
							   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
							   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) };
            try
            {
                // Uses the ConnectionString member rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataList(...):" + ex.Message);
            }
        }
		#endregion
		#region GetDataListCnt
		public int GetDataListCnt(string sqlFilter)
		{
            try
            {
                // The checks are inside the try here, so a refused filter comes back wrapped with
                // the GetDataListCnt label.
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
                    // Only WHERE is prefixed; an empty filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, so the unboxing cast matches.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetDataListCnt(...):" + ex.Message);
            }
		}
		#endregion
        #region GetTopXDataList
        public DataTable GetTopXDataList(int topX, string sqlFilter, string orderBy)
        {
            // Same filter rules as GetDataList.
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
            // topX 3 gives SELECT TOP 3 * FROM the prefixed Member_PointCards, and 0 yields an
            // empty table.
            string sqlText = string.Format(SQL_GET_TOPX_LIST, topX.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointCard.GetTopXDataList(...):" + ex.Message);
            }
        }
        #endregion

		#endregion

		#region private方法
        private SqlParameter[] GetParameters(MemberPointCardInfo entity)
        {
            // Fifteen parameters covering every column; each statement binds only the names in its
            // text, so SQL_INSERT leaves @RID aside and SQL_UPDATE uses it in its WHERE clause.
            SqlParameter[] parms ={
							   	SQLHelper.MakeInParam("@RID",  SqlDbType.Int , entity.RID),
							   	SQLHelper.MakeInParam("@PointCardCharge_ID",  SqlDbType.Int , entity.PointCardCharge_ID),
							   	SQLHelper.MakeInParam("@MemberID",  SqlDbType.VarChar , entity.MemberID),
							   	SQLHelper.MakeInParam("@PointCard_ID",  SqlDbType.VarChar , entity.PointCard_ID),
							   	SQLHelper.MakeInParam("@PointCard_Type",  SqlDbType.VarChar , entity.PointCard_Type),
								SQLHelper.MakeInParam("@PointCard_Name",  SqlDbType.VarChar , entity.PointCard_Name),
							   	SQLHelper.MakeInParam("@PointCard_Price",  SqlDbType.Decimal , entity.PointCard_Price),
                                SQLHelper.MakeInParam("@PointCard_SrvCount",  SqlDbType.Int , entity.PointCard_SrvCount),
                                SQLHelper.MakeInParam("@PointCard_Begin_Date",  SqlDbType.DateTime , entity.PointCard_Begin_Date),
                                SQLHelper.MakeInParam("@PointCard_End_Date",  SqlDbType.DateTime , entity.PointCard_End_Date),
                                SQLHelper.MakeInParam("@PointCard_Term",  SqlDbType.VarChar , entity.PointCard_Term),
							   	SQLHelper.MakeInParam("@PointCard_RemainingCount",  SqlDbType.Int , entity.PointCard_RemainingCount),
							   	SQLHelper.MakeInParam("@Got_Date",  SqlDbType.DateTime , entity.Got_Date),
                                SQLHelper.MakeInParam("@Member_Shop_Code",  SqlDbType.VarChar , entity.Member_Shop_Code),
                                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status)
                               };
            return parms;
        }
        /// <summary>
        /// Used by Delete, ExistsByID and GetEntity, which all match on RID alone.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms ={
							   	SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
            return parms;
        }
		#endregion

        #region GetTotalCharges
        /// <summary>
        /// Returns the sum through an out parameter set to 0 first, so a filter that matches
        /// nothing yields 0; two matching cards priced 30.00 and 45.50 give 75.50.
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            totalCharges = 0.0M;
            try
            {
                // The filter checks are inside the try, so their errors come back wrapped with the
                // GetTotalCharges label.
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
                    // Only WHERE is prefixed, as in GetDataListCnt.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GET_TOTALCHARGES + " " + sqlFilter;
                // No parameters are passed; the filter is part of the SQL text itself.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sqlText);
                if (reader.Read())
                {
                    // SUM returns one row even when nothing matches, holding DBNull in that case,
                    // so this check keeps totalCharges at 0.
                    if(reader["TotalCharges"]!=null && reader["TotalCharges"]!=DBNull.Value)
                        totalCharges = Convert.ToDecimal(reader["TotalCharges"]);
                }
                reader.Close();
            }
            catch (Exception ex)
            {

                throw new Exception(CODE_PATH + "MemberPointCard.GetTotalCharges(...):" + ex.Message);
            }

            #endregion
        }
	}
}

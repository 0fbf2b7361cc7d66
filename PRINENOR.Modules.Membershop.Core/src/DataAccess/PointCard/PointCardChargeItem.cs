/*
 * Reads and writes the charge item rows of a point card in the prefixed PointCard_ChargeItems
 * table; items link to their card through PointCard_ID and are keyed by RID. Insert and
 * DeleteByMasterID run on the caller's transaction, so a card's items can be removed and written
 * in the same unit of work as the card itself. GetEntity and the list methods open their own
 * connection. The list methods take a raw filter fragment that must not start with WHERE or AND,
 * and failures are rethrown as plain Exceptions prefixed with the class path.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.PointCard
{
    public class PointCardChargeItem : DAOBase
    {
        /// <summary>
        /// Starts every rethrown message, so a failure names this class followed by the method.
        /// </summary>
        private const string CODE_PATH = "DAL.PointCardChargeItem.";

        /// <summary>
        /// Read once when the type initialises, so every SQL text below keeps the prefix that
        /// DBConfig held at that moment.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
        private SqlParameter[] parms;

        #region SQL Query

        /// <summary>
        /// RID is not among the inserted columns, so the database supplies it and the entity's RID
        /// value plays no part in an insert.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "PointCard_ChargeItems(PointCard_ID,Item_Type,Item_Code,Item_Name,Unit,Price,Discounted_Price,Quantity)VALUES(@PointCard_ID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Price,@Discounted_Price,@Quantity)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "PointCard_ChargeItems WHERE RID=@RID";
        /// <summary>
        /// Removes every item of one card in a single statement.
        /// </summary>
        private string SQL_DELETE_BY_MASTERID = "DELETE FROM " + Tb_Prefix + "PointCard_ChargeItems WHERE PointCard_ID=@PointCard_ID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "PointCard_ChargeItems WHERE RID=@RID";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "PointCard_ChargeItems";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "PointCard_ChargeItems";
        /// <summary>
        /// Same paging procedure name as the point card class uses; here RID is passed as the key
        /// column.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region 插入

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(PointCardChargeItemInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);//参数集合
                // Runs on the caller's transaction, so the item is committed or rolled back with
                // everything else in that transaction.
                int rows = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, this.SQL_INSERT, parms);

                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardChargeItem.Insert(...):" + ex.Message);
            }
        }

        #endregion

        #region 删除

        /// <summary>
        /// 删除
        /// </summary>
        public bool DeleteByMasterID(string pointCardID, SqlTransaction trans)
        {
            try
            {
                // Binds the card ID as text, matching how the point card class binds its key.
                SqlParameter[] pms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,pointCardID )
                };

                int rows = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, this.SQL_DELETE_BY_MASTERID, pms);

                // A card with no items gives zero affected rows and so false; false only means
                // that nothing was deleted.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardChargeItem.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询
        #region 获取实体
        /// <summary>
        /// 获取实体
        /// </summary>
        public PointCardChargeItemInfo GetEntity(int rID)
        {
            // An RID that matches nothing returns this entity with the values PointCardInfo's
            // constructor set, not null. Comparing its RID with the requested key detects the
            // miss.
            PointCardChargeItemInfo entity = new PointCardChargeItemInfo();

            try
            {
                SqlParameter[] pms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, this.SQL_GETENTITY, pms);

                if (reader.Read())
                {
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.PointCard_ID = reader["PointCard_ID"].ToString();
                    entity.Item_Type = reader["Item_Type"].ToString();
                    entity.Item_Code = reader["Item_Code"].ToString();
                    entity.Item_Name = reader["Item_Name"].ToString();
                    entity.Unit = reader["Unit"].ToString();
                    // Price, Discounted_Price and Quantity are all read as decimal; a NULL in any
                    // of them makes Convert throw, which the catch rewraps.
                    entity.Price = Convert.ToDecimal(reader["Price"]);
                    entity.Discounted_Price = Convert.ToDecimal(reader["Discounted_Price"]);
                    entity.Quantity = Convert.ToDecimal(reader["Quantity"]);
                }

                reader.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardChargeItem.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取列表
        /// <summary>
        /// 获取所有(暂不使用,效率低)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // A null filter becomes empty, and a trimmed filter beginning with WHERE or AND in any
            // letter case is rejected by a plain prefix test.
            string trimSqlFilter = sqlFilter.ToUpper().Trim();

            // Thrown outside the try, so these messages lack the CODE_PATH prefix.
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string queryString = this.SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, filter "PointCard_ID='12'" with orderBy "RID" gives "SELECT * FROM
                // <prefix>PointCard_ChargeItems WHERE 1=1 AND PointCard_ID='12' ORDER BY RID". An
                // empty filter returns every item of every card.
                queryString += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                queryString += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, queryString);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardChargeItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">查询表达式</param>
        /// <param name="orderBy">排序列表</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string trimSqlFilter = sqlFilter.ToUpper().Trim();

            if (trimSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // RID is named as the key column for the paging procedure, and the filter is passed as
            // a value without WHERE.
            SqlParameter[] pms = new SqlParameter[]{ 
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"PointCard_ChargeItems") ,
	            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),     
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),     
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy) ,    
	            SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),     
	            SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // Uses the unqualified ConnectionString; the first result table holds the
                // requested page.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, pms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardChargeItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集大小
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The validation runs inside the try here, so these messages do carry the
                // CODE_PATH prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string trimSqlFilter = sqlFilter.ToUpper().Trim();

                if (trimSqlFilter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (trimSqlFilter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // For example, "Item_Type='A'" becomes "SELECT COUNT(*) FROM
                    // <prefix>PointCard_ChargeItems WHERE Item_Type='A'". An empty filter counts
                    // all items.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string queryString = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) arrives as a boxed int, which the cast unboxes directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, queryString);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardChargeItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion
        #endregion
        #region 私有方法/共用
        /// <summary>
        /// 获取参数
        /// </summary>
        private SqlParameter[] GetParameters(PointCardChargeItemInfo entity)
        {
            // The parameters bind by name, so their order here does not need to follow the INSERT
            // column list.
            return new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID ),
                    SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,entity.PointCard_ID),
                    SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type ),
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                    SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                    SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                    SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                    SQLHelper.MakeInParam("@Discounted_Price",SqlDbType.Decimal,entity.Discounted_Price),
                    SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity)
             };
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Binds the integer RID that SQL_GETENTITY filters on.
            return new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
             };
        }
        #endregion
    }
}

/*
 * Reads and writes gift donation items in Gift_Donate_Items, linked to Gift_Donate_Master through
 * MasterID. Insert runs on the caller's SqlTransaction, so items can be written with their master
 * row. Delete, Update, the existence checks and the lists use their own connections. The list and
 * count queries join each item to its master, and the paged list hands that join to the
 * Pager201301 stored procedure. Insert and Update leave their parameters in the shared parms
 * field, which the unpaged list then sends.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// Derives from DAOBase rather than TableDAO, so all of its SQL is written out here. The
    /// ConnectionString used by the paged list and the count comes from that base.
    /// </summary>
    public class GiftDonateItem : DAOBase
    {
        #region 字段定义 成员变量定义
        /// <summary>
        /// Prefix for wrapped errors, so a message reads
        /// "DAL.GiftDonateDetail.GiftDonateDetail.Insert(...):" followed by the original text.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftDonateDetail.";
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Shared per instance: Insert and Update overwrite it and the unpaged GetDataList sends
        /// it. The other methods declare local arrays that shadow it.
        /// </summary>
        private SqlParameter[] parms;
        #endregion 成员变量定义

        #region sqlString

        /// <summary>
        /// RID is omitted from the insert. Amount is stored as given, not computed from Price and
        /// Quantity here.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Gift_Donate_Items(MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity,Amount)VALUES(@MasterID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount)";

        /// <summary>
        /// Deletes a single item by its own RID, not by MasterID.
        /// </summary>
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"Gift_Donate_Items WHERE RID=@RID";


        /// <summary>
        /// Every column except RID is overwritten, so a changed MasterID on the entity moves the
        /// row to that master.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Gift_Donate_Items SET MasterID=@MasterID,Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID";


        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Gift_Donate_Items WHERE RID=@RID";

        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Gift_Donate_Items WHERE RID=@RID";

        /// <summary>
        /// Matches the name across all donations, because MasterID is not in the condition.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Gift_Donate_Items WHERE Item_Name=@Item_Name";

        /// <summary>
        /// Master columns are listed one by one and m.RID is not among them, so the only RID in the
        /// result is the item's RID from i.*. The inner join leaves out items whose MasterID has no
        /// master row.
        /// </summary>
        private string SQL_GETLIST = @"SELECT m.Shop_Code,m.Shop_Name,m.Donate_Type,m.BizNo,m.CardNo,m.MemberID,m.Name,m.MobileNo,m.Customer_Type,m.Operate_Date,m.Operator_Code,m.Operator_Name,m.Remark,m.Bill_Status,m.Bill_Type,m.BCX_BizNo,m.CX_BizNo,m.Stock_Bill_No,m.Donate_BizNo,i.* FROM " + Tb_Prefix + @"Gift_Donate_Master m INNER JOIN " + Tb_Prefix + @"Gift_Donate_Items i ON m.RID=i.MasterID";

        /// <summary>
        /// Uses the same join as SQL_GETLIST, so for the same filter the count agrees with the rows
        /// the unpaged list returns.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Gift_Donate_Master m INNER JOIN " + Tb_Prefix + @"Gift_Donate_Items i ON m.RID=i.MasterID";
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        #endregion sqlString

        #region Insert
        /// <summary>
        ///Insert
        /// </summary>
        public bool Insert(GiftDonateItemInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the item is kept only if the caller
                // commits.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.Insert(...):" + ex.Message);
            }
        }
        #endregion Insert

        #region Delete
        /// <summary>
        ///Delete
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Uses its own connection, so the delete commits at once. False means no row had
                // this RID.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.Delete(...):" + ex.Message);
            }
        }
        #endregion Delete

        #region Update
        /// <summary>
        ///Update
        /// </summary>
        public bool Update(GiftDonateItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Uses its own connection, so the update commits at once. False means no row
                // matched the entity's RID.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.Update(...):" + ex.Message);
            }
        }

        #endregion Update

        #region ExistsByID
        /// <summary>
        ///ExistsByID
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                if (dr.Read())
                {
                    result = true;
                }

                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.ExistsByID(...):" + ex.Message);
            }
        }
        #endregion ExistsByID

        #region ExistsByName
        /// <summary>
        ///ExistsByName
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms ={
				  SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)    
				};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (dr.Read())
                {
                    result = true;
                }

                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion ExistsByName

        #region GetEntity
        /// <summary>
        /// GetEntity
        /// </summary>
        public GiftDonateItemInfo GetEntity(int rID)
        {
            // Returned even when no row matches, so a missing RID yields a blank entity rather
            // than null.
            GiftDonateItemInfo entity = new GiftDonateItemInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    // A DBNull in RID, MasterID, Price, Quantity or Amount makes Convert throw,
                    // which surfaces as the wrapped exception. The string columns become empty
                    // text.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.Item_Type = dr["Item_Type"].ToString();
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    entity.Unit = dr["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                    entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    entity.Amount = Convert.ToDecimal(dr["Amount"]);
                }

                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetEntity(...):" + ex.Message);
            }
        }
        #endregion GetEntity

        #region GetDataList
        /// <summary>
        /// GetDataList
        /// </summary>
        /// <param name="sqlFilter">注意:参数不能包含关键字"Where"和"And"</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Only the start of the trimmed, upper-cased filter is checked, so a leading column
            // name such as AND_FLAG is refused too. These throws sit outside the try and carry no
            // CODE_PATH prefix.
            String sqlFltTrim = sqlFilter.ToUpper().Trim();

            if (sqlFltTrim.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFltTrim.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string getListSql = SQL_GETLIST;

            // For example, filter "m.Shop_Code='S1'" with orderBy "i.RID" appends " WHERE 1=1 AND
            // m.Shop_Code='S1' ORDER BY i.RID" to the join. The aliases m and i can be used
            // because the filter lands in the same statement.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                getListSql = getListSql + " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                getListSql = getListSql + " ORDER BY " + orderBy;
            }

            try
            {
                // The SQL has no placeholders, but the shared parms field is still sent. It is
                // null on a fresh instance and holds the last entity's parameters after Insert or
                // Update.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, getListSql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// GetDataList 按分页取数据
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            String sqlFltTrim = sqlFilter.ToUpper().Trim();

            if (sqlFltTrim.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFltTrim.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The whole join is wrapped in parentheses and passed as @TableName, so Pager201301
            // pages over joined rows with "RID" as the key field. The filter is sent unchanged,
            // without 1=1 or WHERE.
            string tableName = "(" + SQL_GETLIST + ")";
            SqlParameter[] parms ={
                   SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),
                   SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                   SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                   SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),  
                   SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                   SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                };
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetDataList(...):" + ex.Message);
            }
        }


        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation sits inside the try here, so its messages come back prefixed with
                // CODE_PATH.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                String sqlFltTrim = sqlFilter.ToUpper().Trim();

                if (sqlFltTrim.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }

                if (sqlFltTrim.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // The filter follows WHERE directly, and an empty filter counts all joined rows.
                // For example, "i.MasterID=7" gives SELECT COUNT(*) over the join with WHERE
                // i.MasterID=7.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back as an int, so the direct cast holds.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion GetDataList

        #region GetParameters 生成参数
        /// <summary>
        /// 生成插入命令所需要的参数 
        /// </summary>
        private SqlParameter[] GetParameters(GiftDonateItemInfo entity)
        {
            // All nine parameters are always built. @RID is used only by SQL_UPDATE's WHERE clause
            // and goes unreferenced in SQL_INSERT.
            SqlParameter[] parms ={
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),  
				SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID), 
				SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type), 
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code), 
				SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name), 
				SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit), 
				SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price), 
				SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity), 
				SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount)
			};

            return parms;
        }
        #endregion GetParameters 生成参数

        #region GetKeyParameter
        /// <summary>
        /// 生成关键字段作为参数（非自增字段）
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Used by Delete, ExistsByID and GetEntity, whose statements all match only on @RID.
            SqlParameter[] parms ={
				  SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)				 
				};

            return parms;
        }
        #endregion GetKeyParameter
    }
}

/*
 * Reads and writes the rows of a charge group's item list, held in the table named by the
 * configured prefix plus Charge_Group_Items. Each row ties a MasterID to an item code, an optional
 * spec and a quantity. Insert and DeleteByMasterID run inside a SqlTransaction the caller owns, so
 * a group's items can be removed and re-added as one unit. Update, the existence checks and the
 * reads open their own connection. GetDataList and GetDataListCnt share one joined query that adds
 * the dictionary name, unit, type and an effective price to each row, and both take a filter
 * without a leading WHERE or AND. Every failure is rethrown as a plain Exception whose message
 * starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Core;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    /// <summary>
    /// 收费组包项目数据库操作
    /// </summary>
    public class ChargeGroupItem : DAOBase
    {
        /// <summary>
        /// Prefix of every rethrown error message, so a failed insert reports
        /// "DAL.ChargeGroupItem.ChargeGroupItem.Insert(...):" followed by the original message
        /// text.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeGroupItem.";
        /// <summary>
        /// Static, so it is set during type initialization, before the instance field initializers
        /// below concatenate it into table names.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        //数据SQL语句
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Charge_Group_Items(MasterID,Item_Code,Item_SpecCode,Item_Spec,Quantity)VALUES(@MasterID,@Item_Code,@Item_SpecCode,@Item_Spec,@Quantity)";
        private string SQL_DELETE_BY_MASTERID = @"DELETE FROM " + Tb_Prefix + @"Charge_Group_Items WHERE MasterID=@MasterID";
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Charge_Group_Items SET RID=@RID,MasterID=@MasterID,Item_Code=@Item_Code,Item_SpecCode=@Item_SpecCode,Item_Spec=@Item_Spec,Quantity=@Quantity WHERE RID=@RID";
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Charge_Group_Items WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Charge_Group_Items WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Charge_Group_Items WHERE Item_Name=@Item_Name";
        /// <summary>
        /// Wraps the join in derived table T so that filters and ORDER BY can use the output
        /// aliases such as Price and Item_Category. The LEFT JOIN looks for a spec by item RID and
        /// spec code, and the price falls back to the dictionary price when no spec row matches or
        /// its Spec_Price is null. For example, a matching spec priced 12.00 gives 12.00, and no
        /// matching spec with a dictionary price of 10.00 gives 10.00. The INNER JOIN leaves out
        /// group items whose code has no dictionary row.
        /// </summary>
        private string SQL_GETLIST = @"SELECT * FROM (SELECT g.RID,g.MasterID,g.Item_Code,g.Item_SpecCode,g.Item_Spec,g.Quantity,dict.Item_Type,dict.Category_Code,dict.Item_Name,dict.Unit,dict.Category_Code as Item_Category,case when Spec_Price is null then dict.Price else Spec_Price end  as Price
FROM va_Charge_Group_Items g 
INNER JOIN va_ChargeItems dict on g.Item_Code=dict.Item_Code
LEFT JOIN va_ChargeItem_Specs specs on (dict.RID=specs.ItemID AND g.Item_SpecCode=specs.Spec_Code)) AS T";
        /// <summary>
        /// GetDataListCnt fills {0} with the list query wrapped as a derived table.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}";
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        /// <summary>
        /// Insert and Update on the same instance overwrite this with each call's parameters.
        /// </summary>
        private SqlParameter[] parms;
        #region ChargeGroupItem()

        /// <summary>
        /// ChargeGroupItem构造函数
        /// </summary>
        public ChargeGroupItem()
        {
        }
        #endregion

        #region Insert(ChargeGroupItemInfo entity)

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="entity">ChargeGroupItemInfo实体对象</param>
        /// <returns>操作是否成功</returns>
        public bool Insert(ChargeGroupItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // GetParameters also supplies @RID, which the insert text does not reference.
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the row is kept or discarded with the
                // caller's commit or rollback.
                int cnt = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                return cnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried into the new one. The
                // transaction is left as it is, and rolling it back is up to the caller.
                throw new Exception(CODE_PATH + "ChargeGroupItem.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region DeleteByMasterID(int masterID, SqlTransaction trans)

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="masterID">主档ID</param>
        /// <returns>操作是否成功</returns>
        public bool DeleteByMasterID(int masterID, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] myParms = new SqlParameter[] { SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, masterID) };

                // Removes every item of the master in one statement. A false result also comes
                // back when the master simply had no items, so false does not always mean an
                // error.
                int cnt = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_MASTERID, myParms);

                return cnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.DeleteByMasterID(...):" + ex.Message);
            }
        }
        #endregion

        #region Update(ChargeGroupItemInfo entity)

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="entity">ChargeGroupItemInfo实体对象</param>
        /// <returns>操作是否成功</returns>
        public bool Update(ChargeGroupItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs outside any transaction on its own connection. The row is matched by
                // entity.RID, so that field must hold the existing key. The result is true when a
                // row was changed.
                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return cnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region ExistsByID(int rID)

        /// <summary>
        /// 是否已存在该记录
        /// </summary>
        /// <returns>bool</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] myParms = GetKeyParameter(rID);

                // Only whether a first row exists matters, and the reader is closed right after
                // reading it.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, myParms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.ExistsByID(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Works like ExistsByID, but matches the Item_Name parameter, sent as VarChar.
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] myParms = new SqlParameter[] {
					SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
				};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, myParms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.ExistsByName(...):" + ex.Message);
            }
        }

        #region GetEntity(int rID)

        /// <summary>
        /// 获得ChargeGroupItemInfo实体对象
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns>ChargeGroupItemInfo实体对象</returns>
        public ChargeGroupItemInfo GetEntity(int rID)
        {
            // Created before the query, so when no row has the key the caller gets this entity
            // with its fields untouched instead of null.
            ChargeGroupItemInfo entity = new ChargeGroupItemInfo();
            try
            {
                SqlParameter[] myParms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, myParms);
                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on a DBNull value, which ends in
                    // the wrapped exception. ToString on DBNull gives an empty string for the text
                    // columns.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                    entity.Item_Spec = dr["Item_Spec"].ToString();
                    entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataList(string sqlFilter, string orderBy)

        /// <summary>
        /// 获得数据列表
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <param name="orderBy">orderBy</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty. Only the trimmed, upper-cased copy is checked,
            // while the original text is the one appended.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method adds WHERE 1=1 AND itself, so a filter like "and Quantity>1" would become
            // "AND and Quantity>1".
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            // These checks sit outside the try, so their messages carry no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string cmdText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "MasterID=5" with order "Item_Code" gives "...) AS T WHERE 1=1
                // AND MasterID=5 ORDER BY Item_Code".
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);

                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 获得查询结果数
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Same filter rules as GetDataList, but the checks here are inside the try, so
                // their messages are rewrapped with CODE_PATH.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Unlike GetDataList, the prefix here is WHERE alone.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Example: filter "MasterID=5" gives "SELECT COUNT(*) FROM ((list query)) as t
                // WHERE MasterID=5". The count is taken over the joined rows, so items dropped by
                // the inner join are not counted.
                string tableName = "(" + SQL_GETLIST + ") as t";
                string cmdText = string.Format(SQL_GETLIST_CNT, tableName) + " " + sqlFilter;

                // COUNT(*) yields an int, which the unboxing cast needs. This call uses the
                // inherited ConnectionString rather than DBConfig.ConnectionString.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.GetDataListCnt(...):" + ex.Message);
            }
        }


        #region GetParameters(ChargeGroupItemInfo entity)

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="entity">ChargeGroupItemInfo实体对象</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(ChargeGroupItemInfo entity)
        {
            // Insert and Update both use this array, so its parameter names must match those used
            // in SQL_INSERT and SQL_UPDATE.
            return new SqlParameter[] {
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
					SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, entity.MasterID),
					SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code),
					SQLHelper.MakeInParam("@Item_SpecCode", SqlDbType.VarChar, entity.Item_SpecCode),
					SQLHelper.MakeInParam("@Item_Spec", SqlDbType.VarChar, entity.Item_Spec),
					SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal, entity.Quantity)
				};
        }
        #endregion

        #region GetKeyParameter(int rID)

        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[] { 
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
			};
        }
        #endregion
    }
}

/*
 * Reads and writes the items of a charge group in Charge_Group_Items, each tied to its group
 * through MasterID. Insert and DeleteByMasterID run on the caller's SqlTransaction, so item rows
 * can be deleted and inserted in the same transaction as their group. Update, the existence checks
 * and the lists open their own connections. Insert and Update store their parameters in the shared
 * parms field, which both list queries then send. Every SQL failure is rethrown as a plain
 * Exception whose message starts with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// 套餐项目数据层
    /// </summary>
    public class ChargeGroupItem : DAOBase
    {
        /// <summary>
        /// Prefix for wrapped errors, so a message reads
        /// "DAL.ChargeGroupItem.ChargeGroupItem.Insert(...):" followed by the original text.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeGroupItem.";

        /// <summary>
        /// Shared per instance: Insert and Update overwrite it, and GetDataList and
        /// GetDataListWithPrice send whatever it holds at that moment, which is null on a fresh
        /// instance.
        /// </summary>
        private SqlParameter[] parms;

        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "Charge_Group_Items(MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity)VALUES(@MasterID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Price,@Quantity)");
        private string SQL_DELETE_BY_MASTERID = string.Concat("DELETE FROM ", Tb_Prefix, "Charge_Group_Items WHERE MasterID=@MasterID");
        /// <summary>
        /// RID is set to the value it is matched on, so the key stays the same while every other
        /// column, MasterID included, is overwritten from the entity.
        /// </summary>
        private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "Charge_Group_Items SET RID=@RID,MasterID=@MasterID,Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity WHERE RID=@RID");
        private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "Charge_Group_Items WHERE RID=@RID");
        private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "Charge_Group_Items WHERE RID=@RID");
        /// <summary>
        /// Matches the name across every group, because MasterID is not part of the condition.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "Charge_Group_Items WHERE Item_Name=@Item_Name");
        private string SQL_GETLIST = string.Concat("SELECT * FROM ", Tb_Prefix, "Charge_Group_Items");
        /// <summary>
        /// Returns the dictionary's Price instead of the Price stored on the item row, plus the
        /// dictionary Category_Code as Item_Category. The inner join leaves out items whose
        /// Item_Code has no ChargeItem_Dict row.
        /// </summary>
        private string SQL_GETLIST_WITHPRICE = string.Concat(new string[] { "SELECT gi.RID,gi.MasterID,gi.Item_Type,gi.Item_Code,gi.Item_Name,gi.Unit,gi.Quantity,dict.Price,dict.Category_Code as Item_Category FROM ", Tb_Prefix, "Charge_Group_Items gi INNER JOIN ", Tb_Prefix, "ChargeItem_Dict dict on gi.Item_Code=dict.Item_Code" });
        private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", Tb_Prefix, "Charge_Group_Items");
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");


        /// <summary>
        /// 向KS_Charge_Group_Items表插入一条数据。
        /// </summary>
        /// <param name="entity">参数实体</param>
        /// <returns>插入成功即返回true,否则返回false</returns>
        public bool Insert(ChargeGroupItemInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);

                // Runs on the transaction's connection, so the row is kept only if the caller
                // commits.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception type and stack trace
                // are not kept in the new exception.
                throw new Exception(CODE_PATH + "ChargeGroupItem.Insert(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 从KS_Charge_Group_Items表删除指定套餐的项目数据。(delete)
        /// </summary>
        /// <param name="masterID">套餐ID</param>
        /// <returns>成功返回true,否则返回false</returns>
        public bool DeleteByMasterID(int masterID, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, masterID) };
                // Removes every item of the group in one statement. A group with no items affects
                // 0 rows and returns false, which is not an error.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_MASTERID, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.DeleteByMasterID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 更新KS_Charge_Group_Items表的一条数据。
        /// </summary>
        /// <param name="entity">参数实体</param>
        /// <returns>成功返回true,否则返回false</returns>
        public bool Update(ChargeGroupItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // Uses its own DBConfig connection and no transaction, so the change commits at
                // once and cannot be rolled back together with a group change.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 判断RID是否已经存在
        /// </summary>
        /// <param name="rID">项目ID</param>
        public bool ExistsByID(int rID)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (sdr.Read())
                {
                    result = true;
                }
                sdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 判断项目名称是否已经存在
        /// </summary>
        /// <param name="item_Name">项目名称</param>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name) };
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (sdr.Read())
                {
                    result = true;
                }
                sdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据主键获取一个实体.
        /// </summary>
        /// <param name="rID">项目ID</param>
        /// <returns>套餐项目实体</returns>
        public ChargeGroupItemInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID returns a blank entity, not null; callers
            // must check its fields to detect a miss.
            ChargeGroupItemInfo entity = new ChargeGroupItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (sdr.Read())
                {
                    // A DBNull in RID, MasterID, Price or Quantity makes Convert throw, which
                    // reaches the caller as the wrapped exception. The string columns become empty
                    // text instead.
                    entity.RID = Convert.ToInt32(sdr["RID"]);
                    entity.MasterID = Convert.ToInt32(sdr["MasterID"]);
                    entity.Item_Type = sdr["Item_Type"].ToString();
                    entity.Item_Code = sdr["Item_Code"].ToString();
                    entity.Item_Name = sdr["Item_Name"].ToString();
                    entity.Unit = sdr["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(sdr["Price"]);
                    entity.Quantity = Convert.ToDecimal(sdr["Quantity"]);
                }
                sdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取所有数据
        /// </summary>
        /// <param name="sqlFilter">条件语句(注意:不能以where 和 and开头)</param>
        /// <param name="orderBy">排序字段和方式</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // 检查是否是以非法的字符开头
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            // Only the start of the trimmed, upper-cased text is checked. A leading column name
            // such as AND_FLAG is therefore refused as well. These throws sit outside the try, so
            // they carry no CODE_PATH prefix.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSQL = SQL_GETLIST;
            // For example, filter "MasterID=5" with orderBy "RID" appends " WHERE 1=1 AND
            // MasterID=5 ORDER BY RID". Both values are inserted as raw SQL text, so literals must
            // be quoted by the caller.
            if (!string.IsNullOrEmpty(sqlFilter))
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                strSQL += " ORDER BY " + orderBy;

            try
            {
                // The SQL text has no placeholders, but the shared parms field is still sent. It
                // is null on a fresh instance and holds the last entity's parameters after Insert
                // or Update.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表数据  返回项目价格
        /// </summary>
        /// <param name="sqlFilter">条件语句(注意:不能以where 和 and开头)</param>
        /// <param name="orderBy">排序字段和方式</param>
        /// <returns>数据集</returns>
        public DataTable GetDataListWithPrice(string sqlFilter, string orderBy)
        {
            // 检查是否是以非法的字符开头
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The checks and assembly are the same as in GetDataList. Item_Code and Price exist in
            // both joined tables, so a filter naming them must qualify them as gi or dict.
            string strSQL = SQL_GETLIST_WITHPRICE;
            if (!string.IsNullOrEmpty(sqlFilter))
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                strSQL += " ORDER BY " + orderBy;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.GetDataListWithPrice(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录数量
        /// </summary>
        /// <param name="sqlFilter">条件语句(注意:不能以where 和 and开头)</param>
        /// <returns>记录数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation runs inside the try here, so its messages come back with the
                // CODE_PATH prefix.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                // No 1=1 is needed because the filter follows WHERE directly, and an empty filter
                // counts every item row. For example, "MasterID=5" gives SELECT COUNT(*) FROM
                // <prefix>Charge_Group_Items WHERE MasterID=5.
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // The connection string comes from DAOBase rather than DBConfig. COUNT(*) returns
                // an int, so the direct cast holds.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroupItem.GetDataListCnt(...):" + ex.Message);
            }
        }


        #region "私有方法"
        /// <summary>
        /// 把模型对应到参数对象
        /// </summary>
        /// <param name="entity">模型</param>
        /// <returns>参数</returns>
        private SqlParameter[] GetParameters(ChargeGroupItemInfo entity)
        {
            // All eight parameters are always built. @RID is needed by SQL_UPDATE's WHERE clause
            // and goes unused by SQL_INSERT. Strings are sent as VarChar, and Price and Quantity
            // as Decimal.
            return new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID)
,				SQLHelper.MakeInParam("@MasterID", SqlDbType.Int,entity.MasterID)
,				SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar,entity.Item_Type)
,				SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,entity.Item_Code)
,				SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar,entity.Item_Name)
,				SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar,entity.Unit)
,                SQLHelper.MakeInParam("@Price", SqlDbType.Decimal, entity.Price)
,                SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal, entity.Quantity)
			};
        }

        /// <summary>
        /// 根据主键拼接参数
        /// </summary>
        /// <param name="rID">参数</param>
        /// <returns>参数</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[] { 
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
        }
        #endregion
    }
}

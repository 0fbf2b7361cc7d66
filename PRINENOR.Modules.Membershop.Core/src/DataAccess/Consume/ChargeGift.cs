/*
 * Reads and writes rows of the prefixed Charge_Gifts table for ChargeGiftInfo entities, with one
 * SQL statement per public method. Insert and Update turn an entity into a parameter array through
 * GetParameters and store it in the shared parms field before executing. Delete, ExistsByID and
 * GetEntity look a row up by RID through GetKeyParameter. Insert runs inside a caller-supplied
 * transaction, while the other methods open their own connection from configuration. The list and
 * count methods take a raw filter fragment, refuse one that starts with WHERE or AND, and either
 * splice it into SQL text or pass it to the paging stored procedure.
 */
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Modules.Membershop.Core.DataAccess;

    public class ChargeGift: DAOBase
    {
        private const string CODE_PATH = "DAL.ChargeGi\u001Et.";        
        /// <summary>
        /// Table-name prefix read once from DBConfig when the class is first used; every statement
        /// string below concatenates it, so all of them target the same prefixed table.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// Holds the array last built by Insert or Update; it is an instance field, so all calls on
        /// one ChargeGift object share it.
        /// </summary>
        private SqlParameter[] parms;
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Charge_Gifts WHERE RID=@RID"; 
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Charge_Gifts WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Charge_Gifts WHERE Item_Name=@Item_Name"; 
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Charge_Gifts WHERE RID=@RID"; 
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Charge_Gifts"; 
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Charge_Gifts"; 
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Charge_Gifts(MasterID,Item_Code,Item_Name,Unit,Price,Quantity,Charges,Gift_Type,Settle_Account_Flag)VALUES(@MasterID,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Charges,@Gift_Type,@Settle_Account_Flag)"; 
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Charge_Gifts SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Charges=@Charges,Gift_Type=@Gift_Type,Settle_Account_Flag=@Settle_Account_Flag WHERE RID=@RID";
        /// <summary>
        /// Paging stored procedure name, built with the same prefix; only the paged GetDataList
        /// overload calls it.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeGiftInfo entity, SqlTransaction trans)
        {
            try
            {
                // The statement runs on the caller's transaction, so the caller owns commit or
                // rollback; this method neither opens nor closes a connection.
                parms = GetParameters(entity);
                int iRet = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was written; the generated RID is not read back.
                return iRet > 0;
            }
            catch (Exception e)
            {
                // Only the message of the original exception is carried over, behind the class and
                // method path.
                throw new Exception("DAL.ChargeGift.ChargeGift.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">rID</param>
        /// <returns>是否删除成功</returns>
        public bool Delete(int rID)
        {
            try
            {
                // Delete runs on its own connection, outside any transaction, and reports false
                // when no row has the given RID.
                SqlParameter[] parm = GetKeyParameter(rID);
                int iRet = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parm);
                return iRet > 0;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        public bool Update(PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeGiftInfo entity)
        {
            try
            {
                // entity.RID selects the row through WHERE RID=@RID, and every other column is
                // overwritten with the entity's current values.
                parms = GetParameters(entity);
                int iRet = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return iRet > 0;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 此记录是否已经存在(外键等表)
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parm = GetKeyParameter(rID);
                // SELECT * is used only for presence: one successful Read means at least one row
                // has this RID.
                SqlDataReader dr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parm);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 此记录是否已经存在
        /// </summary>
        /// <param name="item_Name">item_Name</param>
        /// <returns></returns>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                // The name is the only condition, so any row with this Item_Name makes the result
                // true, however many there are.
                SqlParameter[] parm = new SqlParameter[] 
                {
                    PRINENOR.Utils.SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
                };
                SqlDataReader dr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parm);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据rID得到实体类
        /// </summary>
        /// <param name="rID">rID</param>
        /// <returns>获取得到的实体类</returns>
        public PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeGiftInfo GetEntity(int rID)
        {
            // Created before the query and returned unchanged when no row matches, so a missing
            // RID yields a default-constructed ChargeGiftInfo rather than null.
            PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeGiftInfo item = new PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeGiftInfo();
            try
            {
                SqlParameter[] parm = GetKeyParameter(rID);
                SqlDataReader dr = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parm);
                if (dr.Read())
                {
                    // Numeric columns go through Convert, which throws on a database NULL and
                    // sends control to the catch; text columns use ToString, which turns a NULL
                    // into an empty string.
                    item.RID = Convert.ToInt32(dr["RID"]);
                    item.MasterID = Convert.ToInt32(dr["MasterID"]);
                    item.Item_Code = dr["Item_Code"].ToString();
                    item.Item_Name = dr["Item_Name"].ToString();
                    item.Unit = dr["Unit"].ToString();
                    item.Price = Convert.ToDecimal(dr["Price"]);
                    item.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    item.Charges = Convert.ToDecimal(dr["Charges"]);
                    item.Gift_Type = dr["Gift_Type"].ToString();
                    item.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
                }
                dr.Close();
                return item;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按条件获取记录列表
        /// </summary>
        /// <param name="sqlFilter">查询条件字符串，不带"where"关键词</param>
        /// <param name="orderBy">排序</param>
        /// <returns>记录列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty. The test runs on a trimmed, upper-cased copy, so
            // ' where Price>1' is refused as well as 'WHERE ...', but the untouched original is
            // what gets spliced in.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilerUp = sqlFilter.ToUpper().Trim();
            // These validation throws sit outside the try, so they reach the caller without the
            // method prefix.
            if (sqlFilerUp.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilerUp.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter 'Price > 10' produces SELECT * FROM the prefixed Charge_Gifts
                // table followed by WHERE 1=1  AND Price > 10. The filter and orderBy are inserted
                // as text, not bound as values.
                strSql = strSql + " WHERE 1=1 " + " AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy supplies only the sort columns; this method adds the ORDER BY keyword
                // itself.
                strSql = strSql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, strSql, parms);
                // The first result table is returned; an empty filter returns every row.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按条件获取记录列表(分页)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">查询条件字符串，不带"where"关键词</param>
        /// <param name="orderBy">排序</param>
        /// <returns>记录列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same filter checks as the unpaged overload, but here the fragment is not spliced
            // into SQL and is passed as @SqlFilter instead.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilerUp = sqlFilter.ToUpper().Trim();
            if (sqlFilerUp.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilerUp.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            #region 使用存储过程分页

            // The procedure receives the table name, filter, key column RID, sort text, page index
            // and page size; how rows are paged is decided inside the procedure.
            SqlParameter[] parametersPager = new SqlParameter[]{ 
                PRINENOR.Utils.SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix + "Charge_Gifts"), //表名 
                PRINENOR.Utils.SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),//查询条件 
                PRINENOR.Utils.SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"), //主键
                PRINENOR.Utils.SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy),//排序
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),//当前页码
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)//分页大小
            };

            try
            {
                // Unlike most methods here, this one connects through the inherited
                // ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(base.ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, parametersPager);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.GetDataList(...):" + e.Message);
            }

            #endregion
        }

        /// <summary>
        /// 获取某一查询条件的总记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {

                // These checks are inside the try, so a rejected filter comes back wrapped with
                // the GetDataListCnt prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilerUp = sqlFilter.ToUpper().Trim();
                if (sqlFilerUp.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilerUp.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: 'MasterID=3' becomes SELECT COUNT(*) FROM the prefixed table WHERE
                    // MasterID=3; an empty filter leaves only a trailing space and counts all
                    // rows.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                String strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int scalar, which matches the unboxing cast; the inherited
                // ConnectionString is used.
                return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, strSql);
            }
            catch (Exception e)
            {
                throw new Exception("DAL.ChargeGift.ChargeGift.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 得到预编译参数
        /// </summary>
        /// <param name="entity">实体类</param>
        private SqlParameter[] GetParameters(PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeGiftInfo entity)
        {
            // Ten parameters, one per column plus @RID; Insert and Update share this array, and
            // each statement uses only the names it references.
            return new SqlParameter[] 
            {
                PRINENOR.Utils.SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                PRINENOR.Utils.SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, entity.MasterID),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar, entity.Unit),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Price", SqlDbType.Decimal, entity.Price),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal, entity.Quantity),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Charges", SqlDbType.Decimal, entity.Charges),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Gift_Type", SqlDbType.VarChar, entity.Gift_Type),
                PRINENOR.Utils.SQLHelper.MakeInParam("@Settle_Account_Flag", SqlDbType.VarChar, entity.Settle_Account_Flag)
            };
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[] 
            {
                PRINENOR.Utils.SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };
        }
    }
}

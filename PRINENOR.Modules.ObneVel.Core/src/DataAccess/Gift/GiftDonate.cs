/*
 * Reads and writes rows of the Gift_Donate_Master table, whose name is prefixed by
 * DBConfig.Tb_Prefix, as GiftDonateInfo entities through SQLHelper on SQL Server. SQL text is
 * built once per instance from that prefix. Write methods that take a SqlTransaction run inside
 * the caller's transaction, while Delete, Update and the read methods work on their own
 * connection. Entities go to the database through GetParameters and come back through FillEntity,
 * which cover the same columns. Every public method that touches the database rethrows failures as
 * a new Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// 捐赠主档  数据访问接口
    /// </summary>
    public class GiftDonate : DAOBase
    {

        #region Fields

        /// <summary>
        /// Error prefix; together with the method text it yields messages such as
        /// "DAL.GiftDonate.GiftDonate.Insert(...):" followed by the original exception message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftDonate.";
        /// <summary>
        /// Parameter array held by the instance; UpdateBillStatus, UpdateCXBizNo, UpdateBizNo,
        /// Insert and Update overwrite it on each call, while Delete, the Exists and GetEntity
        /// methods and the paged list build local arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        #endregion

        #region Ctors

        /// <summary>
        /// 构造函数
        /// </summary>
        public GiftDonate()
        { }

        #endregion

        #region SQLs

        /// <summary>
        /// Static, so it is read from DBConfig once when the type is first used; the instance SQL
        /// fields below are concatenated from it as each instance is created, so a later change to
        /// DBConfig.Tb_Prefix does not reach them.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// RID is left out of the column list; the trailing SELECT SCOPE_IDENTITY() makes the batch
        /// return the key generated by this insert, which Insert reads through ExecuteScalar.
        /// </summary>
        string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Gift_Donate_Master(Shop_Code,Shop_Name,Donate_Type,Donate_BizNo,BizNo,CardNo,MemberID,Name,MobileNo,Customer_Type,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Stock_Bill_No,Operate_Date,Operator_Code,Operator_Name,Remark)"
                          + @"VALUES(@Shop_Code,@Shop_Name,@Donate_Type,@Donate_BizNo,@BizNo,@CardNo,@MemberID,@Name,@MobileNo,@Customer_Type,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Stock_Bill_No,@Operate_Date,@Operator_Code,@Operator_Name,@Remark);SELECT SCOPE_IDENTITY() AS ID";

        string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Gift_Donate_Master WHERE RID=@RID";

        /// <summary>
        /// Rewrites only the listed columns; Donate_BizNo, Bill_Status, Bill_Type, BCX_BizNo,
        /// CX_BizNo and Stock_Bill_No keep their stored values here, and Bill_Status and CX_BizNo
        /// change only through their single-column statements below.
        /// </summary>
        string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "Gift_Donate_Master SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Donate_Type=@Donate_Type,BizNo=@BizNo,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,Customer_Type=@Customer_Type,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Remark=@Remark WHERE RID=@RID";

        string SQL_UPDATE_BIZNO = @"UPDATE " + Tb_Prefix + "Gift_Donate_Master SET BizNo=@BizNo WHERE RID=@RID";

        string SQL_UPDATE_STOCK_BILL_NO = @"UPDATE " + Tb_Prefix + "Gift_Donate_Master SET Stock_Bill_No=@Stock_Bill_No WHERE RID=@RID";

        string SQL_UPDATE_BILLSTATUS = @"UPDATE " + Tb_Prefix + "Gift_Donate_Master SET Bill_Status=@Bill_Status WHERE RID=@RID";

        string SQL_UPDATE_CXBIZNO = @"UPDATE " + Tb_Prefix + "Gift_Donate_Master SET CX_BizNo=@CX_BizNo WHERE RID=@RID";

        string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE RID=@RID";

        string SQL_GETENTITY_BY_BIZNO = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE BizNo=@BizNo";

        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether any row comes back.
        /// </summary>
        string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE RID=@RID";

        /// <summary>
        /// Matches on shop name, so ExistsByName reports true if any donation row carries that shop
        /// name.
        /// </summary>
        string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master WHERE Shop_Name=@Shop_Name";

        /// <summary>
        /// Base text for the unpaged list; GetDataList appends the filter and ORDER BY clause to
        /// it.
        /// </summary>
        string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Master";

        /// <summary>
        /// GetDataListCnt appends "WHERE " plus the filter, unlike the list query, which uses
        /// "WHERE 1=1 AND ".
        /// </summary>
        string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Donate_Master";

        /// <summary>
        /// Stored procedure called by the paged GetDataList with table name, filter, key column
        /// RID, order text, page index and page size.
        /// </summary>
        string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region Methods

        /// <summary>
        /// 修改单据状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="billStatus"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                    SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar, billStatus)
                };

                // Runs on the caller's transaction, so the status change commits or rolls back
                // with the caller's other work; a key with no matching row affects 0 rows and
                // gives false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改促销业务号
        /// </summary>
        /// <param name="key"></param>
        /// <param name="cxBizNo"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                    SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar, cxBizNo)
                };

                // Also bound to the caller's transaction; false means no row has this RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.UpdateCXBizNo(...):" + ex.Message);
            }
        }

        #region 生成表结构

        /// <summary>
        /// Inserts the entity inside the caller's transaction and reports the new key through
        /// masterID. The return value is true whenever no exception occurs, so masterID staying 0
        /// is the only sign that no key above zero came back.
        /// </summary>
        public bool Insert(GiftDonateInfo entity, SqlTransaction trans, out int masterID)
        {
            masterID = 0;
            try
            {
                // The array also holds @RID from entity.RID, which SQL_INSERT does not reference.
                parms = GetParameters(entity);

                // The result is the SCOPE_IDENTITY() value from the batch; for example, a new row
                // keyed 42 comes back as 42, passes the check below and sets masterID to 42.
                object result = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if (result != null && Convert.ToInt32(result) > 0)
                {
                    masterID = int.Parse(result.ToString());
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据编号修改捐赠业务号
        /// </summary>
        /// <param name="bizNo">业务号</param>
        /// <param name="chargeID">编号</param>
        /// <returns>执行是否成功</returns>
        public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo),
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, chargeID)
                };
                // Parameter order follows the signature: bizNo first, then chargeID, which is
                // matched against RID, all on the caller's transaction.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BIZNO, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.UpdateBizNo(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 已经作废!
        /// </summary>
        /// <param name="stockBillNo"></param>
        /// <param name="RID"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateStockBillNo(string stockBillNo, int RID, SqlTransaction trans)
        {
            throw new Exception("已经作废!");
        }

        /// <summary>
        /// 删除指定的记录
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>执行是否成功</returns>
        public bool Delete(int rID)
        {
            try
            {
                // Uses its own connection from DBConfig.ConnectionString rather than a
                // transaction, so the delete commits on its own; returns false when no row has
                // this RID.
                SqlParameter[] parms = GetKeyParameter(rID);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>执行是否成功</returns>
        public bool Update(GiftDonateInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Matches on entity.RID, so an entity whose RID is not in the table updates
                // nothing and yields false; it runs outside any caller transaction.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断指定记录是否已存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the first row matters; any row returned for the key means the record
                // exists.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断指定记录是否已存在
        /// </summary>
        /// <param name="shop_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string shop_Name)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, shop_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据编号获取记录实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public GiftDonateInfo GetEntity(int rID)
        {
            // Created before the query so that a missing RID returns this entity as its
            // constructor left it rather than null; callers must tell the two apart by its field
            // values.
            GiftDonateInfo entity = new GiftDonateInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                        CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据单据号获取记录实体
        /// </summary>
        /// <param name="bizNo">单据号</param>
        /// <returns></returns>
        public GiftDonateInfo GetEntityByBizNo(string bizNo)
        {
            // If several rows share the BizNo, only the first row the reader returns is used; with
            // none, the new entity is returned unfilled.
            GiftDonateInfo entity = new GiftDonateInfo();

            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                        CommandType.Text, SQL_GETENTITY_BY_BIZNO, parms);

                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetEntityByBizNo(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 填充实体
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(GiftDonateInfo entity, SqlDataReader dr)
        {
            // RID and Operate_Date go through Convert, which throws on a NULL column and sends the
            // error to the caller's catch; the string columns use ToString, which turns NULL into
            // an empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Donate_Type = dr["Donate_Type"].ToString();
            entity.Donate_BizNo = dr["Donate_BizNo"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Customer_Type = dr["Customer_Type"].ToString();
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            // Stock_Bill_No is assigned only when the column is not NULL, so a NULL leaves
            // whatever value the entity already had instead of an empty string.
            if (dr["Stock_Bill_No"] != null && dr["Stock_Bill_No"] != System.DBNull.Value)
            {
                entity.Stock_Bill_No = dr["Stock_Bill_No"].ToString();
            }
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Remark = dr["Remark"].ToString();
        }

        /// <summary>
        /// 获取对象列表
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序SQL语句</param>
        /// <returns>返回查询的对象列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty; the uppercase trimmed copy feeds only the keyword
            // checks, so the filter itself keeps its case and spacing.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter must be a bare condition because the method adds WHERE and AND itself.
            // The test is a prefix check on the trimmed text, so "  where x=1" is rejected, and so
            // is any filter whose first word merely begins with WHERE or AND, such as a column
            // named ANDROID.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
            }

            string sqlText = SQL_GETLIST;


            // Example: filter "Bill_Status='1'" with orderBy "RID DESC" produces SELECT * FROM
            // <prefix>Gift_Donate_Master WHERE 1=1 AND Bill_Status='1' ORDER BY RID DESC; both
            // texts are appended as written.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }

            // The keyword checks above throw outside this try, so their messages reach the caller
            // without the CODE_PATH prefix.
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                    CommandType.Text, sqlText, parms);

                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取(分页)对象列表
        /// </summary>
        /// <param name="currPage">当前页下标，从1开始</param>
        /// <param name="pageSize">每页包含的记录数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序SQL语句</param>
        /// <returns>返回查询的对象列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
            }

            // The filter goes to the procedure without a WHERE prefix, RID is named as the key
            // column, and orderBy is passed as given, even when null.
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"Gift_Donate_Master"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

            try
            {
                // Uses the base class's ConnectionString member, not DBConfig.ConnectionString as
                // the unpaged list does.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取对象列表记录数
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <returns>返回查询对象的记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the keyword checks sit inside the try, so their exceptions come out
                // rewrapped with the CODE_PATH prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: filter "Shop_Code='01'" gives SELECT COUNT(*) FROM
                    // <prefix>Gift_Donate_Master WHERE Shop_Code='01'; an empty filter leaves only
                    // a trailing space and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) yields an SQL int, which ExecuteScalar returns boxed as Int32, so the
                // direct unboxing cast matches.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion 生成表结构

        #region 公共方法

        /// <summary>
        /// 获取实体参数
        /// </summary>
        private SqlParameter[] GetParameters(GiftDonateInfo entity)
        {
            // One array serves both Insert and Update; each statement uses only the names it
            // references, so @RID feeds only the UPDATE's WHERE clause, and @Donate_BizNo,
            // @Bill_Status and similar are ignored by the UPDATE.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar,entity.Shop_Name),
                SQLHelper.MakeInParam("@Donate_Type", SqlDbType.VarChar,entity.Donate_Type),
                SQLHelper.MakeInParam("@Donate_BizNo", SqlDbType.VarChar,entity.Donate_BizNo),
                SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar,entity.BizNo),
                SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar,entity.CardNo),
                SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar,entity.MemberID),
                SQLHelper.MakeInParam("@Name", SqlDbType.VarChar,entity.Name),
                SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar,entity.MobileNo),
                SQLHelper.MakeInParam("@Customer_Type", SqlDbType.VarChar,entity.Customer_Type),
                SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar,entity.Bill_Status),
                SQLHelper.MakeInParam("@Bill_Type", SqlDbType.VarChar,entity.Bill_Type),
                SQLHelper.MakeInParam("@BCX_BizNo", SqlDbType.VarChar,entity.BCX_BizNo),
                SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar,entity.CX_BizNo),
                SQLHelper.MakeInParam("@Stock_Bill_No", SqlDbType.VarChar,entity.Stock_Bill_No),
                SQLHelper.MakeInParam("@Operate_Date", SqlDbType.DateTime,entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar,entity.Remark)};
        }

        /// <summary>
        /// 获取主键查询参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter used by Delete, ExistsByID and GetEntity, whose statements all
            // filter on RID=@RID.
            return new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
        }

        #endregion

        #endregion
    }
}

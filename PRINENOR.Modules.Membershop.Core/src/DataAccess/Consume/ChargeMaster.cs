/*
 * Reads and writes rows of the prefixed Charge_Master table and computes aggregates over it and
 * over the Charge_Payments_View view. Each SQL text is built once per instance from the table
 * prefix in DBConfig. Insert and the three single-column updates run on a SqlTransaction the
 * caller owns, so they commit or roll back with the caller's other work, and they share the
 * instance field parms. The lookups, the delete and the list queries open their own connections
 * instead. Rows come back either as ChargeMasterInfo objects, filled column by column by
 * FillEntity, or as DataTables. The list, count and total queries take a raw condition from the
 * caller, reject one that starts with WHERE or AND, and add the WHERE themselves.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    /// <summary>
    /// 数据访问类:ChargeMaster
    /// </summary>
    public class ChargeMaster:DAOBase
    {
        /// <summary>
        /// 错误代码开始
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeMaster.";
        /// <summary>
        /// 表前缀，与配置文件中的设置一致
        /// </summary>
        
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// 插入记录的Insert SQL
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Charge_Master(Shop_Code,Shop_Name,Merchant_Code,Merchant_Name,Charge_Biz_Type,BizNo,CardNo,MemberID,Name,Sex,MobileNo,Operate_Date,Operator_Code,Operator_Name,Costs,Charges,Discounts,PayAmount,Cost_Points,Donate_Points,SK_Amount,ZL_Amount,PayType_Desc,Customer_Type,Gift_Desc,Member_PointCardID,PointCard_ConsumeQuantity,PointCard_ID,PointCard_Name,Remark,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Settle_Account_Flag,DataFrom,Payonline_OrderNo)VALUES(@Shop_Code,@Shop_Name,@Merchant_Code,@Merchant_Name,@Charge_Biz_Type,@BizNo,@CardNo,@MemberID,@Name,@Sex,@MobileNo,@Operate_Date,@Operator_Code,@Operator_Name,@Costs,@Charges,@Discounts,@PayAmount,@Cost_Points,@Donate_Points,@SK_Amount,@ZL_Amount,@PayType_Desc,@Customer_Type,@Gift_Desc,@Member_PointCardID,@PointCard_ConsumeQuantity,@PointCard_ID,@PointCard_Name,@Remark,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Settle_Account_Flag,@DataFrom,@Payonline_OrderNo);SELECT SCOPE_IDENTITY() AS ID";

        /// <summary>
        /// 删除记录的delete SQL
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Charge_Master WHERE Charge_ID=@Charge_ID";

        /// <summary>
        /// 修改记录的Update SQL
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Charge_Master SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Charge_Biz_Type=@Charge_Biz_Type,BizNo=@BizNo,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,Sex=@Sex,MobileNo=@MobileNo,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Costs=@Costs,Charges=@Charges,Discounts=@Discounts,SK_Amount=@SK_Amount,ZL_Amount=@ZL_Amount,PayType_Desc=@PayType_Desc,Customer_Type=@Customer_Type,Status=@Status,New_BizNo=@New_BizNo,Old_BizNo=@Old_BizNo,Gift_Desc=@Gift_Desc,Member_PointCardID=@Member_PointCardID,PointCard_ConsumeQuantity=@PointCard_ConsumeQuantity,PointCard_ID=@PointCard_ID,PointCard_Name=@PointCard_Name,Remark=@Remark,Settle_Account_Flag=@Settle_Account_Flag WHERE Charge_ID=@Charge_ID";

        /// <summary>
        /// Changes only BizNo on the row with the given Charge_ID and leaves every other column as
        /// it was inserted.
        /// </summary>
        private string SQL_UPDATE_BIZNO = "UPDATE " + Tb_Prefix + "Charge_Master SET BizNo=@BizNo WHERE Charge_ID=@Charge_ID";

        /// <summary>
        /// Single-column update of Bill_Status, run by UpdateBillStatus on the caller's
        /// transaction.
        /// </summary>
        private string SQL_UPDATE_BILLSTATUS = "UPDATE " + Tb_Prefix + "Charge_Master SET Bill_Status=@Bill_Status WHERE Charge_ID=@Charge_ID";

        /// <summary>
        /// Single-column update of CX_BizNo, run by UpdateCXBizNo on the caller's transaction.
        /// </summary>
        private string SQL_UPDATE_CXBIZNO = "UPDATE " + Tb_Prefix + "Charge_Master SET CX_BizNo=@CX_BizNo WHERE Charge_ID=@Charge_ID";

        /// <summary>
        /// 获取记录的select SQL
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Charge_Master WHERE Charge_ID=@Charge_ID";

        /// <summary>
        /// There is no ORDER BY here, so if several rows share a BizNo, the GetEntity overload that
        /// uses this text reads whichever row the server returns first.
        /// </summary>
        private string SQL_GETENTITY_BY_BIZNO = "SELECT * FROM " + Tb_Prefix + "Charge_Master WHERE BizNo=@BizNo";

        /// <summary>
        /// 检查记录是否存在的select SQL
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Charge_Master WHERE Charge_ID=@Charge_ID";

        /// <summary>
        /// 检查记录是否存在的select SQL(根据店铺名称)
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Charge_Master WHERE Shop_Name=@Shop_Name";

        /// <summary>
        /// 获取记录集的select SQL
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Charge_Master";

        /// <summary>
        /// 获取复合过滤条件的记录数量
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Charge_Master";

        // 读视图 Charge_Payments_View（支付明细连同其单据的列，如 018 的同名方法）：调用方的条件（门店、操作员、结账标志……）只指单据的列
        private string SQL_GET_PAYMENT_DATALIST = "SELECT Bill_Type,Bill_Status,PayType_Code,PayType_Name,PayAmount "
            + "FROM " + Tb_Prefix + "Charge_Payments_View";

        /// <summary>
        /// 获取总计记录的SQL
        /// </summary>
        private string SQL_GET_TOTALCHARGES = "SELECT SUM(Costs) AS TotalCosts,SUM(Discounts) as TotalDiscounts,"
            + "SUM(Charges) as TotalCharges,SUM(PayAmount) as TotalPayAmount FROM " + Tb_Prefix + "Charge_Master";

        /// <summary>
        /// 获取分页记录集的存储过程名称。存储过程传入参数[tbName 表名称][sqlFilter 过滤条件][pkField主键字段]
        /// [orderField 排序的字段][sortType 排序类型，0 升序 1 降序][pageIndex 当前页码][pageSize 页大小]
        /// 传出结果(传出记录集 dataset[0]=记录集 dataset[1][0]=总记录数 储出参数[totalRecordCount])
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// SqlParameter参数数组
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChargeMaster()
        {
        }

        /// <summary>
        /// ChargeMaster 增加一条记录，传参方式，采用事务(Transaction)处理以保证数据与聚合统计数据的一致性 
        /// </summary>
        /// <param name="entity">实体值</param>
        /// <returns>true|false</returns>
        public bool Insert(ChargeMasterInfo entity, SqlTransaction trans, out int chargeID)
        {
            // Set before the try because an out parameter must be assigned on every path; it stays
            // 0 when no usable identity comes back.
            chargeID = 0;
            try
            {
                // The array goes into the instance field parms, which UpdateBizNo,
                // UpdateBillStatus and UpdateCXBizNo also overwrite.
                this.parms = this.GetParameters(entity);
                // SQL_INSERT ends with SELECT SCOPE_IDENTITY(), so the scalar is the identity this
                // insert generated in the same scope on the transaction's connection, for example
                // 1045 for the new row.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_INSERT, this.parms);
                // Guards against a null scalar and non-positive values; in those cases chargeID
                // keeps 0, yet the method still returns true.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    // SCOPE_IDENTITY comes back as a numeric value, so it is parsed from its text
                    // form; for example "1045" becomes 1045.
                    chargeID = Int32.Parse(insertedID.ToString());
                }
                // True only means that no exception was thrown; callers need chargeID to learn the
                // new key.
                return true;
            }
            catch (Exception ex)
            {
                // Only the caught exception's message is carried over, prefixed with CODE_PATH and
                // the method name, so callers receive a plain Exception whatever failed; every
                // other method here wraps errors the same way.
                throw new Exception(CODE_PATH + "ChargeMaster.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// ChargeMaster 删除一条记录，传主键值
        /// </summary>
        /// <param name="charge_ID">主键值，唯一</param>
        /// <returns>true|false</returns>
        public bool Delete(int charge_ID)
        {
            try
            {
                // Builds the single @Charge_ID parameter that SQL_DELETE, SQL_EXISTS_BY_ID and
                // SQL_GETENTITY all expect.
                SqlParameter[] parms = this.GetKeyParameter(charge_ID);

                // Runs on its own connection from DBConfig rather than inside a transaction, so
                // the delete takes effect at once and cannot be rolled back together with other
                // writes.
                int iUpdNum = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                // False when no row has that key, for instance when the ID was already deleted.
                return iUpdNum > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Sets the BizNo of an existing row inside the caller's transaction; it returns false and
        /// changes nothing when no row matches chargeID.
        /// </summary>
        public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            try
            {
                this.parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo),
                    SQLHelper.MakeInParam("@Charge_ID", SqlDbType.Int, chargeID),
                };
                // Parameters are matched by name, so their order in the array does not matter.
                int iUpdNum = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_BIZNO, this.parms);

                return iUpdNum > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGift.UpdateBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// ChargeMaster 检查一条记录是否存在
        /// </summary>
        /// <param name="charge_ID">主键值，唯一</param>
        /// <returns>true|false</returns>
        public bool ExistsByID(int charge_ID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(charge_ID);

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // A single Read answers the question; the columns of the returned row are never
                // looked at.
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// ChargeMaster 检查一条记录是否存在(根据唯一名称)
        /// </summary>
        /// <param name="shop_Name">唯一名称</param>
        /// <returns>true|false</returns>
        public bool ExistsByName(string shop_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, shop_Name),
				};

                // True whenever at least one charge row carries that shop name, however many there
                // are.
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
                throw new Exception(CODE_PATH + "ChargeMaster.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// ChargeMaster 读取一个实体，无数据返回空实体
        /// </summary>
        /// <param name="charge_ID">主键</param>
        /// <returns>实体,无数据返回空实体</returns>
        public ChargeMasterInfo GetEntity(int charge_ID)
        {
            // Created up front so that a missing row yields a fresh ChargeMasterInfo with its
            // default values instead of null; to tell an empty result apart, callers have to
            // inspect its fields.
            ChargeMasterInfo entity = new ChargeMasterInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(charge_ID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Only the first row is read and mapped.
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Same contract as the key overload, but it matches on BizNo; SQL_GETENTITY_BY_BIZNO shows
        /// what happens when the number repeats.
        /// </summary>
        public ChargeMasterInfo GetEntity(string bizNo)
        {
            ChargeMasterInfo entity = new ChargeMasterInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo),
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BIZNO, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 从dr的值填充entity的实体
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <param name="dr">数据源</param>
        private void FillEntity(ChargeMasterInfo entity, SqlDataReader dr)
        {
            // Numeric and date columns go through Convert, which throws on DBNull. Charge_ID,
            // Operate_Date, the amounts, the points and the point-card counters must therefore be
            // non-null, or the whole load fails.
            entity.Charge_ID = Convert.ToInt32(dr["Charge_ID"]);
            // Text columns use ToString, which turns a database NULL into an empty string rather
            // than null.
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Merchant_Code = dr["Merchant_Code"].ToString();
            entity.Merchant_Name = dr["Merchant_Name"].ToString();
            entity.Charge_Biz_Type = dr["Charge_Biz_Type"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.Sex = dr["Sex"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Costs = Convert.ToDecimal(dr["Costs"]);
            entity.Charges = Convert.ToDecimal(dr["Charges"]);
            entity.Discounts = Convert.ToDecimal(dr["Discounts"]);
            entity.PayAmount = Convert.ToDecimal(dr["PayAmount"]);
            entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
            entity.Donate_Points = Convert.ToInt32(dr["Donate_Points"]);
            entity.SK_Amount = Convert.ToDecimal(dr["SK_Amount"]);
            entity.ZL_Amount = Convert.ToDecimal(dr["ZL_Amount"]);
            entity.PayType_Desc = dr["PayType_Desc"].ToString();
            entity.Customer_Type = dr["Customer_Type"].ToString();
            entity.Gift_Desc = dr["Gift_Desc"].ToString();
            entity.Member_PointCardID = Convert.ToInt32(dr["Member_PointCardID"]);
            entity.PointCard_ConsumeQuantity = Convert.ToInt32(dr["PointCard_ConsumeQuantity"]);
            // PointCard_ID is the only text column handled separately: when it is NULL, the
            // property keeps whatever default ChargeMasterInfo gives it instead of becoming an
            // empty string.
            if (dr["PointCard_ID"] != DBNull.Value)
                entity.PointCard_ID = dr["PointCard_ID"].ToString();
            entity.PointCard_Name = dr["PointCard_Name"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
            entity.DataFrom = dr["DataFrom"].ToString();
            entity.Payonline_OrderNo = dr["Payonline_OrderNo"].ToString();
        }

        /// <summary>
        /// 获取记录集的记录列表
        /// </summary>
        /// <param name="sqlFilter">sql where条件精确查询，不包括 where 关键字</param>
        /// <param name="orderBy">排序字段，请按照 orderBy desc 格式严格匹配, 不包括 order by 关键字</param>
        /// <returns>返回一个与表结构相同的DataTable结构对象</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // 限制只能以 sqlFilter 的条件格式传入
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-cased and trimmed only for this check, so " where x=1" and "And x=1" are
            // rejected too; the untouched sqlFilter is what goes into the SQL.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Copies the unfiltered SELECT into a local so the field itself stays unchanged for
            // later calls.
            string SQL_SELECT = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter is appended verbatim after "WHERE 1=1 AND "; for example
                // "Shop_Code='S01'" gives SELECT * FROM <prefix>Charge_Master WHERE 1=1 AND
                // Shop_Code='S01'. A null or empty filter adds no WHERE and returns every row.
                SQL_SELECT += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended as written, so "Operate_Date desc" becomes ORDER BY
                // Operate_Date desc; when it is empty, the row order is left to the server.
                SQL_SELECT += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_SELECT);
                // This single SELECT fills one table, which carries every column of Charge_Master.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取ChargeMaster分页记录集
        /// </summary>
        /// <param name="currPage">页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">sql where条件精确查询，不包括 where 关键字</param>
        /// <param name="orderBy">排序字段, 请按照 orderBy desc 格式严格匹配,  不包括order by关键字</param>
        /// <returns>DataTable 可为空</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // 限制只能以 sqlFilter 的条件格式传入
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Same prefix check as the unpaged overload; the filter then goes to the pager
            // procedure as a bare condition, not as SQL text built here.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Passes the table name, its key column Charge_ID and the sort to the procedure named
            // by PRO_GETLIST, with the page number and page size exactly as the caller gave them.
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Charge_Master"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Charge_ID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize),
            };


            try
            {
                // Uses the ConnectionString inherited from DAOBase, while the unpaged queries use
                // DBConfig.ConnectionString directly.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString
                    , CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                // Only the first result table, the page of rows, is returned; the PRO_GETLIST
                // description puts the total record count in a second table, which this method
                // does not pass on.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Counts rows for the same kind of filter that GetDataList takes, but joins it with a
        /// plain WHERE instead of WHERE 1=1 AND.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The null and prefix checks sit inside the try here, so their messages reach the
                // caller wrapped with the CODE_PATH prefix, unlike in GetDataList.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // For example, "Bill_Status='1'" becomes "WHERE Bill_Status='1'", giving
                    // SELECT COUNT(*) FROM <prefix>Charge_Master WHERE Bill_Status='1'. An empty
                    // filter leaves only a trailing space, and all rows are counted.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an SQL int, so the boxed scalar unboxes directly to int.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 从实体头部分获取参数
        /// </summary>
        /// <param name="entity">实体值</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(ChargeMasterInfo entity)
        {
            // Covers every column that SQL_INSERT names, plus @Charge_ID; parameters are bound by
            // name, so SQL text that references only some of them still runs.
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@Charge_ID",SqlDbType.Int,entity.Charge_ID),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                SQLHelper.MakeInParam("@Merchant_Code",SqlDbType.VarChar,entity.Merchant_Code),
                SQLHelper.MakeInParam("@Merchant_Name",SqlDbType.VarChar,entity.Merchant_Name),
                SQLHelper.MakeInParam("@Charge_Biz_Type",SqlDbType.VarChar,entity.Charge_Biz_Type),
                SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
                SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
                SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
                SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
                SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
                SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Costs",SqlDbType.Decimal,entity.Costs),
                SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
                SQLHelper.MakeInParam("@Discounts",SqlDbType.Decimal,entity.Discounts),
                SQLHelper.MakeInParam("@PayAmount",SqlDbType.Decimal,entity.PayAmount),
                SQLHelper.MakeInParam("@Cost_Points",SqlDbType.Decimal,entity.Cost_Points),
                SQLHelper.MakeInParam("@Donate_Points",SqlDbType.Decimal,entity.Donate_Points),
                SQLHelper.MakeInParam("@SK_Amount",SqlDbType.Decimal,entity.SK_Amount),
                SQLHelper.MakeInParam("@ZL_Amount",SqlDbType.Decimal,entity.ZL_Amount),
                SQLHelper.MakeInParam("@PayType_Desc",SqlDbType.VarChar,entity.PayType_Desc),
                SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type),
                SQLHelper.MakeInParam("@Gift_Desc",SqlDbType.VarChar,entity.Gift_Desc),
                SQLHelper.MakeInParam("@Member_PointCardID",SqlDbType.Int,entity.Member_PointCardID),
                SQLHelper.MakeInParam("@PointCard_ConsumeQuantity",SqlDbType.Int,entity.PointCard_ConsumeQuantity),
                SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,entity.PointCard_ID),
                SQLHelper.MakeInParam("@PointCard_Name",SqlDbType.VarChar,entity.PointCard_Name),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,entity.Bill_Status),
                SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type),
                SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar,entity.BCX_BizNo),
                SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,entity.CX_BizNo),
                SQLHelper.MakeInParam("@Settle_Account_Flag",SqlDbType.VarChar,entity.Settle_Account_Flag),
                SQLHelper.MakeInParam("@DataFrom",SqlDbType.VarChar,entity.DataFrom),
                SQLHelper.MakeInParam("@Payonline_OrderNo",SqlDbType.VarChar,entity.Payonline_OrderNo),
            };

            return parms;
        }

        /// <summary>
        /// 获取主键值参数
        /// </summary>
        /// <param name="charge_ID">主键值</param>
        /// <returns>参数对象</returns>
        private SqlParameter[] GetKeyParameter(int charge_ID)
        {
            // A fresh array on each call, never shared with the parms field.
            return new SqlParameter[]{
					SQLHelper.MakeInParam("@Charge_ID", SqlDbType.Int, charge_ID),
				};
        }

        /// <summary>
        /// Sets Bill_Status on the row whose Charge_ID is key, inside the caller's transaction; it
        /// returns false and changes nothing when no row matches.
        /// </summary>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                this.parms = new SqlParameter[]
                {
		            SQLHelper.MakeInParam("@Charge_ID", SqlDbType.Int, key),
		            SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar, billStatus),
                };
                int iUpdNum = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_BILLSTATUS, this.parms);

                return iUpdNum > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Sets CX_BizNo on the row whose Charge_ID is key, inside the caller's transaction; it
        /// returns false when no row matches.
        /// </summary>
        public bool UpdateCXBizNo(int key, string cxBizNo,SqlTransaction trans)
        {
            try
            {
                this.parms = new SqlParameter[]
                {
		            SQLHelper.MakeInParam("@Charge_ID", SqlDbType.Int, key),
		            SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar, cxBizNo),
                };
                int iUpdNum = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_CXBIZNO, this.parms);

                return iUpdNum > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.UpdateCXBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取集合
        /// </summary>
        public DataTable GetPaymentDataList(string sqlFilter, string orderBy)
        {
            // 限制只能以 sqlFilter 的条件格式传入
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Starts from the view's column list, so the result holds just Bill_Type, Bill_Status,
            // PayType_Code, PayType_Name and PayAmount, one row per matching view row.
            string SQL_SELECT = SQL_GET_PAYMENT_DATALIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Conditions are appended exactly as in GetDataList, so they may name any column
                // the view exposes, not only the five selected.
                SQL_SELECT += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_SELECT += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_SELECT);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetPaymentDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Sums Costs, Discounts, Charges and PayAmount over the Charge_Master rows that match the
        /// filter and hands them back through the four out parameters.
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCosts, out decimal totalDiscounts, out decimal totalCharges, out decimal totalPayAmount)
        {
            // Zeroed before the try because out parameters must be assigned on every path; zero is
            // also what callers get when nothing matches.
            totalCosts = 0.0M;
            totalDiscounts = 0.0M;
            totalCharges = 0.0M;
            totalPayAmount = 0.0M;

            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // As in GetDataListCnt, the filter gets a plain WHERE; for example
                    // "Shop_Code='S01'" yields ... FROM <prefix>Charge_Master WHERE
                    // Shop_Code='S01'.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sqlText = SQL_GET_TOTALCHARGES + " " + sqlFilter;

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sqlText);
                // An aggregate query without GROUP BY returns exactly one row even when no rows
                // match, and in that case each SUM is NULL.
                if (dr.Read())
                {
                    // The DBNull test keeps a total at 0 when its SUM is NULL, so a filter that
                    // matches no rows gives 0 for all four values.
                    if (dr["TotalCosts"] != null && dr["TotalCosts"] != System.DBNull.Value)
                        totalCosts = Convert.ToDecimal(dr["TotalCosts"]);
                    if (dr["TotalDiscounts"] != null && dr["TotalDiscounts"] != System.DBNull.Value)
                        totalDiscounts = Convert.ToDecimal(dr["TotalDiscounts"]);
                    if (dr["TotalCharges"] != null && dr["TotalCharges"] != System.DBNull.Value)
                        totalCharges = Convert.ToDecimal(dr["TotalCharges"]);
                    if (dr["TotalPayAmount"] != null && dr["TotalPayAmount"] != System.DBNull.Value)
                        totalPayAmount = Convert.ToDecimal(dr["TotalPayAmount"]);
                }
                // Closed only after all four totals have been read, since the reader's row is
                // needed until then.
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeMaster.GetTotalCharges(...):" + ex.Message);
            }
        }
    }
}

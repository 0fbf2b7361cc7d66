/*
 * Writes and reads shop daily settlement records in the prefixed Charge_DayAccount_Master table
 * and links the underlying transactions to them. Insert creates a settlement row and returns its
 * new RID. The CZ, TX, JCK and XF settle methods then write that RID into unsettled stored-value
 * charge, withdrawal, point-card charge and sale rows for one operator and shop up to a cut-off,
 * changing their flag from '1' or NULL to '2'. Cancelling reverses this: SettleAccount_CX sets the
 * master row's Status to '2', and each _CX method returns the linked rows to flag '1' with ID 0.
 * Every write takes the caller's SqlTransaction, so a settlement or cancellation commits or rolls
 * back as a whole.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.DayAccount
{
    /// <summary>
    /// 门店日账数据访问
    /// </summary>
    public class DayAccount : DAOBase
    {
        private const string CODE_PATH = "DAL.DaåAccount.";
        /// <summary>
        /// Read from DBConfig when the type is first used. Every SQL text below is built from it
        /// when an instance is created.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region 结账表sql语句

        //添加门店日账sql语句
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Charge_DayAccount_Master(SettleAccount_Date,Shop_Code,Shop_Name,Operator_Code,Operator_Name,Charge_Amount,Refund_Amount,Discount_Amount,Donate_Amount,Cost_Points,Czsk_Amount,Cztk_Amount,Xfsk_Amount,Xftk_Amount,Jckxssk_Amount,Jckxstk_Amount,Tx_Amount,Czsk_Count,Cztk_Count,Xfsk_Count,Xftk_Count,Jckxssk_Count,Jckxstk_Count,Tx_Count,Yj_Cash,Yj_MasterCard,Yj_DebitCard,Yj_Weixin,Yj_Zhifubao,Yj_Huiyuanka,Yj_PointCard,Yj_Voucher,Yj_Point,Remark,SettleAccount_DateTime,Status)VALUES(@SettleAccount_Date,@Shop_Code,@Shop_Name,@Operator_Code,@Operator_Name,@Charge_Amount,@Refund_Amount,@Discount_Amount,@Donate_Amount,@Cost_Points,@Czsk_Amount,@Cztk_Amount,@Xfsk_Amount,@Xftk_Amount,@Jckxssk_Amount,@Jckxstk_Amount,@Tx_Amount,@Czsk_Count,@Cztk_Count,@Xfsk_Count,@Xftk_Count,@Jckxssk_Count,@Jckxstk_Count,@Tx_Count,@Yj_Cash,@Yj_MasterCard,@Yj_DebitCard,@Yj_Weixin,@Yj_Zhifubao,@Yj_Huiyuanka,@Yj_PointCard,@Yj_Voucher,@Yj_Point,@Remark,@SettleAccount_DateTime,@Status);SELECT SCOPE_IDENTITY() AS ID";
        //按门店日账实体编码获取门店日账实体
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Charge_DayAccount_Master WHERE RID=@RID";
        //获取门店日账表列表
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Charge_DayAccount_Master";
        //获取门店日账总条数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Charge_DayAccount_Master";


        /// <summary>
        /// Paging stored procedure, called by the four-argument GetDataList.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// string.Format fills {0} with the settlement ID, and each settle method appends its own
        /// WHERE clause. On its own this text has no WHERE and would update every row in the table.
        /// </summary>
        private string SQL_CZ_SETTLEACCOUNT = "UPDATE " + Tb_Prefix + "Member_WalletCharges SET Settle_Account_Flag='2',Settle_Account_ID={0}";
        /// <summary>
        /// Undoes the settle step for rows carrying the given ID. The flag goes back to '1' and the
        /// ID to 0, so a later settlement will claim these rows again, because settlements look for
        /// flag '1' or NULL.
        /// </summary>
        private string SQL_CZ_SETTLEACCOUNT_CX = "UPDATE " + Tb_Prefix + "Member_WalletCharges SET Settle_Account_Flag='1',Settle_Account_ID=0 WHERE Settle_Account_ID=@Settle_Account_ID";

        /// <summary>
        /// Same pattern for withdrawal rows. TX_SettleAccount applies its cut-off to Withdraw_Date.
        /// </summary>
        private string SQL_TX_SETTLEACCOUNT = "UPDATE " + Tb_Prefix + "Member_WalletWithdraw SET Settle_Account_Flag='2',Settle_Account_ID={0}";
        private string SQL_TX_SETTLEACCOUNT_CX = "UPDATE " + Tb_Prefix + "Member_WalletWithdraw SET Settle_Account_Flag='1',Settle_Account_ID=0 WHERE Settle_Account_ID=@Settle_Account_ID";

        /// <summary>
        /// Same pattern for point-card charge rows, with the cut-off applied to Charge_Date.
        /// </summary>
        private string SQL_JCK_SETTLEACCOUNT = "UPDATE " + Tb_Prefix + "Member_PointCardCharges SET Settle_Account_Flag='2',Settle_Account_ID={0}";
        private string SQL_JCK_SETTLEACCOUNT_CX = "UPDATE " + Tb_Prefix + "Member_PointCardCharges SET Settle_Account_Flag='1',Settle_Account_ID=0 WHERE Settle_Account_ID=@Settle_Account_ID";

        /// <summary>
        /// Same pattern for sale master rows, with the cut-off applied to Operate_Date.
        /// </summary>
        private string SQL_XF1_SETTLEACCOUNT = "UPDATE " + Tb_Prefix + "Charge_Master SET Settle_Account_Flag='2',Settle_Account_ID={0}";
        private string SQL_XF1_SETTLEACCOUNT_CX = "UPDATE " + Tb_Prefix + "Charge_Master SET Settle_Account_Flag='1',Settle_Account_ID=0 WHERE Settle_Account_ID=@Settle_Account_ID";

        /// <summary>
        /// Cancelling changes the master row's Status rather than deleting it, so GetEntity and the
        /// list queries still return the record.
        /// </summary>
        private string SQL_SETTLEACCOUNT_CX = "UPDATE " + Tb_Prefix + "Charge_DayAccount_Master SET Status='2' WHERE RID=@RID";

        /// <summary>
        /// Subtracts refunds and withdrawals from charges across all matching rows. For example,
        /// 1000 charged, 80 refunded and 120 withdrawn give 800. If no rows match, or any of the
        /// three sums is NULL, the whole expression is NULL.
        /// </summary>
        private string SQL_GET_TOTALCHARGES = "SELECT (SUM(Charge_Amount) - SUM(Refund_Amount) - SUM(Tx_Amount)) as TotalCharges FROM " + Tb_Prefix + "Charge_DayAccount_Master";
        #endregion
        /// <summary>
        /// Holds the parameters of the latest Insert, SettleAccount_CX or _CX call on this
        /// instance.
        /// </summary>
        private SqlParameter[] parms;

        #region 结账表

        /// <summary>
        /// 添加门店日账实体
        /// </summary>
        /// <param name="entity">门店日账实体</param>
        /// <param name="trans">事务</param>
        public bool Insert(DayAccountInfo entity, SqlTransaction trans, out int dayAccountID)
        {
            // Zeroed before the try, so the caller sees 0 whenever no identity value is obtained.
            dayAccountID = 0;
            try
            {
                // GetParameters also supplies @RID, which this insert statement does not
                // reference.
                parms = GetParameters(entity);

                //执行SQL
                object returnVal = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // ExecuteScalar returns the value of the batch's trailing SELECT SCOPE_IDENTITY(),
                // which is the identity created by this insert. It arrives as a decimal, so it is
                // converted rather than cast; for example, a new row 57 sets dayAccountID to 57.
                if (returnVal != null && Convert.ToInt32(returnVal) > 0)
                {
                    dayAccountID = int.Parse(returnVal.ToString());
                }
                // True whenever no exception occurred, even if no ID came back. Callers must check
                // dayAccountID to know the new RID.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按门店日账实体编号取得门店日账实体
        /// </summary>
        /// <param name="rID">门店日账实体编号</param>
        /// <returns></returns>
        public DayAccountInfo GetEntity(int rID)
        {
            // Returned without any fields set from the database when no row has this RID.
            DayAccountInfo entity = new DayAccountInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                //执行SQL，获取所有表字段
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    // SettleAccount_Date is kept as text, while SettleAccount_DateTime further
                    // down is read as a DateTime.
                    entity.SettleAccount_Date = dr["SettleAccount_Date"].ToString();
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Charge_Amount =Convert.ToDecimal(dr["Charge_Amount"]);
                    entity.Refund_Amount =Convert.ToDecimal(dr["Refund_Amount"]);
                    entity.Discount_Amount = Convert.ToDecimal(dr["Discount_Amount"]);
                    entity.Donate_Amount =Convert.ToDecimal(dr["Donate_Amount"]);
                    // Cost_Points is read back as an int.
                    entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
                    entity.Czsk_Amount = Convert.ToDecimal(dr["Czsk_Amount"]);
                    entity.Cztk_Amount = Convert.ToDecimal(dr["Cztk_Amount"]);
                    entity.Xfsk_Amount =Convert.ToDecimal(dr["Xfsk_Amount"]);
                    entity.Xftk_Amount =Convert.ToDecimal(dr["Xftk_Amount"]);
                    entity.Jckxssk_Amount = Convert.ToDecimal(dr["Jckxssk_Amount"]);
                    entity.Jckxstk_Amount =Convert.ToDecimal(dr["Jckxstk_Amount"]);
                    entity.Tx_Amount =Convert.ToDecimal(dr["Tx_Amount"]);
                    entity.Czsk_Count = Convert.ToInt32(dr["Czsk_Count"]);
                    entity.Cztk_Count = Convert.ToInt32(dr["Cztk_Count"]);
                    entity.Xfsk_Count = Convert.ToInt32(dr["Xfsk_Count"]);
                    entity.Xftk_Count =Convert.ToInt32(dr["Xftk_Count"]);
                    entity.Jckxssk_Count =Convert.ToInt32(dr["Jckxssk_Count"]);
                    entity.Jckxstk_Count =Convert.ToInt32(dr["Jckxstk_Count"]);
                    entity.Tx_Count =Convert.ToInt32(dr["Tx_Count"]);
                    entity.Yj_Cash =Convert.ToDecimal(dr["Yj_Cash"]);
                    entity.Yj_MasterCard = Convert.ToDecimal(dr["Yj_MasterCard"]);
                    entity.Yj_DebitCard =Convert.ToDecimal(dr["Yj_DebitCard"]);
                    entity.Yj_Weixin =Convert.ToDecimal(dr["Yj_Weixin"]);
                    entity.Yj_Zhifubao =Convert.ToDecimal(dr["Yj_Zhifubao"]);
                    entity.Yj_Huiyuanka =Convert.ToDecimal(dr["Yj_Huiyuanka"]);
                    entity.Yj_PointCard =Convert.ToDecimal(dr["Yj_PointCard"]);
                    entity.Yj_Voucher =Convert.ToDecimal(dr["Yj_Voucher"]);
                    entity.Yj_Point = Convert.ToDecimal(dr["Yj_Point"]);
                    entity.Remark = dr["Remark"].ToString();
                    entity.SettleAccount_DateTime =Convert.ToDateTime(dr["SettleAccount_DateTime"]);
                    entity.Status = dr["Status"].ToString();
                   
                }
                // The reader is closed only after every column has been mapped.
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取所有门店日账数据列表.
        /// </summary>
        /// <param name="sqlFilter">过滤条件(Where语句之后的sql条件语句，例如："ID=3 AND Name like '%AAA%'")</param>
        /// <param name="orderBy">排序条件(OrderBy后的排序字段，例如："ID DESC,Name ASC"，可为空)</param>
        /// <returns>表[DataTable]</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The test runs on an upper-cased, trimmed copy, so " where ..." and "And ..." are
            // refused as well.
            if (sqlFilterUpper.StartsWith("WHERE"))//防止过滤条件的值以"where"开头
            {
                // Thrown before the try, so this message reaches the caller without the
                // method-path prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))//防止过滤条件的值以"and"开头
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, "Shop_Code='001'" gives "SELECT * FROM
                // <prefix>Charge_DayAccount_Master WHERE 1=1 AND Shop_Code='001'".
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended word for word, for example "RID DESC".
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                //执行SQL，返回数据表结果集
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取所有门店日账数据列表.
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件(Where语句之后的sql条件语句，例如："ID=3 AND Name like '%AAA%'")</param>
        /// <param name="orderBy">排序条件(OrderBy后的排序字段，例如："ID DESC,Name ASC"，可为空)</param>
        /// <returns>表[DataTable]</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))//防止过滤条件的值以"where"开头
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))//防止过滤条件的值以"and"开头
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The table name passed here is the fixed "va_Charge_DayAccount_Master", not one built
            // from Tb_Prefix. Paging therefore reads that object, while the other queries use the
            // prefixed table.
            SqlParameter[] Pms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, "va_Charge_DayAccount_Master"),
                    SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                    SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                    SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

            try
            {
                //执行SQL，返回数据表结果集
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, Pms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按过滤条件取得数据表记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(Where语句之后的sql条件语句，例如："Shop_Code='001' AND Shop_Name like '%AAA%'")</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // These checks sit inside the try, so a refused filter comes back wrapped with the
                // method path.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))//防止过滤条件的值以"where"开头
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))//防止过滤条件的值以"and"开头
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // A bare WHERE is used here. With an empty filter, the command is the plain
                    // count followed by a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int, which matches the unboxing cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 组参门店日账参数集函数
        /// </summary>
        /// <param name="entity">门店日账实体</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(DayAccountInfo entity)
        {
            // These names must match SQL_INSERT, so a new column needs adding in both places.
            SqlParameter[] parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@SettleAccount_Date",SqlDbType.VarChar,entity.SettleAccount_Date),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Charge_Amount",SqlDbType.Decimal,entity.Charge_Amount),
                SQLHelper.MakeInParam("@Refund_Amount",SqlDbType.Decimal,entity.Refund_Amount),
                SQLHelper.MakeInParam("@Discount_Amount",SqlDbType.Decimal,entity.Discount_Amount),
                SQLHelper.MakeInParam("@Donate_Amount",SqlDbType.Decimal,entity.Donate_Amount),
                SQLHelper.MakeInParam("@Cost_Points",SqlDbType.Decimal,entity.Cost_Points),
                SQLHelper.MakeInParam("@Czsk_Amount",SqlDbType.Decimal,entity.Czsk_Amount),
                SQLHelper.MakeInParam("@Cztk_Amount",SqlDbType.Decimal,entity.Cztk_Amount),
                SQLHelper.MakeInParam("@Xfsk_Amount",SqlDbType.Decimal,entity.Xfsk_Amount),
                SQLHelper.MakeInParam("@Xftk_Amount",SqlDbType.Decimal,entity.Xftk_Amount),
                SQLHelper.MakeInParam("@Jckxssk_Amount",SqlDbType.Decimal,entity.Jckxssk_Amount),
                SQLHelper.MakeInParam("@Jckxstk_Amount",SqlDbType.Decimal,entity.Jckxstk_Amount),
                SQLHelper.MakeInParam("@Tx_Amount",SqlDbType.Decimal,entity.Tx_Amount),
                SQLHelper.MakeInParam("@Czsk_Count",SqlDbType.Int,entity.Czsk_Count),
                SQLHelper.MakeInParam("@Cztk_Count",SqlDbType.Int,entity.Cztk_Count),
                SQLHelper.MakeInParam("@Xfsk_Count",SqlDbType.Int,entity.Xfsk_Count),
                SQLHelper.MakeInParam("@Xftk_Count",SqlDbType.Int,entity.Xftk_Count),
                SQLHelper.MakeInParam("@Jckxssk_Count",SqlDbType.Int,entity.Jckxssk_Count),
                SQLHelper.MakeInParam("@Jckxstk_Count",SqlDbType.Int,entity.Jckxstk_Count),
                SQLHelper.MakeInParam("@Tx_Count",SqlDbType.Int,entity.Tx_Count),
                SQLHelper.MakeInParam("@Yj_Cash",SqlDbType.Decimal,entity.Yj_Cash),
                SQLHelper.MakeInParam("@Yj_MasterCard",SqlDbType.Decimal,entity.Yj_MasterCard),
                SQLHelper.MakeInParam("@Yj_DebitCard",SqlDbType.Decimal,entity.Yj_DebitCard),
                SQLHelper.MakeInParam("@Yj_Weixin",SqlDbType.Decimal,entity.Yj_Weixin),
                SQLHelper.MakeInParam("@Yj_Zhifubao",SqlDbType.Decimal,entity.Yj_Zhifubao),
                SQLHelper.MakeInParam("@Yj_Huiyuanka",SqlDbType.Decimal,entity.Yj_Huiyuanka),
                SQLHelper.MakeInParam("@Yj_PointCard",SqlDbType.Decimal,entity.Yj_PointCard),
                SQLHelper.MakeInParam("@Yj_Voucher",SqlDbType.Decimal,entity.Yj_Voucher),
                SQLHelper.MakeInParam("@Yj_Point",SqlDbType.Decimal,entity.Yj_Point),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                SQLHelper.MakeInParam("@SettleAccount_DateTime",SqlDbType.DateTime,entity.SettleAccount_DateTime),
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                                       };

            return parms;
        }

        /// <summary>
        /// 组参主键参数集函数
        /// </summary>
        /// <param name="rID">门店日账实体编号</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
            return parms;
        }

        #endregion
        #region 结账表之账中账

        /// <summary>
        /// 组参结账条件参数集函数
        /// </summary>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="dtPointString">结账日期</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetSettleParameters(string operatorCode, string shopCode, string dtPointString)
        {
            // Null arguments become empty strings. A missing operator or shop code therefore
            // matches only rows whose code is an empty string, never rows where it is NULL.
            SqlParameter[] parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,operatorCode ?? string.Empty),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode ?? string.Empty),
                SQLHelper.MakeInParam("@DtPoint",SqlDbType.VarChar,dtPointString ?? string.Empty)
                                       };
            return parms;
        }

        /// <summary>
        /// 储值账-更新账中账记录的结账编号
        /// </summary>
        /// <param name="settleAcountID">账中账记录的结账编号</param>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="dtPointString">结账日期</param>
        public void CZ_SettleAccount(int settleAcountID, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans)
        {
            try
            {
                // The ID is formatted from an int into the SET clause, so 42 gives
                // "Settle_Account_ID=42". Operator, shop and cut-off are bound as parameters.
                string sqltxt = string.Format(SQL_CZ_SETTLEACCOUNT, settleAcountID.ToString());
                // Only unsettled rows (flag '1' or NULL) dated on or before @DtPoint are claimed.
                // Rows already stamped by an earlier settlement are left alone.
                sqltxt += " WHERE Operator_Code=@Operator_Code AND Shop_Code=@Shop_Code AND Charge_Date<=@DtPoint AND (Settle_Account_Flag='1' OR Settle_Account_Flag IS NULL)";

                // The affected row count is discarded, so a settlement that claims no rows is not
                // an error.
                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sqltxt, GetSettleParameters(operatorCode, shopCode, dtPointString));
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.CZ_SettleAccount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 提现账-更新账中账记录的结账编号
        /// </summary>
        /// <param name="settleAcountID">账中账记录的结账编号</param>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="dtPointString">结账日期</param>
        public void TX_SettleAccount(int settleAcountID, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans)
        {
            try
            {
                // The cut-off applies to Withdraw_Date; otherwise the filter matches
                // CZ_SettleAccount.
                string sqltxt = string.Format(SQL_TX_SETTLEACCOUNT, settleAcountID.ToString());
                sqltxt += " WHERE Operator_Code=@Operator_Code AND Shop_Code=@Shop_Code AND Withdraw_Date<=@DtPoint AND (Settle_Account_Flag='1' OR Settle_Account_Flag IS NULL)";

                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sqltxt, GetSettleParameters(operatorCode, shopCode, dtPointString));
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.Tx_SettleAccount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 计次卡-更新账中账记录的结账编号
        /// </summary>
        /// <param name="settleAcountID">账中账记录的结账编号</param>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="dtPointString">结账日期</param>
        public void JCK_SettleAccount(int settleAcountID, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans)
        {
            try
            {
                // The cut-off applies to the point-card table's Charge_Date.
                string sqltxt = string.Format(SQL_JCK_SETTLEACCOUNT, settleAcountID.ToString());
                sqltxt += " WHERE Operator_Code=@Operator_Code AND Shop_Code=@Shop_Code AND Charge_Date<=@DtPoint AND (Settle_Account_Flag='1' OR Settle_Account_Flag IS NULL)";

                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sqltxt, GetSettleParameters(operatorCode, shopCode, dtPointString));
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.JCK_SettleAccount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 销售主账-更新账中账记录的结账编号
        /// </summary>
        /// <param name="settleAcountID">账中账记录的结账编号</param>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="dtPointString">结账日期</param>
        public void XF_SettleAccount(int settleAcountID, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans)
        {
            try
            {
                // The cut-off applies to Operate_Date on the sale master rows.
                string sqltxt = string.Format(SQL_XF1_SETTLEACCOUNT, settleAcountID.ToString());
                sqltxt += " WHERE Operator_Code=@Operator_Code AND Shop_Code=@Shop_Code AND Operate_Date<=@DtPoint AND (Settle_Account_Flag='1' OR Settle_Account_Flag IS NULL)";

                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, sqltxt, GetSettleParameters(operatorCode, shopCode, dtPointString));
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.XF_SettleAccount(...):" + ex.Message);
            }
        }

        #endregion
        #region 结账表时，撤消结账之结账表

        /// <summary>
        /// 撤消结账：将结账表记录的状态置为已撤消
        /// </summary>
        /// <param name="settleAcountID">结账ID</param>
        /// <param name="trans">事务</param>
        public bool SettleAccount_CX(int settleAcountID, SqlTransaction trans)
        {
            try
            {
                // Here the settlement ID is the master row's RID. Insert returns that same value,
                // and the settle methods write it into Settle_Account_ID.
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, settleAcountID) };

                //执行SQL
                int returnVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_SETTLEACCOUNT_CX, parms);
                // False when no master row has that RID.
                return returnVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.SettleAccount_CX(...):" + ex.Message);
            }
        }
        #endregion
        #region 撤消结账时，撤消结账之账中账

        /// <summary>
        /// 储值账-撤消结账时，撤消结账之账中账
        /// </summary>
        /// <param name="settleAcountID">结账ID</param>
        /// <param name="trans">事务</param>
        public void CZ_SettleAccount_CX(int settleAcountID, SqlTransaction trans)
        {
            try
            {
                // Resets every stored-value row carrying this ID, whatever its current flag.
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@Settle_Account_ID", SqlDbType.Int, settleAcountID) };

                //执行SQL
                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_CZ_SETTLEACCOUNT_CX, parms);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.CZ_SettleAccount_CX(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 提现账-撤消结账时，撤消结账之账中账
        /// </summary>
        /// <param name="settleAcountID">结账ID</param>
        /// <param name="trans">事务</param>
        public bool TX_SettleAccount_CX(int settleAcountID, SqlTransaction trans)
        {
            try
            {
                // The reset itself matches CZ_SettleAccount_CX.
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@Settle_Account_ID", SqlDbType.Int, settleAcountID) };

                //执行SQL
                int returnVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_TX_SETTLEACCOUNT_CX, parms);
                // Unlike the other three cancel methods, this one reports whether any withdrawal
                // row was reset. It also returns false when no row had been linked to the
                // settlement.
                return returnVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.TX_SettleAccount_CX(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 计次卡-撤消结账时，撤消结账之账中账
        /// </summary>
        /// <param name="settleAcountID">结账ID</param>
        /// <param name="trans">事务</param>
        public void JCK_SettleAccount_CX(int settleAcountID, SqlTransaction trans)
        {
            try
            {
                // Resets every point-card charge row carrying this ID.
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@Settle_Account_ID", SqlDbType.Int, settleAcountID) };

                //执行SQL
                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_JCK_SETTLEACCOUNT_CX, parms);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.JCK_SettleAccount_CX(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 销售主账-撤消结账时，撤消结账之账中账
        /// </summary>
        /// <param name="settleAcountID">结账ID</param>
        /// <param name="trans">事务</param>
        public void XF_SettleAccount_CX(int settleAcountID, SqlTransaction trans)
        {
            try
            {
                // Resets every sale master row carrying this ID.
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@Settle_Account_ID", SqlDbType.Int, settleAcountID) };

                //执行SQL
                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_XF1_SETTLEACCOUNT_CX, parms);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.XF_SettleAccount_CX(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// 获取总交易额
        /// </summary>
        /// <param name="sqlFilter">sql参数</param>
        /// <param name="totalCharges">用于输出的总交易额</param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            // Zeroed before the try, so the caller gets zero when the total is NULL.
            totalCharges = .0m;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))//防止过滤条件的值以"where"开头
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))//防止过滤条件的值以"and"开头
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // For example, "Shop_Code='001'" gives "... Charge_DayAccount_Master WHERE
                    // Shop_Code='001'". With an empty filter, all rows are totalled.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GET_TOTALCHARGES + " " + sqlFilter;

                //执行SQL，获取所有表字段
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sqlText);
                // An aggregate without GROUP BY always yields one row, even when nothing matches.
                // That case shows up as DBNull in the next check.
                if (dr.Read())
                {
                    if (dr["TotalCharges"] != null && dr["TotalCharges"] != DBNull.Value)
                    {
                        // Reached only when the expression is not NULL. For example, sums of 500,
                        // 50 and 100 give 350.
                        totalCharges = Convert.ToDecimal(dr["TotalCharges"]);
                    }
                }
                dr.Close();

            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DayAccount.DayAccount.GetTotalCharges(...):" + ex.Message);
            }
        }
    }
}

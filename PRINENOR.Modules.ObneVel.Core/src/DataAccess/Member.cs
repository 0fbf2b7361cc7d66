/*
 * Accesses Member_BasicInfo rows keyed by MemberID on top of the generic TableDAO base, whose
 * GetEntityBy, SetColumn, Scalar, Execute, Query, Where and Sum helpers do the database work.
 * Lookups by card, mobile or ID-card number fetch an entity and count a non-null result as
 * existence. The column updaters and running-total adders change one MemberID row within the
 * caller's SqlTransaction. List, top-N, count and paged reads use the prefixed Member_List_View
 * rather than the table. The paged read calls the Pager201301 stored procedure through SQLHelper
 * directly.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// [DAL] Member_BasicInfo
    /// </summary>
    public class Member : TableDAO<MemberBasicInfo>
    {
        /// <summary>
        /// The table name and the two column names are passed to the base as they stand. KeyField,
        /// used for paging below, is inherited from the base.
        /// </summary>
        public Member() : base("Member_BasicInfo", "MemberID", "Member_Name") { }
            public MemberBasicInfo GetEntity(string memberID, SqlTransaction trans) { return GetEntityBy("MemberID", memberID, trans); }
        /// <summary>
        /// These lookups pass null as the transaction argument, unlike GetEntity.
        /// </summary>
        public MemberBasicInfo GetEntityByCardNo(string cardNo) { return GetEntityBy("CardNo", cardNo, null); }
        public MemberBasicInfo GetEntityByMobileNo(string mobileNo) { return GetEntityBy("MobileNo", mobileNo, null); }
        /// <summary>
        /// Existence means GetEntityBy returned a non-null entity for that value.
        /// </summary>
        public bool ExistsByCardNo(string cardNo) { return GetEntityByCardNo(cardNo) != null; }
        public bool ExistsByMobileNo(string mobileNo) { return GetEntityByMobileNo(mobileNo) != null; }
        public bool ExistsByIDCardNo(string idCardNo) { return GetEntityBy("IDCardNo", idCardNo, null) != null; }

        /// <summary>新会员ID：由Member_ID_CREATOR的自增ID生成</summary>
        public string GetNewMemberID(SqlTransaction trans)
        {
            // Inserts a row stamped with getdate() and reads SCOPE_IDENTITY(), the identity value
            // produced by that insert in this scope. The value comes back as a numeric type, so it
            // is converted to int and then to text; an identity of 1025 yields "1025".
            return Convert.ToInt32(Scalar("INSERT INTO " + Tb_Prefix + "Member_ID_CREATOR(INSERT_DATE)VALUES(getdate());SELECT SCOPE_IDENTITY() AS ID", trans)).ToString();
        }

        public decimal GetWalletAccountBalance(string memberID, SqlTransaction trans)
        {
            object balance = Scalar("SELECT Account_Balance FROM " + TableName + " WHERE MemberID=@MemberID", trans, Param("MemberID", memberID));
            // A missing member (null) and a NULL balance (DBNull) both read as 0.
            return balance == null || balance == DBNull.Value ? 0 : Convert.ToDecimal(balance);
        }

        /// <summary>
        /// Each of these writes one fixed column of the row keyed by memberID, within trans.
        /// </summary>
        public bool UpdateCardNo(string memberID, string cardNo, SqlTransaction trans) { return SetColumn(memberID, "CardNo", cardNo, trans); }
        public bool UpdateMobileNo(string memberID, string mobileNo, SqlTransaction trans) { return SetColumn(memberID, "MobileNo", mobileNo, trans); }
        public bool UpdateMemberLevel(string memberID, string levelCode, SqlTransaction trans) { return SetColumn(memberID, "Level_Code", levelCode, trans); }
        public bool UpdatePassword(string memberID, string password, SqlTransaction trans) { return SetColumn(memberID, "Password", password, trans); }

        public bool UpdateIntroducer(string memberID, string introducerID, string introducerName, SqlTransaction trans)
        {
            // The && short-circuits, so when the first SetColumn returns false the name column is
            // not written and the method returns false.
            return SetColumn(memberID, "Introducer_ID", introducerID, trans) && SetColumn(memberID, "Introducer_Name", introducerName, trans);
        }

        public bool UpdateSalesman(string memberID, string salesmanCode, string salesmanName, SqlTransaction trans)
        {
            return SetColumn(memberID, "Salesman_Code", salesmanCode, trans) && SetColumn(memberID, "Salesman_Name", salesmanName, trans);
        }

        /// <summary>累计金额列加上amount</summary>
        private bool AddAmount(string column, string memberID, decimal amount, SqlTransaction trans)
        {
            // ISNULL treats an empty total as 0. A NULL column plus 50 becomes 50, and 120.5 plus
            // 30 becomes 150.5; a negative amount lowers the total. The column name is
            // concatenated into the SQL, and only the seven fixed names below ever reach it.
            return Execute("UPDATE " + TableName + " SET " + column + "=ISNULL(" + column + ",0)+@Amount WHERE MemberID=@MemberID", trans, Param("Amount", amount), Param("MemberID", memberID)) > 0;
        }

        public bool UpdateTotalChargeAmount(string memberID, decimal amount, SqlTransaction trans) { return AddAmount("Total_Charge_Amount", memberID, amount, trans); }
        public bool UpdateTotalConsumeAmount(string memberID, decimal amount, SqlTransaction trans) { return AddAmount("Total_Consume_Amount", memberID, amount, trans); }
        public bool UpdateTotalWithdrawAmount(string memberID, decimal amount, SqlTransaction trans) { return AddAmount("Total_Withdraw_Amount", memberID, amount, trans); }
        public bool UpdateTotalPointCardChargeAmount(string memberID, decimal amount, SqlTransaction trans) { return AddAmount("Total_PointCardCharge_Amount", memberID, amount, trans); }
        public bool UpdateTotalPointCardConsumeAmount(string memberID, decimal amount, SqlTransaction trans) { return AddAmount("Total_PointCardConsume_Amount", memberID, amount, trans); }
        public bool UpdateTotalBeDonatedAmount(string memberID, decimal amount, SqlTransaction trans) { return AddAmount("Total_BeDonated_Amount", memberID, amount, trans); }
        public bool UpdateTotalDonatedConsumeAmount(string memberID, decimal amount, SqlTransaction trans) { return AddAmount("Total_DonatedConsume_Amount", memberID, amount, trans); }

        /// <summary>会员列表读视图 Member_List_View：会员的列连同其级别名称 Level_Name（列表与导出显示级别名称）</summary>
        private string ListView { get { return Tb_Prefix + "Member_List_View"; } }
        /// <summary>
        /// Returns the clause with a leading space so it can be appended directly; null or empty
        /// gives no clause.
        /// </summary>
        private string OrderBy(string orderBy) { return string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy; }
        /// <summary>
        /// Where builds the filter clause from sqlFilter; the query reads the view, so rows carry
        /// Level_Name.
        /// </summary>
        public DataTable GetMemberDataList(string sqlFilter, string orderBy) { return Query("SELECT * FROM " + ListView + Where(sqlFilter) + OrderBy(orderBy), null); }
        /// <summary>
        /// topNum is concatenated as a number, so 20 gives "SELECT TOP 20 * FROM
        /// &lt;prefix&gt;Member_List_View…".
        /// </summary>
        public DataTable GetMemberDataList(int topNum, string sqlFilter, string orderBy) { return Query("SELECT TOP " + topNum + " * FROM " + ListView + Where(sqlFilter) + OrderBy(orderBy), null); }
        public DataTable GetMemberDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Pages over the view rather than the table; a null filter is sent as an empty string,
            // and the first table of the result is returned.
            return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, Tb_Prefix + "Pager201301",
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, ListView), SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter ?? string.Empty),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, KeyField), SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)).Tables[0];
        }
        /// <summary>
        /// Convert.ToInt32 accepts the boxed scalar whatever its integer type.
        /// </summary>
        public int GetMemberDataListCnt(string sqlFilter) { return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + ListView + Where(sqlFilter), null)); }

        public void GetTotalAccountBalance(string sqlFilter, out decimal totalAccountBalance)
        {
            // The sum of Account_Balance over the filtered rows is returned through the out
            // parameter.
            totalAccountBalance = Sum("Account_Balance", sqlFilter);
        }
    }
}

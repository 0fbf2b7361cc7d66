/*
 * Settles and unsettles a day account. GetTotalCharges nets charges, refunds and withdrawals over
 * a filter. The four settle wrappers stamp an operator's unsettled detail rows with a settlement
 * ID up to a cut-off, and the _CX methods release them again. Apart from the totals, every call
 * takes the caller's SqlTransaction, so the master status change and the detail updates can commit
 * or roll back as one unit.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.DayAccount
{
    /// <summary>
    /// [DAL] Charge_DayAccount_Master
    /// </summary>
    public class DayAccount : TableDAO<DayAccountInfo>
    {
        public DayAccount() : base("Charge_DayAccount_Master", "RID", "Shop_Name") { }
            /// <summary>
            /// Runs three separate Sum queries with the same filter, outside any transaction, and
            /// subtracts refunds and withdrawals from charges; e.g. charges 1000, refunds 200 and
            /// withdrawals 50 give 750.
            /// </summary>
            public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            totalCharges = Sum("Charge_Amount", sqlFilter) - Sum("Refund_Amount", sqlFilter) - Sum("Tx_Amount", sqlFilter);
        }

        /// <summary>撤销结账：主记录状态置为2</summary>
        public bool SettleAccount_CX(int settleAccountID, SqlTransaction trans)
        {
            // Only the master row's status changes here. The detail rows are released by the four
            // *_SettleAccount_CX methods, which must run with the same ID and transaction.
            return UpdateStatus(settleAccountID, "2", trans);
        }

        /// <summary>把该操作员在该店截至结账时点未结账的单据记入本次结账</summary>
        private void Settle(string table, string dateColumn, int settleAccountID, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans)
        {
            // Takes rows of this operator and shop dated at or before the cut-off whose flag is
            // '1' or NULL. Rows already flagged '2' under any ID are never moved to another
            // settlement.
            Execute("UPDATE " + Tb_Prefix + table + " SET Settle_Account_Flag='2',Settle_Account_ID=@Settle_Account_ID WHERE Operator_Code=@Operator_Code AND Shop_Code=@Shop_Code AND "
                + dateColumn + "<=@DtPoint AND (Settle_Account_Flag='1' OR Settle_Account_Flag IS NULL)", trans,
                Param("Settle_Account_ID", settleAccountID), Param("Operator_Code", operatorCode), Param("Shop_Code", shopCode), Param("DtPoint", dtPointString));
        }

        private void SettleCX(string table, int settleAccountID, SqlTransaction trans)
        {
            // Matches rows by settlement ID alone, whatever their operator, shop or date, and
            // returns them to flag '1' with ID 0. Rows that were NULL before settling come back as
            // '1'.
            Execute("UPDATE " + Tb_Prefix + table + " SET Settle_Account_Flag='1',Settle_Account_ID=0 WHERE Settle_Account_ID=@Settle_Account_ID", trans, Param("Settle_Account_ID", settleAccountID));
        }

        /// <summary>
        /// The table and date column are concatenated into the SQL text, so each wrapper fixes
        /// them: Charge_Date for wallet and point-card charges, Withdraw_Date for withdrawals,
        /// Operate_Date for Charge_Master.
        /// </summary>
        public void CZ_SettleAccount(int id, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans) { Settle("Member_WalletCharges", "Charge_Date", id, operatorCode, shopCode, dtPointString, trans); }
        public void TX_SettleAccount(int id, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans) { Settle("Member_WalletWithdraw", "Withdraw_Date", id, operatorCode, shopCode, dtPointString, trans); }
        public void JCK_SettleAccount(int id, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans) { Settle("Member_PointCardCharges", "Charge_Date", id, operatorCode, shopCode, dtPointString, trans); }
        public void XF_SettleAccount(int id, string operatorCode, string shopCode, string dtPointString, SqlTransaction trans) { Settle("Charge_Master", "Operate_Date", id, operatorCode, shopCode, dtPointString, trans); }
        /// <summary>
        /// Undo counterparts of the four wrappers above, on the same tables.
        /// </summary>
        public void CZ_SettleAccount_CX(int id, SqlTransaction trans) { SettleCX("Member_WalletCharges", id, trans); }
        public void TX_SettleAccount_CX(int id, SqlTransaction trans) { SettleCX("Member_WalletWithdraw", id, trans); }
        public void JCK_SettleAccount_CX(int id, SqlTransaction trans) { SettleCX("Member_PointCardCharges", id, trans); }
        public void XF_SettleAccount_CX(int id, SqlTransaction trans) { SettleCX("Charge_Master", id, trans); }
    }
}

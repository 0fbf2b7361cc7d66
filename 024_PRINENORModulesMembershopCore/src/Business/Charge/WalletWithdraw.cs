using System;
using System.Data;

namespace PRINENOR.Modules.Membershop.Core.Business.Charge
{
    /// <summary>
    /// 会员钱包提现记录（会员中心的提现列表查询）
    /// </summary>
    public class WalletWithdraw
    {
        private const string CODE_PATH = "Core.WalletWithdraw.";

        private DataAccess.Charge.WalletWithdraw walletWithdrawObj = new DataAccess.Charge.WalletWithdraw();

        /// <summary>
        /// 获取数据列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return walletWithdrawObj.GetDataList(sqlFilter, orderBy);
        }

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return walletWithdrawObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            return walletWithdrawObj.GetDataListCnt(sqlFilter);
        }

        /// <summary>
        /// 获取提现合计金额
        /// </summary>
        public void GetTotalAmount(string sqlFilter, ref decimal totalAmount)
        {
            walletWithdrawObj.GetTotalAmount(sqlFilter, out totalAmount);
        }
    }
}

/*
 * Member-centre home page. A normal load fetches the member record, the level name and recent
 * type-2 announcements. An ajax call with act returns one count as plain text: the member's
 * recharges, consumption or withdrawals over the last three months, or their unused, unexpired
 * vouchers. Each counter calls SetDate first, which fills the shared beginDate field that the
 * three-month filters read.
 */
using System;
using System.Data;

using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using static PRINENOR.Modules.Membershop.Core.Enums.Announcement;
using static PRINENOR.Modules.Membershop.Core.Enums.Voucher;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.MyCenterMobile.mainbiz
{
    public partial class _default : BasePage_Admin
    {
        public MemberBasicInfo memberInfo;

        public MemberLoginLogInfo lastLoginInfo;

        public string memberLevelName;

        string memberID;

        string beginDate;

        /// <summary>
        /// Holds the announcement query result. It stays null when the query throws.
        /// </summary>
        protected DataTable dtbAnnouncements;

        private void Page_Load(object sender, System.EventArgs e)
        {
            //异步操作
            string strActionType = Request.QueryString["act"];
            // Ajax calls end here. An unknown act writes an empty string.
            if (!string.IsNullOrEmpty(strActionType))
            {
                string result = string.Empty;

                switch (strActionType)
                {
                    case "get_walletcharge_data"://得到最近操作的统计数据
                        {
                            result = GetWalletChargeData();
                            break;
                        }

                    case "get_consume_data"://得到最近操作的统计数据
                        {
                            result = GetConsumeData();
                            break;
                        }
                    case "get_withdraw_data"://得到最近操作的统计数据
                        {
                            result = GetWithdrawData();
                            break;
                        }
                    case "get_pointcard_data"://得到最近操作的统计数据
                        {
                            result = GetPointCardData();
                            break;
                        }
                    case "get_voucher_data"://得到最近操作的统计数据
                        {
                            result = GetVoucherData();
                            break;
                        }
                }
                Response.Write(result);
                Response.End();
                return;
            }

            //会员基本信息
            memberID = MemberID;
            // The member lookup runs only when MemberID is non-empty. An ID with no matching
            // member ends the response with a message.
            if (!string.IsNullOrEmpty(memberID))
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("ID为 " + memberID + " 的会员不存在！");
                    Response.End();
                }
                try
                {
                    // Any exception in the level lookup gives the placeholder text instead of a
                    // name.
                    memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                }
                catch
                {
                    memberLevelName = "会员级别未知……";
                }
            }
            try
            {
                //网站资讯 ================================
                {
                    DateTime today = DateTime.Today;
                    // Keeps normal-state, released announcements of type '2' whose Release_Date is
                    // greater than seven days before today, with the date written as yyyy-MM-dd.
                    string sqlCondition = "Row_State='" + ((int)RowState.Normal).ToString("d")
                        + "' AND Status='" + ((int)Status.Released).ToString("d")
                        + "' AND Announcement_Type='2"
                        + "' AND Release_Date>'" + today.AddDays(-7).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)
                        + "'";

                    AnnouncementAssistant assistant = new AnnouncementAssistant();
                    dtbAnnouncements = assistant.GetTopXAnnouncementDataList(1, sqlCondition, "RID DESC");
                }
            }
            catch 
            { }
        }

        /// <summary>
        /// Sets beginDate to today minus three months as yyyy-MM-dd. A call in mid-May gives
        /// mid-February.
        /// </summary>
        private void SetDate()
        {
            DateTime today = System.DateTime.Today;//当前日期
            string sbeginDate = today.AddMonths(-3).ToString("yyyy-MM-dd");

            beginDate = sbeginDate;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal, turning
        /// O'Neil into O''Neil. Null passes through unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// ajax方法，获取 余额充值 统计数据
        /// </summary>
        public string GetWalletChargeData()
        {
            string result = string.Empty;
            WalletCharge charge = new WalletCharge();

            SetDate();

            // Counts the member's recharges dated on or after beginDate and returns the number as
            // text.
            result = charge.GetDataListCnt("MemberID='" + EscapeSql(MemberID) + "' AND Charge_Date>='" + beginDate + "'").ToString();
            return result;
        }

        /// <summary>
        /// ajax方法，获取 正在消费 统计数据
        /// </summary>
        public string GetConsumeData()
        {
            string result = string.Empty;
            ChargeMaster consume = new ChargeMaster();

            SetDate();

            // Counts the member's charge records with Operate_Date on or after beginDate.
            result = consume.GetDataListCnt("MemberID='" + EscapeSql(MemberID) + "' AND Operate_Date>='" + beginDate + "'").ToString();
            return result;
        }

        /// <summary>
        /// ajax方法，获取 余额提现 统计数据
        /// </summary>
        public string GetWithdrawData()
        {
            string result = string.Empty;
            PRINENOR.Modules.Membershop.Core.Business.Charge.WalletWithdraw wallet = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletWithdraw();

            SetDate();

            // Counts the member's withdrawals with Withdraw_Date on or after beginDate.
            result = wallet.GetDataListCnt("MemberID='" + EscapeSql(MemberID) + "' AND Withdraw_Date>='" + beginDate + "'").ToString();
            return result;
        }
        /// <summary>
        /// ajax方法，获取 积分卡 统计数据
        /// </summary>
        public string GetPointCardData()
        {
            string result = string.Empty;
            // Always returns an empty string, so this ajax call yields no count.
            return result;
        }

        /// <summary>
        /// ajax方法，获取 电子券 统计数据
        /// </summary>
        public string GetVoucherData()
        {
            string result = string.Empty;
            PRINENOR.Modules.Membershop.Core.Business.MemberVoucher voucher = new PRINENOR.Modules.Membershop.Core.Business.MemberVoucher();

            SetDate();

            // Counts vouchers with the NoUse flag whose expiry is at or after the current time,
            // formatted by DateHelper to minute precision.
            result = voucher.GetDataListCnt("MemberID='" + EscapeSql(MemberID) + "' AND Using_Flag='"
                + ((int)VoucherUsingFlag.NoUse).ToString("d")
                + "' AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(System.DateTime.Now) + "'").ToString();
            return result;
        }
    }
}

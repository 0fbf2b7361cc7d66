/*
 * Shows one stored day settlement record, chosen by the rid query value, as figures in server-side
 * spans. On the first request Page_Load loads the record. The helpers Get_Cz_MX, Get_Xf_MX,
 * Get_Jck_MX and Get_Tx_MX then pick per-payment-type amounts from its item list for the CZSK,
 * XFSK, JCKXSSK and Tx business types. Those F2 strings fill the detail spans and are parsed back
 * to build per-payment-type net takings, and the cash net is also written out in Chinese words. A
 * bad rid or a missing record ends the response with a message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class dayaccountinfo : BasePage_Edit
    {
        /// <summary>
        /// Set in Page_Load on the first request only. It is protected, so the .aspx markup, which
        /// derives from this class, can reach it.
        /// </summary>
        protected PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountInfo dayAccountInfo;
        /// <summary>
        /// The settlement id read from the query string, where -1 marks an unusable value.
        /// </summary>
        private int RID;
        /// <summary>
        /// Builds every figure in one pass: raw record values first, then per-method details from
        /// the helpers, then net takings derived from those detail strings.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            RID = context.GetIntFromQueryString("rid");

            // -1 is taken as a missing or unreadable rid. Response.End stops the request here, so
            // nothing below runs with a bad id.
            if (RID == -1)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            // The figures are only filled on the first request. The spans keep their content
            // across postbacks through view state.
            if (!Page.IsPostBack)
            {
                PRINENOR.Modules.Membershop.Core.Business.DayAccount.DayAccount Account = new PRINENOR.Modules.Membershop.Core.Business.DayAccount.DayAccount();
                // GetEntity is called with the rid and false, and the result is held in the field
                // and passed to every helper call below.
                this.dayAccountInfo = Account.GetEntity(RID, false);

                // A null result or an entity with RID 0 both mean no record. The page ends the
                // response rather than showing an empty settlement.
                if (dayAccountInfo == null || dayAccountInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                //调用赋值
                string czzstotal = dayAccountInfo.Donate_Amount.ToString("F2");
                string xfyhtotal = dayAccountInfo.Discount_Amount.ToString("F2");
                // Top-up total is takings minus refunds, e.g. 1000.00 − 150.00 = 850.00. The gross
                // and refund figures are also kept so both can be shown beside the net.
                string cztotal = (this.dayAccountInfo.Czsk_Amount - this.dayAccountInfo.Cztk_Amount).ToString("F2");
                string czzstotal_all = dayAccountInfo.Czsk_Amount.ToString("F2");
                string cztkjetotal = dayAccountInfo.Cztk_Amount.ToString("F2");
                // Counts are shown as plain integer text, without decimals.
                string cztotal_count = dayAccountInfo.Czsk_Count.ToString();
                string cztkcount = dayAccountInfo.Cztk_Count.ToString();
                // Purchase total is purchase takings minus purchase refunds, with the same layout
                // as top-ups.
                string xftotal = (this.dayAccountInfo.Xfsk_Amount - this.dayAccountInfo.Xftk_Amount).ToString("F2");
                string xftotal_all = dayAccountInfo.Xfsk_Amount.ToString("F2");
                string xftkjetotal = dayAccountInfo.Xftk_Amount.ToString("F2");
                string xftotal_count = dayAccountInfo.Xfsk_Count.ToString();
                string xftkcount = dayAccountInfo.Xftk_Count.ToString();
                // Trade-sale total is trade-sale takings minus trade-sale refunds.
                string jcktotal = (this.dayAccountInfo.Jckxssk_Amount - this.dayAccountInfo.Jckxstk_Amount).ToString("F2");
                string jckxssktotal_all = dayAccountInfo.Jckxssk_Amount.ToString("F2");
                string jckxstkjetotal = dayAccountInfo.Jckxstk_Amount.ToString("F2");
                string jcktotal_count = dayAccountInfo.Jckxssk_Count.ToString();
                string jckxstkcount = dayAccountInfo.Jckxstk_Count.ToString();
                // Withdrawals have no refund side, so the gross amount is the total shown.
                string txtotal_all = dayAccountInfo.Tx_Amount.ToString("F2");
                // Tx_Count feeds the withdrawal count span beside the gross withdrawal amount.
                string txcount = dayAccountInfo.Tx_Count.ToString();

                //充值明细
                string cz_cash = Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"), dayAccountInfo);
                string cz_mostercard = Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.MasterCard).ToString("d"), dayAccountInfo);
                string cz_debitcard = Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.DebitCard).ToString("d"), dayAccountInfo);
                // Zhifubao_Offline and Zhifubao_F2FTM are stored as separate detail rows but shown as one figure.
                // Each half is parsed back from its "F2" string before adding, so a missing half
                // counts as 0.00. For example, 120.00 + 30.50 shows as 150.50.
                string cz_zhifubao = (Decimal.Parse(Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_F2FTM).ToString("d"), dayAccountInfo))).ToString("F2");
                // Weixin_Offline and Weixin_MICROPAY are merged the same way as the two Zhifubao codes.
                string cz_weixin = (Decimal.Parse(Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_MICROPAY).ToString("d"), dayAccountInfo))).ToString("F2");
                string cz_qiafeijizhang = Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
                string cz_wallet = Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Wallet).ToString("d"), dayAccountInfo);
                // PointCard and Voucher use the same lookup; the Point code is not looked up for
                // top-ups.
                string cz_jck = Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.PointCard).ToString("d"), dayAccountInfo);
                string cz_voucher = Get_Cz_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Voucher).ToString("d"), dayAccountInfo);

                //消费明细
                string xf_cash = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"), dayAccountInfo);
                string xf_mostercard = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.MasterCard).ToString("d"), dayAccountInfo);
                string xf_debitcard = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.DebitCard).ToString("d"), dayAccountInfo);
                string xf_zhifubao = (Decimal.Parse(Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_F2FTM).ToString("d"), dayAccountInfo))).ToString("F2");
                string xf_weixin = (Decimal.Parse(Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_MICROPAY).ToString("d"), dayAccountInfo))).ToString("F2");
                string xf_qiafeijizhang = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
                string xf_wallet = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Wallet).ToString("d"), dayAccountInfo);
                string xf_jck = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.PointCard).ToString("d"), dayAccountInfo);
                string xf_voucher = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Voucher).ToString("d"), dayAccountInfo);
                // The Point purchase detail fills no detail span and only feeds the points total
                // further down.
                string xf_hunan = Get_Xf_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Point).ToString("d"), dayAccountInfo);

                //进出口明细
                string jck_cash = Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"), dayAccountInfo);
                string jck_mostercard = Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.MasterCard).ToString("d"), dayAccountInfo);
                string jck_debitcard = Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.DebitCard).ToString("d"), dayAccountInfo);
                string jck_zhifubao = (Decimal.Parse(Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_F2FTM).ToString("d"), dayAccountInfo))).ToString("F2");
                string jck_weixin = (Decimal.Parse(Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_MICROPAY).ToString("d"), dayAccountInfo))).ToString("F2");
                string jck_qiafeijizhang = Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
                string jck_wallet = Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Wallet).ToString("d"), dayAccountInfo);
                string jck_jck = Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.PointCard).ToString("d"), dayAccountInfo);
                string jck_voucher = Get_Jck_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Voucher).ToString("d"), dayAccountInfo);

                //提现明细
                string tx_cash = Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"), dayAccountInfo);
                string tx_mostercard = Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.MasterCard).ToString("d"), dayAccountInfo);
                string tx_debitcard = Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.DebitCard).ToString("d"), dayAccountInfo);
                string tx_zhifubao = (Decimal.Parse(Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_F2FTM).ToString("d"), dayAccountInfo))).ToString("F2");
                string tx_weixin = (Decimal.Parse(Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_Offline).ToString("d"), dayAccountInfo)) + Decimal.Parse(Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_MICROPAY).ToString("d"), dayAccountInfo))).ToString("F2");
                string tx_qiafeijizhang = Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
                string tx_wallet = Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Wallet).ToString("d"), dayAccountInfo);
                string tx_jck = Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.PointCard).ToString("d"), dayAccountInfo);
                string tx_voucher = Get_Tx_MX(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Voucher).ToString("d"), dayAccountInfo);

                span_operatorName.InnerHtml = dayAccountInfo.Operator_Name;
                // The settlement time is shown to the minute, with seconds dropped.
                span_settleAccountDateTime.InnerHtml = dayAccountInfo.SettleAccount_DateTime.ToString("yyyy-MM-dd HH:mm");
                span_RID.InnerHtml = dayAccountInfo.RID.ToString();
                // The header spans show the net category totals, while the withdrawal total is the
                // gross Tx amount.
                span_cztotal.InnerHtml = cztotal;
                span_xftotal.InnerHtml = xftotal;
                span_jcktotal.InnerHtml = jcktotal;
                span_txtotal.InnerHtml = txtotal_all;
                span_czzstotal.InnerHtml = czzstotal;
                span_xfyhtotal.InnerHtml = xfyhtotal;


                // Detail spans receive the helper strings unchanged, so a method with no item
                // shows as 0.00.
                span_cz_cash.InnerHtml = cz_cash;
                span_cz_mastercard.InnerHtml = cz_mostercard;
                span_cz_debitcard.InnerHtml = cz_debitcard;
                // The merged Zhifubao and Weixin figures fill one span each per category.
                span_cz_zhifubao.InnerHtml = cz_zhifubao;
                span_cz_weixin.InnerHtml = cz_weixin;
                span_cz_qiafeijizhang.InnerHtml = cz_qiafeijizhang;
                span_cz_wallet.InnerHtml = cz_wallet;
                span_cz_jck.InnerHtml = cz_jck;
                span_cz_voucher.InnerHtml = cz_voucher;

                span_xf_cash.InnerHtml = xf_cash;
                span_xf_mastercard.InnerHtml = xf_mostercard;
                span_xf_debitcard.InnerHtml = xf_debitcard;
                span_xf_zhifubao.InnerHtml = xf_zhifubao;
                span_xf_weixin.InnerHtml = xf_weixin;
                span_xf_qiafeijizhang.InnerHtml = xf_qiafeijizhang;
                span_xf_wallet.InnerHtml = xf_wallet;
                span_xf_jck.InnerHtml = xf_jck;
                span_xf_voucher.InnerHtml = xf_voucher;

                span_jck_cash.InnerHtml = jck_cash;
                span_jck_mastercard.InnerHtml = jck_mostercard;
                span_jck_debitcard.InnerHtml = jck_debitcard;
                span_jck_zhifubao.InnerHtml = jck_zhifubao;
                span_jck_weixin.InnerHtml = jck_weixin;
                span_jck_qiafeijizhang.InnerHtml = jck_qiafeijizhang;
                span_jck_wallet.InnerHtml = jck_wallet;
                span_jck_jck.InnerHtml = jck_jck;
                span_jck_voucher.InnerHtml = jck_voucher;

                span_tx_cash.InnerHtml = tx_cash;
                span_tx_mastercard.InnerHtml = tx_mostercard;
                span_tx_debitcard.InnerHtml = tx_debitcard;
                span_tx_zhifubao.InnerHtml = tx_zhifubao;
                span_tx_weixin.InnerHtml = tx_weixin;
                span_tx_qiafeijizhang.InnerHtml = tx_qiafeijizhang;
                span_tx_wallet.InnerHtml = tx_wallet;
                span_tx_jck.InnerHtml = tx_jck;
                span_tx_voucher.InnerHtml = tx_voucher;

                // 实收合计=充值明细+消费明细+进出口明细-提现明细
                decimal skhj_cash = Decimal.Parse(cz_cash) + Decimal.Parse(xf_cash) + Decimal.Parse(jck_cash) - Decimal.Parse(tx_cash);
                decimal skhj_mastercard = Decimal.Parse(cz_mostercard) + Decimal.Parse(xf_mostercard) + Decimal.Parse(jck_mostercard) - Decimal.Parse(tx_mostercard);
                decimal skhj_debitcard = Decimal.Parse(cz_debitcard) + Decimal.Parse(xf_debitcard) + Decimal.Parse(jck_debitcard) - Decimal.Parse(tx_debitcard);
                // The Zhifubao and Weixin lines use the already merged two-code figures, so each
                // net line counts both codes.
                decimal skhj_zhifubao = Decimal.Parse(cz_zhifubao) + Decimal.Parse(xf_zhifubao) + Decimal.Parse(jck_zhifubao) - Decimal.Parse(tx_zhifubao);
                decimal skhj_weixin = Decimal.Parse(cz_weixin) + Decimal.Parse(xf_weixin) + Decimal.Parse(jck_weixin) - Decimal.Parse(tx_weixin);
                decimal skhj_wallet = Decimal.Parse(cz_wallet) + Decimal.Parse(xf_wallet) + Decimal.Parse(jck_wallet) - Decimal.Parse(tx_wallet);
                // A net can be negative when withdrawals by a method exceed what that method took
                // in, e.g. 0 + 0 + 0 − 20.00 = −20.00.
                decimal skhj_qianfeijizhang = Decimal.Parse(cz_qiafeijizhang) + Decimal.Parse(xf_qiafeijizhang) + Decimal.Parse(jck_qiafeijizhang) - Decimal.Parse(tx_qiafeijizhang);
                decimal skhj_jck = Decimal.Parse(cz_jck) + Decimal.Parse(xf_jck) + Decimal.Parse(jck_jck) - Decimal.Parse(tx_jck);
                decimal skhj_voucher = Decimal.Parse(cz_voucher) + Decimal.Parse(xf_voucher) + Decimal.Parse(jck_voucher) - Decimal.Parse(tx_voucher);

                // The points total comes from the Point purchase detail alone. Point is
                // never looked up for top-ups, trade sales or withdrawals, and it is not part of
                // any net-takings line.
                decimal hj_point = Decimal.Parse(xf_hunan);
                // Net figures are formatted back to two decimals for display, e.g. 370 shows as
                // 370.00.
                span_skhj_cash.InnerHtml = skhj_cash.ToString("F2");
                span_skhj_mastercard.InnerHtml = skhj_mastercard.ToString("F2");
                span_skhj_debitcard.InnerHtml = skhj_debitcard.ToString("F2");
                span_skhj_zhifubao.InnerHtml = skhj_zhifubao.ToString("F2");
                span_skhj_weixin.InnerHtml = skhj_weixin.ToString("F2");
                span_skhj_wallet.InnerHtml = skhj_wallet.ToString("F2");
                span_skhj_qianfeijizhang.InnerHtml = skhj_qianfeijizhang.ToString("F2");
                span_skhj_jck.InnerHtml = skhj_jck.ToString("F2");
                span_skhj_voucher.InnerHtml = skhj_voucher.ToString("F2");

                // The empty string is only a starting value; both branches below replace it.
                string daXie = "";
                // The amount-in-words helper is only ever given a non-negative "F2" string. A
                // negative cash total is passed as its absolute value with "负" put in front. So
                // −12.50 is written as "负" followed by the words for 12.50.
                if (skhj_cash >= 0)
                {
                    daXie = new PRINENOR.Utils.MoneyHelper().MoneyToChinese(skhj_cash.ToString("F2"));
                }
                else
                {
                    daXie = "负" + new PRINENOR.Utils.MoneyHelper().MoneyToChinese(Math.Abs(skhj_cash).ToString("F2"));
                }
                // Only the cash line is written out in Chinese words. The other payment methods
                // are shown as figures only.
                span_yjxxdx.InnerHtml = daXie;//取实收合计的金额显示大写

                //调用赋值
                span_czhj.InnerHtml = cztotal;
                // Gross takings and refund amounts appear only in this block, not in the header.
                span_czsk.InnerHtml = czzstotal_all;
                span_czskbs.InnerHtml = cztotal_count;
                span_cztk.InnerHtml = cztkjetotal;
                span_cztkbs.InnerHtml = cztkcount;
                span_xfhj.InnerHtml = xftotal;
                span_xfsk.InnerHtml = xftotal_all;
                span_xfskbs.InnerHtml = xftotal_count;
                span_xftk.InnerHtml = xftkjetotal;
                span_xftkbs.InnerHtml = xftkcount;
                span_jckhj.InnerHtml = jcktotal;
                span_jcksk.InnerHtml = jckxssktotal_all;
                span_jckskbs.InnerHtml = jcktotal_count;
                span_jcktk.InnerHtml = jckxstkjetotal;
                span_jcktkbs.InnerHtml = jckxstkcount;
                // Withdrawals show only a gross amount and a count, since the record holds no
                // refund figure for them.
                span_txhj.InnerHtml = txtotal_all;
                span_txbs.InnerHtml = txcount;

                //积分合计
                span_hj_point.InnerHtml = hj_point.ToString("F2");
                span_cost_points.InnerHtml = dayAccountInfo.Cost_Points.ToString();
            }
        }

        /// <summary>
        /// 获取充值明细
        /// </summary>
        /// <param name="payTypeCode"></param>
        /// <param name="dayAccountInfo"></param>
        /// <returns></returns>
        private string Get_Cz_MX(string payTypeCode, PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountInfo dayAccountInfo)
        {
            // Biz_Type is compared as the enum's integer value in text form, in the same way as
            // the payment code.
            PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountItemInfo dayAccountItemInfo = dayAccountInfo.Items.Find(item => item.PayType_Code == payTypeCode && item.Biz_Type == ((int)DayAccountItemBizType.CZSK).ToString("d"));
            // List.Find returns the first item matching both the payment code and CZSK, or null
            // when none does. Only that first match is used.
            if (dayAccountItemInfo == null)
            {
                // A missing item yields 0.00, which parses to zero when callers add it up.
                return ("0.00");
            }
            else
            {
                // Yj_Amount is taken from the item and formatted to two decimals, e.g. 120.5
                // becomes 120.50.
                return dayAccountItemInfo.Yj_Amount.ToString("F2");
            }

        }

        /// <summary>
        /// 获取消费明细
        /// </summary>
        /// <param name="payTypeCode"></param>
        /// <param name="dayAccountInfo"></param>
        /// <returns></returns>
        private string Get_Xf_MX(string payTypeCode, PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountInfo dayAccountInfo)
        {
            // Same lookup as Get_Cz_MX, but for XFSK items. This is the only helper that is also
            // asked for the Point code.
            PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountItemInfo dayAccountItemInfo = dayAccountInfo.Items.Find(item => item.PayType_Code == payTypeCode && item.Biz_Type == ((int)DayAccountItemBizType.XFSK).ToString("d"));
            if (dayAccountItemInfo == null)
            {
                return ("0.00");
            }
            else
            {
                // The XFSK amount comes back as an F2 string, e.g. 250 becomes 250.00, ready to be
                // parsed back into the net takings.
                return dayAccountItemInfo.Yj_Amount.ToString("F2");
            }

        }

        /// <summary>
        /// 获取进出口明细
        /// </summary>
        /// <param name="payTypeCode"></param>
        /// <param name="dayAccountInfo"></param>
        /// <returns></returns>
        private string Get_Jck_MX(string payTypeCode, PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountInfo dayAccountInfo)
        {
            // Matches JCKXSSK items, whose amounts join the net takings as an added term.
            PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountItemInfo dayAccountItemInfo = dayAccountInfo.Items.Find(item => item.PayType_Code == payTypeCode && item.Biz_Type == ((int)DayAccountItemBizType.JCKXSSK).ToString("d"));
            if (dayAccountItemInfo == null)
            {
                // Returns 0.00 when the record has no JCKXSSK item for this payment code.
                return ("0.00");
            }
            else
            {
                return dayAccountItemInfo.Yj_Amount.ToString("F2");
            }
        }

        /// <summary>
        /// 获取提现明细
        /// </summary>
        /// <param name="payTypeCode"></param>
        /// <param name="dayAccountInfo"></param>
        /// <returns></returns>
        private string Get_Tx_MX(string payTypeCode, PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountInfo dayAccountInfo)
        {
            // Matches Tx items, whose amounts are subtracted from the other three in the net
            // takings.
            PRINENOR.Modules.Membershop.Core.Models.DayAccount.DayAccountItemInfo dayAccountItemInfo = dayAccountInfo.Items.Find(item => item.PayType_Code == payTypeCode && item.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d"));
            if (dayAccountItemInfo == null)
            {
                return ("0.00");
            }
            else
            {
                // Formatted like the other helpers, so a Tx amount of 30 becomes 30.00 before it
                // is parsed back and subtracted.
                return dayAccountItemInfo.Yj_Amount.ToString("F2");
            }
        }
    }
}

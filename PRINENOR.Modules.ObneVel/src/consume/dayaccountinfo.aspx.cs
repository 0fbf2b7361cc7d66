/*
 * Shows one saved daily settlement record, chosen by the "rid" query-string value, as a read-only
 * breakdown page. On the first request only, Page_Load loads the record and writes section totals
 * into the page spans. The sections are recharge, consumption, count-card sales and adjustment.
 * Four lookup helpers search the record's Items list by payment-type code and business type and
 * return amounts as "F2" strings. Page_Load parses those strings back with decimal.Parse to build
 * a settlement total for each payment type. Postbacks only re-check rid and leave the spans to
 * view state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.DayAccount;
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class dayaccountinfo : BasePage_Edit
    {
        /// <summary>
        /// Assigned only inside the non-postback branch, so on a postback it stays null and must
        /// not be read.
        /// </summary>
        protected DayAccountInfo dayAccountInfo;

        /// <summary>
        /// Record id from the query string; the code treats -1 as missing or invalid.
        /// </summary>
        int RID;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, so a bad rid is rejected before any other
            // work.
            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                Response.Write("参数rid的值无效！");
                // Response.End stops page processing here, so nothing below runs with RID = -1.
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                DayAccount m_dayAccount = new DayAccount();
                // The record, with its Items list, is needed by every value computed below.
                dayAccountInfo = m_dayAccount.GetEntity(RID, false);
                // A returned entity whose RID is 0 is handled the same as no entity, and the
                // request ends with a not-found message.
                if (dayAccountInfo == null || dayAccountInfo.RID == 0)
                {
                    this.Response.Write("该记录不存在或已经删除！");
                    this.Response.End();
                }
                //充值
                //赠送总额
                string czzstotal = dayAccountInfo.Donate_Amount.ToString("F2");
                //系统优惠
                string xfyhtotal = dayAccountInfo.Discount_Amount.ToString("F2");
                //充值收款-充值退款=充值总和
                string cztotal = (dayAccountInfo.Czsk_Amount - dayAccountInfo.Cztk_Amount).ToString("F2");
                //充值总收入
                string czzsktotal = dayAccountInfo.Czsk_Amount.ToString("F2");
                //总充值退款金额
                string cztktotal = dayAccountInfo.Cztk_Amount.ToString("F2");

                //总充值笔数
                string czzsktotalcount = dayAccountInfo.Czsk_Count.ToString();
                //总充值退款笔数
                string cztktotalcount = dayAccountInfo.Cztk_Count.ToString();

                //消费
                //消费总和
                string xftotal = (dayAccountInfo.Xfsk_Amount - dayAccountInfo.Xftk_Amount).ToString("F2");
                //消费总收入
                string xfzstotal = dayAccountInfo.Xfsk_Amount.ToString("F2");
                //消费退款总额
                string xftktotal = dayAccountInfo.Xftk_Amount.ToString("F2");
                //消费总收入笔数
                string xfzstotalcount = dayAccountInfo.Xfsk_Count.ToString();
                //消费退款总笔数
                string xftktotalcount = dayAccountInfo.Xftk_Count.ToString();

                //计次卡
                //计次卡总和
                string jcktotal = (dayAccountInfo.Jckxssk_Amount - dayAccountInfo.Jckxstk_Amount).ToString("F2");
                //计次卡总收入
                string jckzstotal = dayAccountInfo.Jckxssk_Amount.ToString("F2");
                //计次卡退款总额
                string jcktktotal = dayAccountInfo.Jckxstk_Amount.ToString("F2");
                //计次卡总收入笔数
                string jckzstotalcount = dayAccountInfo.Jckxssk_Count.ToString();
                //计次卡退款总笔数
                string jcktktotalcount = dayAccountInfo.Jckxstk_Count.ToString();

                //调整
                //调整总额
                string txtotal = dayAccountInfo.Tx_Amount.ToString("F2");
                //调整笔数
                string txtotalcount = dayAccountInfo.Tx_Count.ToString();

                //充值明细
                string cz_cash = Get_Cz_MX(PayType.Cash.ToString("d"), dayAccountInfo);
                // Each payment type is passed as its numeric enum value in string form, for
                // example "3", because the helpers compare it against the item's PayType_Code
                // string.
                string cz_mastercard = Get_Cz_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
                string cz_debitcard = Get_Cz_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
                string cz_zhifubao = Get_Cz_MX(PayType.Zhifubao.ToString("d"), dayAccountInfo);
                string cz_weixin = Get_Cz_MX(PayType.Weixin.ToString("d"), dayAccountInfo);
                string cz_qiafeijizhang = Get_Cz_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
                string cz_wallet = Get_Cz_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
                string cz_jck = Get_Cz_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
                string cz_voucher = Get_Cz_MX(PayType.Voucher.ToString("d"), dayAccountInfo);

                //消费明细
                string xf_cash = Get_Xf_MX(PayType.Cash.ToString("d"), dayAccountInfo);
                string xf_mastercard = Get_Xf_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
                string xf_debitcard = Get_Xf_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
                string xf_zhifubao = Get_Xf_MX(PayType.Zhifubao.ToString("d"), dayAccountInfo);
                string xf_weixin = Get_Xf_MX(PayType.Weixin.ToString("d"), dayAccountInfo);
                string xf_qiafeijizhang = Get_Xf_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
                string xf_wallet = Get_Xf_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
                string xf_jck = Get_Xf_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
                string xf_voucher = Get_Xf_MX(PayType.Voucher.ToString("d"), dayAccountInfo);
                // Point payments are looked up among consumption items only and feed just the
                // point total at span_hj_point, never a per-type detail span.
                string SkTotal = Get_Xf_MX(PayType.Point.ToString("d"), dayAccountInfo);

                //计次卡明细
                string jck_cash = Get_Jck_MX(PayType.Cash.ToString("d"), dayAccountInfo);
                string jck_mastercard = Get_Jck_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
                string jck_debitcard = Get_Jck_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
                string jck_zhifubao = Get_Jck_MX(PayType.Zhifubao.ToString("d"), dayAccountInfo);
                string jck_weixin = Get_Jck_MX(PayType.Weixin.ToString("d"), dayAccountInfo);
                string jck_qiafeijizhang = Get_Jck_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
                string jck_wallet = Get_Jck_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
                string jck_jck = Get_Jck_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
                string jck_voucher = Get_Jck_MX(PayType.Voucher.ToString("d"), dayAccountInfo);

                //调整明细
                string tx_cash = Get_Tx_MX(PayType.Cash.ToString("d"), dayAccountInfo);
                string tx_mastercard = Get_Tx_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
                string tx_debitcard = Get_Tx_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
                string tx_zhifubao = Get_Tx_MX(PayType.Zhifubao.ToString("d"), dayAccountInfo);
                string tx_weixin = Get_Tx_MX(PayType.Weixin.ToString("d"), dayAccountInfo);
                string tx_qiafeijizhang = Get_Tx_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
                string tx_wallet = Get_Tx_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
                string tx_jck = Get_Tx_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
                string tx_voucher = Get_Tx_MX(PayType.Voucher.ToString("d"), dayAccountInfo);

                // Header fields: the operator, the settlement time to the minute, and the record
                // id.
                span_operatorName.InnerHtml = dayAccountInfo.Operator_Name;
                span_settleAccountDateTime.InnerHtml = dayAccountInfo.SettleAccount_DateTime.ToString("yyyy-MM-dd HH:mm");
                span_RID.InnerHtml = dayAccountInfo.RID.ToString();
                span_cztotal.InnerHtml = cztotal;//充值总和
                span_xftotal.InnerHtml = xftotal;//消费总和
                span_jcktotal.InnerHtml = jcktotal;//计次总和
                // Adjustment total is the stored Tx_Amount as is, with no refund subtraction like
                // the other three sections.
                span_txtotal.InnerHtml = txtotal;
                span_czzstotal.InnerHtml = czzstotal; //赠送总额
                span_xfyhtotal.InnerHtml = xfyhtotal;//消费系统优惠

                #region 充值明细
                span_cz_cash.InnerHtml = cz_cash;
                span_cz_mastercard.InnerHtml = cz_mastercard;
                span_cz_debitcard.InnerHtml = cz_debitcard;
                span_cz_zhifubao.InnerHtml = cz_zhifubao;
                span_cz_weixin.InnerHtml = cz_weixin;
                span_cz_qiafeijizhang.InnerHtml = cz_qiafeijizhang;
                span_cz_wallet.InnerHtml = cz_wallet;
                span_cz_jck.InnerHtml = cz_jck;
                span_cz_voucher.InnerHtml = cz_voucher;
                #endregion
                #region 消费明细
                span_xf_cash.InnerHtml = xf_cash;
                span_xf_mastercard.InnerHtml = xf_mastercard;
                span_xf_debitcard.InnerHtml = xf_debitcard;
                span_xf_zhifubao.InnerHtml = xf_zhifubao;
                span_xf_weixin.InnerHtml = xf_weixin;
                span_xf_qiafeijizhang.InnerHtml = xf_qiafeijizhang;
                span_xf_wallet.InnerHtml = xf_wallet;
                span_xf_jck.InnerHtml = xf_jck;
                span_xf_voucher.InnerHtml = xf_voucher;

                #endregion
                #region 计次卡明细
                span_jck_cash.InnerHtml = jck_cash;
                span_jck_mastercard.InnerHtml = jck_mastercard;
                span_jck_debitcard.InnerHtml = jck_debitcard;
                span_jck_zhifubao.InnerHtml = jck_zhifubao;
                span_jck_weixin.InnerHtml = jck_weixin;
                span_jck_qiafeijizhang.InnerHtml = jck_qiafeijizhang;
                span_jck_wallet.InnerHtml = jck_wallet;
                span_jck_jck.InnerHtml = jck_jck;
                span_jck_voucher.InnerHtml = jck_voucher;

                #endregion

                #region 调整明细
                span_tx_cash.InnerHtml = tx_cash;
                span_tx_mastercard.InnerHtml = tx_mastercard;
                span_tx_debitcard.InnerHtml = tx_debitcard;
                span_tx_zhifubao.InnerHtml = tx_zhifubao;
                span_tx_weixin.InnerHtml = tx_weixin;
                span_tx_qiafeijizhang.InnerHtml = tx_qiafeijizhang;
                span_tx_wallet.InnerHtml = tx_wallet;
                span_tx_jck.InnerHtml = tx_jck;
                span_tx_voucher.InnerHtml = tx_voucher;

                #endregion

                #region 结算合计

                // Per-payment-type settlement is recharge plus consumption plus count-card sales
                // minus adjustment. For example, cash 100.00 + 50.00 + 20.00 - 30.00 = 140.00. The
                // operands are the "F2" strings from the helpers, formatted and parsed under the
                // same current culture. Missing items come back as "0.00", so every parse has a
                // number to read.
                decimal skhj_cash = decimal.Parse(cz_cash) + decimal.Parse(xf_cash) + decimal.Parse(jck_cash) - decimal.Parse(tx_cash);
                decimal skhj_mastercard = decimal.Parse(cz_mastercard) + decimal.Parse(xf_mastercard) + decimal.Parse(jck_mastercard) - decimal.Parse(tx_mastercard);
                decimal skhj_debitcard = decimal.Parse(cz_debitcard) + decimal.Parse(xf_debitcard) + decimal.Parse(jck_debitcard) - decimal.Parse(tx_debitcard);
                decimal skhj_zhifubao = decimal.Parse(cz_zhifubao) + decimal.Parse(xf_zhifubao) + decimal.Parse(jck_zhifubao) - decimal.Parse(tx_zhifubao);
                decimal skhj_weixin = decimal.Parse(cz_weixin) + decimal.Parse(xf_weixin) + decimal.Parse(jck_weixin) - decimal.Parse(tx_weixin);
                decimal skhj_wallet = decimal.Parse(cz_wallet) + decimal.Parse(xf_wallet) + decimal.Parse(jck_wallet) - decimal.Parse(tx_wallet);
                decimal skhj_qianfeijizhang = decimal.Parse(cz_qiafeijizhang) + decimal.Parse(xf_qiafeijizhang) + decimal.Parse(jck_qiafeijizhang) - decimal.Parse(tx_qiafeijizhang);
                decimal skhj_jck = decimal.Parse(cz_jck) + decimal.Parse(xf_jck) + decimal.Parse(jck_jck) - decimal.Parse(tx_jck);
                decimal skhj_voucher = decimal.Parse(cz_voucher) + decimal.Parse(xf_voucher) + decimal.Parse(jck_voucher) - decimal.Parse(tx_voucher);
                // The point total is the consumption Point amount alone, with no recharge,
                // count-card or adjustment terms.
                decimal skhj_point = decimal.Parse(SkTotal);


                // Totals are formatted again to two decimals, matching the detail spans.
                span_skhj_cash.InnerHtml = skhj_cash.ToString("F2");
                span_skhj_mastercard.InnerHtml = skhj_mastercard.ToString("F2");
                span_skhj_debitcard.InnerHtml = skhj_debitcard.ToString("F2");
                span_skhj_zhifubao.InnerHtml = skhj_zhifubao.ToString("F2");
                span_skhj_weixin.InnerHtml = skhj_weixin.ToString("F2");
                span_skhj_wallet.InnerHtml = skhj_wallet.ToString("F2");
                span_skhj_qianfeijizhang.InnerHtml = skhj_qianfeijizhang.ToString("F2");
                span_skhj_jck.InnerHtml = skhj_jck.ToString("F2");
                span_skhj_voucher.InnerHtml = skhj_voucher.ToString("F2");


                // Only the cash total gets a spelled-out amount; the other payment types show
                // digits only.
                string yjxxdx = "";
                if (skhj_cash >= 0)
                {
                    // A zero or positive cash total goes straight to MoneyToChinese as a
                    // two-decimal string.
                    yjxxdx = new MoneyHelper().MoneyToChinese(skhj_cash.ToString("F2"));
                }
                else
                {
                    // A negative total is converted as its absolute value with 负 put in front. For
                    // example, -12.50 becomes 负 followed by the text for "12.50", so the converter
                    // only sees non-negative input.
                    yjxxdx = "负" + new MoneyHelper().MoneyToChinese(Math.Abs(skhj_cash).ToString("F2"));
                }

                span_yjxxdx.InnerHtml = yjxxdx;

                //充值总和
                span_czhj.InnerHtml = cztotal;
                // Recharge receipts and refunds are each shown as an amount and a count. The net
                // recharge above is receipts minus refunds.
                span_czsk.InnerHtml = czzsktotal;
                span_czskbs.InnerHtml = czzsktotalcount;

                span_cztk.InnerHtml = cztktotal;
                span_cztkbs.InnerHtml = cztktotalcount;

                // Consumption follows the same layout: net total, receipts with count, refunds
                // with count.
                span_xfhj.InnerHtml = xftotal;
                span_xfsk.InnerHtml = xfzstotal;
                span_xfskbs.InnerHtml = xfzstotalcount;

                span_xftk.InnerHtml = xftktotal;
                span_xftkbs.InnerHtml = xftktotalcount;

                // Count-card sales follow the same layout, using the Jckxssk and Jckxstk fields.
                span_jckhj.InnerHtml = jcktotal;
                span_jcksk.InnerHtml = jckzstotal;
                span_jckskbs.InnerHtml = jckzstotalcount;

                span_jcktk.InnerHtml = jcktktotal;
                span_jcktkbs.InnerHtml = jcktktotalcount;

                // Adjustment shows only a total and a count; it has no refund pair.
                span_txhj.InnerHtml = txtotal;
                span_txbs.InnerHtml = txtotalcount;
                span_hj_point.InnerHtml = skhj_point.ToString("F2");
                // Cost_Points is written with default ToString formatting, not "F2" like the
                // amounts.
                span_cost_points.InnerHtml = dayAccountInfo.Cost_Points.ToString();
                #endregion

            }
        }

        /// <summary>
        /// 根据支付方式代码，返回充值明细的业绩金额（Yj_Amount）
        /// </summary>
        /// <param name="payTypeCode"></param>
        /// <param name="dayAccountInfo"></param>
        private string Get_Cz_MX( string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            // List.Find returns the first item whose payment code matches and whose Biz_Type
            // equals the CZSK value as a decimal-digit string. Any later duplicates are ignored,
            // and a throw results if Items is null. The helper returns "0.00" when nothing
            // matches.
            DayAccountItemInfo itemInfo = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.CZSK).ToString("d");
            });
            if (itemInfo == null)
                return "0.00";
            else
                return itemInfo.Yj_Amount.ToString("F2");
        }

        /// <summary>
        /// Same lookup as Get_Cz_MX, but for items whose Biz_Type is XFSK. It also feeds the Point
        /// total, and it returns "0.00" when no item matches, so the caller's decimal.Parse always
        /// succeeds.
        /// </summary>
        private string Get_Xf_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            DayAccountItemInfo itemInfo = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.XFSK).ToString("d");
            });
            if (itemInfo == null)
                return "0.00";
            else
                return itemInfo.Yj_Amount.ToString("F2");
        }

        /// <summary>
        /// Same lookup for JCKXSSK items, returning their Yj_Amount as "F2" or "0.00". These
        /// amounts are added into each payment type's settlement total.
        /// </summary>
        private string Get_Jck_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            DayAccountItemInfo itemInfo = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.JCKXSSK).ToString("d");
            });
            if (itemInfo == null)
                return "0.00";
            else
                return itemInfo.Yj_Amount.ToString("F2");
        }

        /// <summary>
        /// Same lookup for Tx items. Unlike the other three helpers, its result is subtracted in
        /// the settlement totals. For example, tx_cash "30.00" lowers skhj_cash by 30.
        /// </summary>
        private string Get_Tx_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            DayAccountItemInfo itemInfo = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d");
            });
            if (itemInfo == null)
                return "0.00";
            else
                return itemInfo.Yj_Amount.ToString("F2");
        }
    }
}

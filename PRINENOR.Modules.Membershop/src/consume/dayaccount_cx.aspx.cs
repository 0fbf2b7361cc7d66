/*
 * Serves a page that loads a day-end settlement record and runs DayAccountCX on it, and it also
 * answers its own AJAX calls. When the query string carries act, Page_Load handles getInfo or
 * transCX, writes one plain-text reply and ends the request before any page rendering. getInfo
 * checks the posted bizNo, loads the record through the shared dayAccount object and returns
 * either JSON built by ConvertToJson or an "error|message" line. transCX goes through TransCX,
 * which passes the posted transID to dayAccount. On a first visit with bizNo in the query, a
 * startup script fills the textbox and starts client-side loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.DayAccount;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class dayaccount_cx : WebBase.BasePage_Edit
    {
        #region 私有变量
        /// <summary>
        /// Business object shared by the getInfo and transCX branches; it is created fresh with
        /// each page instance.
        /// </summary>
        private DayAccount dayAccount = new DayAccount();
        private DayAccountInfo dayAccountInfo;
        #endregion
        
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an AJAX call, so the reply is a short text or JSON body rather
            // than the rendered page.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool opResult = false;
                string resultStr = null;
                switch (act)
                {
                    case "getInfo":
                        string bizNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);
                        try
                        {
                            // This parse only validates the value. A missing or non-numeric value
                            // lands in the catch, and Response.End there stops the request, so the
                            // parse below never sees bad input.
                            int.Parse(bizNo);
                        }
                        catch
                        {
                            Response.Write("error|日结账记录ID无效！");
                            Response.End();
                        }
                        dayAccountInfo = dayAccount.GetEntity(int.Parse(bizNo), true);
                        // A null result and a record with RID 0 are both treated as not found.
                        if (dayAccountInfo == null || dayAccountInfo.RID == 0)
                        {
                            Response.Write("error|日结账记录不存在！");
                        }
                        else if (dayAccountInfo.Status != ((int)DayAccountStatus.Normal).ToString("d"))
                        {
                            // Reached when Status differs from Normal. Status is held as the
                            // decimal string of the enum value, so the enum is cast to int and
                            // formatted with "d" before the comparison.
                            Response.Write("error|日结账记录无效！");
                        }
                        else
                        {
                            // Only a record that exists and has Normal status gets here.
                            string jsonString = ConvertToJson(dayAccountInfo);
                            Response.Write(jsonString);
                        }
                        // Ends the request for all three outcomes, so the client reads exactly one
                        // reply.
                        Response.End();
                        break;
                    case "transCX":
                        string cxBizNo = null;
                        // TransCX reports failure through its return value and resultStr instead
                        // of letting exceptions from the business call escape.
                        opResult = TransCX(out cxBizNo, out resultStr);
                        if (!opResult)
                        {
                            ResponseError(resultStr);
                        }
                        else
                        {
                            // The success reply is ok| followed by cxBizNo.
                            Response.Write("ok|" + cxBizNo);
                        }
                        Response.End();
                        break;
                    default:
                        // An unknown act value gets an empty reply.
                        Response.End();
                        break;
                }
                // Ensures that no act request, whatever its branch, falls through to the normal
                // page lifecycle.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // bizNo comes from the query string, not the form, and pre-selects a record on
                // first load.
                string bizNo = Request.QueryString["bizNo"];
                if (!string.IsNullOrEmpty(bizNo))
                {
                    // JavaScriptStringEncode escapes quotes and backslashes so the value fits
                    // inside the double-quoted script literal; the script then calls the
                    // client-side loadBizTransactionInfo.
                    string js = "$(\"#txtBizNo\").val(\"" + HttpUtility.JavaScriptStringEncode(bizNo) + "\");loadBizTransactionInfo();";
                    // A new Guid key keeps this registration from colliding with any other startup
                    // script on the page.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), js, true);
                }
            }
        }
        #endregion

        #region 转换为json
        /// <summary>
        /// 实体对象转为json字串
        /// </summary>
        private string ConvertToJson(DayAccountInfo dayAccountInfo)
        {
            // RID 0 yields an empty string rather than an object.
            if (dayAccountInfo.RID==0)
            {
                return "";
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("RID", dayAccountInfo.RID.ToString());
            dic.Add("SettleAccount_DateTime", dayAccountInfo.SettleAccount_DateTime.ToString("yyyy-MM-dd HH:mm"));
            // Amounts are written with two decimals, e.g. 1234.5 becomes 1234.50.
            dic.Add("Charge_Amount", dayAccountInfo.Charge_Amount.ToString("F2"));
            dic.Add("Refund_Amount", dayAccountInfo.Refund_Amount.ToString("F2"));
            dic.Add("Discount_Amount", dayAccountInfo.Discount_Amount.ToString("F2"));
            dic.Add("Tx_Amount", dayAccountInfo.Tx_Amount.ToString("F2"));
            // Yj_Amount is derived rather than stored: charge minus refund minus Tx, with Discount
            // left out. For example, 500.00 - 20.00 - 30.00 gives 450.00.
            dic.Add("Yj_Amount", (dayAccountInfo.Charge_Amount - dayAccountInfo.Refund_Amount - dayAccountInfo.Tx_Amount).ToString("F2"));
            
            dic.Add("Operator_Name", dayAccountInfo.Operator_Name);
            dic.Add("Operator_Code", dayAccountInfo.Operator_Code);

            // Every value, numbers included, is written as a quoted string, so the client receives
            // amounts as text such as "450.00".
            List<string> docElePairs = new List<string>();

            foreach (string key in dic.Keys)
            {
                string value = "";
                if (!dic.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string key_ = "\"" + key + "\"";
                string val_ = "\"" + value + "\"";
                docElePairs.Add(key_ + ":" + val_);
            }
            // Produces a body like
            // {"RID":"12","SettleAccount_DateTime":"...","Charge_Amount":"500.00",...}.
            return "{" + string.Join(",", docElePairs.ToArray()) + "}";
        }
        #endregion

        #region 交易冲正
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            // Both out values start as empty strings so the caller never receives null.
            cxBizNo = string.Empty;
            errorInfo = string.Empty;
            // The record to act on comes from the posted transID field, not from bizNo.
            int transID = int.Parse(Request.Form["transID"]);
            string cxReason = Request.Form["cxReason"];
            try
            {
                // A false return is passed up along with whatever errorInfo DayAccountCX filled
                // in.
                if (!dayAccount.DayAccountCX(transID, out errorInfo))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the business call becomes a message built from its text, and
                // the method returns false.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}

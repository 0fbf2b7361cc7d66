/*
 * Assigns a range of coupon numbers of one voucher type to a receiving shop. A normal request must
 * carry vouchercode in the query string. On first load the page checks that the voucher exists and
 * stores its code in hfKey. An act=add request reads that code back from the form, loads the
 * voucher again, and checks that both numbers are non-negative integers and that a shop was picked
 * from the list. It then calls AllocateVouchers with the range, the shop, the current employee and
 * the current time. Success writes "ok|" plus the count, and any failure goes through
 * ResponseError with a message.
 */
#region using引用
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Controls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.WebBase;
#endregion

namespace PRINENOR.Modules.Membershop.voucher
{
    /// <summary>
    ///  页面类
    /// </summary>
    public class voucher_allocate : BasePage_Edit
    {
        #region Member Variables
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtBeginNumber;
        protected PRINENOR.Controls.TextBox txtEndNumber;
        protected PRINENOR.Controls.TextBox txtShop;
        protected System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        #endregion
        /// <summary>
        /// Set on first load in Page_Load and again in Add, each time from GetVoucherEntity.
        /// </summary>
        public VoucherDictInfo voucherInfo;

        /// <summary>
        /// Holds the code from the query string. Add uses a local variable of the same name that is
        /// read from the form.
        /// </summary>
        private string voucherCode;

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Add
            // A non-empty act is handled as an AJAX call before the vouchercode check below, so
            // that check does not apply to it.
            string act = Request.QueryString["act"];

            if (!String.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool success = false;
                // Stays 0 unless Add runs and sets it.
                int sucCnt = 0;
                string errorInfo = null;


                switch (act)
                {
                    case "add":
                        success = Add(out sucCnt, out errorInfo);
                        break;
                    default:
                        break;
                }

                if (success)
                {
                    // sucCnt is the count that AllocateVouchers returns, so a range that assigns
                    // nothing still counts as success, with "ok|0".
                    Response.Write("ok|" + sucCnt.ToString());
                    // Ends the response after the success text, so nothing else is written.
                    Response.End();
                }
                else
                {
                    // Keeps the message from Add when act was add. Any other act, for example
                    // "delete", gets "未知的参数值：act=delete".
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                // Skips the form setup for AJAX calls.
                return;
            }

            #endregion

            voucherCode = context.GetStringFromQueryString("vouchercode");
            // The emptiness test follows the filtering, so a value that the filter empties is also
            // rejected.
            voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(voucherCode);
            if (String.IsNullOrEmpty(voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                // Ends the response before any voucher lookup runs.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                voucherInfo = new Core.Business.Voucher.Voucher().GetVoucherEntity(voucherCode);
                // A null entity and an entity with an empty Voucher_Code are both treated as a
                // missing record.
                if (voucherInfo == null || String.IsNullOrEmpty(voucherInfo.Voucher_Code))
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                // The add request reads this hidden value as its voucher code.
                hfKey.Value = voucherCode;
            }

        }


        #endregion


        #region 页面操作方法

        private bool Add(out int sucCnt, out string errorInfo)
        {
            // Both out values get defaults first, so every return path leaves them set.
            sucCnt = 0;
            errorInfo = string.Empty;

            // This local hides the field. The code comes from the posted hfKey, not from the query
            // string.
            string voucherCode = Request.Form["hfKey"];

            /*获取代金券主表信息实体*/
            try
            {
                voucherInfo = new Core.Business.Voucher.Voucher().GetVoucherEntity(voucherCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The voucher is checked again at add time, not only on page load.
            if (voucherInfo == null || String.IsNullOrEmpty(voucherInfo.Voucher_Code))
            {
                errorInfo = "该代金券不存在或已经删除！";
                return false;
            }

            /*数据校验及赋值*/
            string voucherCodeRoute = voucherCode; string beginNo = string.Empty;
            // These values are filled inside the validation block and used later by the allocation
            // call.
            string endNo = string.Empty;
            string shopCode = string.Empty; string shopName = string.Empty;
            #region 数据校验
            try
            {
                // Values are read from Request.Form by control name, not from the control objects.
                beginNo = Request.Form["txtBeginNumber"];
                endNo = Request.Form["txtEndNumber"];
                shopName = Request.Form["txtShop"];
                shopCode = Request.Form["txtShop_hiddenValue"];
                #region 起始号码校验
                try
                {
                    // Only the format and the sign of each number are checked. Both stay strings
                    // for the business call, and the begin number may be larger than the end
                    // number.
                    int bn = Int32.Parse(beginNo);
                    // Int32.Parse throws on null, on empty or non-numeric text such as "abc", and
                    // on values past the Int32 range such as "3000000000". Negatives are made to
                    // throw, so every one of these cases reaches the same message.
                    if (bn < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    // The bare catch maps every failure, parse or negative, to one message.
                    errorInfo = "01|起始号码为无效数字!";
                    return false;
                }
                #endregion

                #region 终止号码校验
                try
                {
                    // Same checks as for the begin number, with its own message.
                    int bn = Int32.Parse(endNo);
                    if (bn < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|终止号码为无效数字!";
                    return false;
                }
                #endregion

                #region 领取门店单位必须存在
                // The shop code comes from the hidden value of the shop picker. Typed text leaves
                // it empty or at "-9999", so a shop must be picked from the list.
                if (string.IsNullOrEmpty(shopCode) || shopCode == "-9999")
                {
                    // Rejects both an empty hidden value and "-9999".
                    errorInfo = "01|领取门店不能为空且只能从列表中选择!";
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Catches any other failure while reading the form.
                errorInfo = ("数据赋值及校验失败：" + ex.Message);
                return false;
            }
            #endregion

            #region 添加过程
            try
            {
                // Any exception from the allocation is reported with its message and sucCnt stays
                // 0.
                sucCnt = new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().AllocateVouchers(voucherCodeRoute, beginNo,endNo, shopCode,shopName,
                        EmployeeID, EmployeeName, DateTime.Now);

                // Returns true whatever the count, so a range that assigns no coupons is still
                // success.
                return true;
            }
            catch (Exception ex)
            {
                // The exception message is passed to the caller, prefixed to say the add step
                // failed.
                errorInfo = ("执行添加时发生异常：" + ex.Message);
                return false;
            }
            #endregion
        }
        #endregion
    }
}

/*
 * Handles the posted form that creates and releases vouchers: when the query string carries
 * act=add, Page_Load calls Add and reports the outcome through ResponseOk or ResponseError. Add
 * reads the posted fields and checks them one at a time, stopping at the first failure with a
 * message. It then fills a VoucherDictInfo with the values and the current operator and shop. That
 * record, the release quantity and the validity window go to Voucher.ReleaseVouchers, and its
 * failure text becomes the error sent back. Requests without act are not processed here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;


namespace PRINENOR.Modules.Membershop.voucher
{
    /// <summary>
    /// 代金券-创建并发行代金券页
    /// </summary>
    public partial class voucher_create_release : BasePage_Edit
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Without an act value the page is simply rendered; only a request that names an
            // action is processed and answered.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing makes the match case-insensitive, so act=ADD and act=Add both reach
                // Add.
                act = act.ToLower();
                bool isSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isSuccess = Add(out errorInfo);
                        break;
                    // Any other action fails, and the lowercased value is echoed in the message.
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }
                if (isSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
            }
        }

        #region 执行添加
        /// <summary>
        /// 执行添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            VoucherDictInfo info = new VoucherDictInfo();
            string strVoucherName = String.Empty;
            string strFaceValue = String.Empty;
            // Fixed at "0" and never read from the form, so the per-day use limit is always stored
            // as 0.
            string strLimitMaxUseTimesPerDay = "0";
            string strLimitMinConsumeAmountDerBill = String.Empty;
            string strReleaseQuantity = String.Empty;
            DateTime dtTakeEffectDatetime = DateHelper.NULL_DATE;
            DateTime dtExpireDatetime = DateHelper.NULL_DATE;
            try
            {
                #region
                strVoucherName = StringHelper.HtmlEncode(Request.Form["txtVoucherName"]);
                strFaceValue = Request.Form["txtFaceValue"];
                strLimitMinConsumeAmountDerBill = Request.Form["txtLimitMinConsumeAmountPerBill"];
                strReleaseQuantity = Request.Form["txtReleaseQuantity"];
                string strYxqOption = Request.Form["rbnYxqOptions"];
                // Option "2" means the user entered a validity window, and both dates must parse
                // or Add stops with the matching message.
                if (strYxqOption == "2")
                {
                    try
                    {
                        dtTakeEffectDatetime = DateTime.Parse(Request.Form["txtTakeEffectDate"]);
                    }
                    catch
                    {
                        errorInfo = "01|有效期-起始日期格式不正确!";
                        return false;
                    }
                    try
                    {
                        dtExpireDatetime = DateTime.Parse(Request.Form["txtExpireDate"]);
                    }
                    catch
                    {
                        errorInfo = "01|有效期-截止日期格式不正确!";
                        return false;
                    }
                }
                else
                {
                    // Any other option, including a missing one, makes the voucher valid from now
                    // for 100 years.
                    dtTakeEffectDatetime = DateTime.Now;
                    dtExpireDatetime = dtTakeEffectDatetime.AddYears(100);
                }


                if (string.IsNullOrEmpty(strVoucherName))
                {
                    errorInfo = "01|代金券名称不能为空!";
                    return false;
                }
                try
                {
                    decimal dFaceValue = decimal.Parse(strFaceValue);
                    // A negative value is thrown into the catch so it gets the same invalid-number
                    // message; zero is accepted.
                    if (dFaceValue < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|代金券面值为无效的数字!";
                    return false;
                }

                try
                {
                    // This is parsed as int although it is stored as decimal below, so a value
                    // such as 10.5 is rejected while 10 passes.
                    int iLimitMinConsumeAmountDerBill = int.Parse(strLimitMinConsumeAmountDerBill);
                    if (iLimitMinConsumeAmountDerBill < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|限最低消费金额为无效的数字!";
                    return false;
                }

                try
                {
                    // Zero passes this check, and the same string is parsed again when the
                    // vouchers are released.
                    int iReleaseQuantity = int.Parse(strReleaseQuantity);
                    if (iReleaseQuantity < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|发行数量为无效数字!";
                    return false;
                }


                // The values are parsed a second time from strings that have already been checked,
                // so these parses match the checks above.
                info.Voucher_Name = strVoucherName;
                info.Face_Value = Decimal.Parse(strFaceValue);
                info.Limit_MaxUseTimes_PerDay = int.Parse(strLimitMaxUseTimesPerDay);
                info.Limit_MinConsumeAmount_PerBill = Decimal.Parse(strLimitMinConsumeAmountDerBill);
                info.Create_Date = DateTime.Now;
                // The record is stamped with the signed-in employee and the shop taken from the
                // base page.
                info.Operator_Code = this.EmployeeID;
                info.Operator_Name = this.EmployeeName;
                info.Operator_Shop_Code = ShopCode;
                info.Operator_Shop_Name = ShopName;
                #endregion
            }
            catch (Exception e)
            {
                // An unexpected exception while reading or assigning is returned without the 01|
                // prefix that the field checks use.
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            try
            {
                string strRet;
                // ReleaseVouchers receives the record, the quantity and the validity window; if it
                // fails, its strRet text is passed back as the error.
                bool isSuccess = new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().ReleaseVouchers(info, int.Parse(strReleaseQuantity), dtTakeEffectDatetime, dtExpireDatetime, out strRet);
                if (isSuccess) { return true; }
                else
                {
                    errorInfo = strRet;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
        }
        #endregion
    }

}

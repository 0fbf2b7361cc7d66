/*
 * Issues vouchers through an Ajax-style request on an edit page: Page_Load checks the "act" query
 * value and, for "add", calls Add, then answers through ResponseOk or ResponseError. Add reads the
 * posted form fields by name, checks them one at a time, and stops at the first failure with a
 * message. It then fills a VoucherDictInfo and hands it, with the quantity and validity dates, to
 * ReleaseVouchers. The control fields at the end pair with the page markup, but Add reads
 * Request.Form directly.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.voucher
{
    /// <summary>
    /// 发行代金券
    /// </summary>
    public class voucher_create_release : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Ajax处理
            string act = Request.QueryString["act"];
            // Only requests with a non-empty "act" take this path and return early. Without it,
            // the page loads normally with no server-side work.
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes "ADD" and "Add" both match the "add" case.
                act = act.ToLower();

                bool ifok = false;
                string errorInfo = null;
                // Any act other than "add" leaves ifok false and errorInfo null, so ResponseError
                // is called with null.
                switch (act)
                {
                    case "add":
                        ifok = Add(out errorInfo);
                        break;
                }

                if (ifok)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);
                }

                return;
            }
            #endregion
        }

        #region 新建数据
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Soft levels "1", "2" and "3" cannot issue vouchers. The message comes from the level
            // name, and nothing from the form is read first.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1"
            || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2"
            || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "3"
            )
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            Core.Model.Voucher.VoucherDictInfo dictInfo = new Core.Model.Voucher.VoucherDictInfo();

            #region 1)赋值 && 校验
            string txtVoucherName = string.Empty;
            string txtFaceValue = string.Empty;
            // This stays "0" and is never read from the form, so Limit_MaxUseTimes_PerDay is
            // always stored as 0.
            string txtLimitMaxUseTimesPerDay = "0";
            string txtLimitMinConsumeAmountPerBill = string.Empty;
            string txtReleaseQuantity = string.Empty;
            DateTime dTakeEffectDate = DateHelper.NULL_DATE;
            DateTime dExpireDate = DateHelper.NULL_DATE;
            try
            {
                // The name is HTML-encoded when read. The empty check comes later, after the date
                // checks, so a bad date is reported before a missing name.
                txtVoucherName = StringHelper.HtmlEncode(Request.Form["txtVoucherName"]);
                txtFaceValue = Request.Form["txtFaceValue"];
                txtLimitMinConsumeAmountPerBill = Request.Form["txtLimitMinConsumeAmountPerBill"];
                txtReleaseQuantity = Request.Form["txtReleaseQuantity"];

                string optYxqGuiz = Request.Form["rbnYxqOptions"];
                // Only option "2" takes explicit dates. Any other value, including a missing one,
                // gives an open-ended validity.
                if (optYxqGuiz == "2")
                {
                    #region 取有效期
                    try
                    {
                        // The validity dates are parsed, but their order is not compared here.
                        dTakeEffectDate = DateTime.Parse(Request.Form["txtTakeEffectDate"]);
                    }
                    catch
                    {
                        errorInfo = "01|有效期-起始日期格式不正确!";
                        return false;
                    }

                    try
                    {
                        dExpireDate = DateTime.Parse(Request.Form["txtExpireDate"]);
                    }
                    catch
                    {
                        errorInfo = "01|有效期-截止日期格式不正确!";
                        return false;
                    }
                    #endregion
                }
                else
                {
                    // An example of the default: a voucher issued now expires at the same moment
                    // one hundred years on.
                    dTakeEffectDate = DateTime.Now;
                    dExpireDate = dTakeEffectDate.AddYears(100);
                }

                if (string.IsNullOrEmpty(txtVoucherName))
                {
                    errorInfo = "01|代金券名称不能为空!";
                    return false;
                }

                #region 校验：代金券面值
                try
                {
                    decimal faceValue = decimal.Parse(txtFaceValue);
                    // A negative value throws inside its own try, so it lands in the same catch as
                    // a parse failure. For example, "-5" is rejected as an invalid number, while
                    // "0" is accepted.
                    if (faceValue < 0)
                    { throw new Exception("算术溢出！"); }
                }
                catch
                {
                    errorInfo = "01|代金券面值为无效的数字!";
                    return false;
                }
                #endregion

                #region 校验：限最低消费金额
                try
                {
                    // The minimum consumption amount must parse as a whole, non-negative int here.
                    // It is stored later through decimal.Parse.
                    int ccc = int.Parse(txtLimitMinConsumeAmountPerBill);
                    if (ccc < 0)
                    { throw new Exception("算术溢出！"); }
                }
                catch
                {
                    errorInfo = "01|限最低消费金额为无效的数字!";
                    return false;
                }
                #endregion

                #region 校验：发行数量
                try
                {
                    // A release quantity of zero passes this check and goes on to ReleaseVouchers.
                    int cccc = int.Parse(txtReleaseQuantity);
                    if (cccc < 0)
                    { throw new Exception("算术溢出！"); }
                }
                catch
                {
                    errorInfo = "01|发行数量为无效数字!";
                    return false;
                }
                #endregion

                dictInfo.Voucher_Name = txtVoucherName;
                // These fields are parsed again from the raw strings. The checks above keep the
                // parses from failing, apart from the fixed "0".
                dictInfo.Face_Value = decimal.Parse(txtFaceValue);
                dictInfo.Limit_MaxUseTimes_PerDay = int.Parse(txtLimitMaxUseTimesPerDay);
                dictInfo.Limit_MinConsumeAmount_PerBill = decimal.Parse(txtLimitMinConsumeAmountPerBill);
                dictInfo.Create_Date = DateTime.Now;
                // The operator and shop details come from the logged-in page context, not from the
                // form.
                dictInfo.Operator_Code = this.EmployeeID;
                dictInfo.Operator_Name = this.EmployeeName;
                dictInfo.Operator_Shop_Code = this.ShopCode;
                dictInfo.Operator_Shop_Name = this.ShopName;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 2)保存
            string sErrInfo;
            bool bRlt;
            try
            {
                sErrInfo = null;
                // The business call gets the filled record, the quantity and both dates. On false,
                // its own error text becomes errorInfo unchanged.
                bRlt = new Core.Business.Voucher.Voucher().ReleaseVouchers(dictInfo, int.Parse(txtReleaseQuantity), dTakeEffectDate, dExpireDate, out sErrInfo);
                if (bRlt)
                {
                    return true;
                }
                else
                {
                    errorInfo = sErrInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }

        #endregion

        #region 网页字段值
        /// <summary>
        /// These are the controls declared in the page markup. Their IDs match the form keys that
        /// Add reads.
        /// </summary>
        protected HtmlForm Form1;
        protected Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtVoucherName;
        protected PRINENOR.Controls.TextBox txtFaceValue;
        protected PRINENOR.Controls.TextBox txtLimitMaxUseTimesPerDay;
        protected PRINENOR.Controls.TextBox txtLimitMinConsumeAmountPerBill;
        protected PRINENOR.Controls.TextBox txtReleaseQuantity;
        protected RadioButtonList rbnYxqOptions;
        protected PRINENOR.Controls.TextBox txtTakeEffectDate;
        protected PRINENOR.Controls.TextBox txtExpireDate;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        #endregion
    }//end class
}

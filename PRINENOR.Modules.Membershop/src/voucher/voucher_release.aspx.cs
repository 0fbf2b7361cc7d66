/*
 * Issues a new batch of vouchers under an existing voucher definition. A normal request needs a
 * vouchercode query value, loads that voucher on first load and stores its code in the hfKey
 * hidden field. A request carrying act=add is routed by Page_Load to Add before any vouchercode
 * check. Add rereads the code from the posted hfKey, validates the quantity and validity dates,
 * fills a VoucherReleaseLog and asks the Voucher business object to release the batch, answering
 * through ResponseOk or ResponseError.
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
    public class voucher_release : BasePage_Edit
    {
        #region Member Variables
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtReleaseQuantity;
        protected System.Web.UI.WebControls.RadioButtonList rbnYxqOptions;
        protected PRINENOR.Controls.TextBox txtTakeEffectDate;
        protected PRINENOR.Controls.TextBox txtExpireDate;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        #endregion
        /// <summary>
        /// Loaded in Page_Load on first load and again in Add; null until one of them runs.
        /// </summary>
        public VoucherDictInfo voucherInfo;

        private string voucherCode;

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Add
            // Any act value switches the request to the command path; it is lowercased, so ADD and
            // add both reach Add.
            string act = Request.QueryString["act"];

            if (!String.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool success = false; 
                string errorInfo = null;


                switch (act)
                {
                    case "add":
                        success = Add(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    // A failed add keeps Add's message, and any other act value is reported as
                    // unknown; either way the method returns without running the normal page load.
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            #endregion

            voucherCode = context.GetStringFromQueryString("vouchercode");
            voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(voucherCode);
            // Reached only without act; a missing or empty code ends the response with an error.
            if (String.IsNullOrEmpty(voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {               
                voucherInfo = new Core.Business.Voucher.Voucher().GetVoucherEntity(voucherCode);
                // A null entity, or one with an empty Voucher_Code, is treated as deleted and ends
                // the response.
                if (voucherInfo == null || String.IsNullOrEmpty(voucherInfo.Voucher_Code))
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                // The hidden field carries the code into the act=add request, where Add reads it
                // by its form field name.
                hfKey.Value = voucherCode;
            }

        }


        #endregion


        #region 页面操作方法

        /// <summary>
        /// Returns true only when the business release succeeds; every failure returns false with
        /// errorInfo set, and validation messages are prefixed with 01|.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Read from the posted form because the act path returns before the voucherCode field
            // is ever set.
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
            if (voucherInfo == null || String.IsNullOrEmpty(voucherInfo.Voucher_Code))
            {
                errorInfo = "该代金券不存在或已经删除！";
                return false;
            }

            /*数据校验及赋值*/
            VoucherReleaseLog model = new VoucherReleaseLog();

            string releaseQuantity = string.Empty;
            #region 数据校验
            DateTime takeEffectDate=DateHelper.NULL_DATE;
            DateTime expireDate = DateHelper.NULL_DATE;
            try
            {

                releaseQuantity = Request.Form["txtReleaseQuantity"];
                string rbnYxqOptions = Request.Form["rbnYxqOptions"];
                // Option 2 means explicit validity dates, each parsed separately so the message
                // names the bad one; any other option starts validity now and ends it 100 years
                // later.
                if (rbnYxqOptions == "2")
                {
                    try
                    {
                        takeEffectDate = DateTime.Parse(Request.Form["txtTakeEffectDate"]);
                    }
                    catch
                    {
                        errorInfo = "01|有效期-起始日期格式不正确!";
                        return false;
                    }

                    try
                    {
                        expireDate = DateTime.Parse(Request.Form["txtExpireDate"]);
                    }
                    catch
                    {
                        errorInfo = "01|有效期-截止日期格式不正确!";
                        return false;
                    }
  
                }
                else
                {
                    takeEffectDate = DateTime.Now;
                    expireDate = takeEffectDate.AddYears(100);
                }

                #region 发行数量校验
                try
                {
                    // Non-numeric, out-of-range and negative quantities all end in the same
                    // message, and zero passes; e.g. -5 parses, triggers the throw, and the catch
                    // below returns the invalid-number message.
                    int quantity = Int32.Parse(releaseQuantity);
                    if (quantity < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|发行数量为无效数字!";
                    return false;
                }
                #endregion

                /*数据赋值*/
                model.Voucher_Code = voucherInfo.Voucher_Code;
                model.Release_Quantity = Int32.Parse(releaseQuantity);
                model.Voucher_TakeEffect_Date = takeEffectDate;
                model.Voucher_Expire_Date = expireDate;
                // Stamps the release with the base page's current operator and shop.
                model.Operator_Code = EmployeeID;
                model.Operator_Name = EmployeeName;
                model.Operator_Shop_Code = ShopCode;
                model.Operator_Shop_Name = ShopName;
                model.Release_Date = DateTime.Now;
            }
            catch (Exception ex)
            {
                errorInfo = ("数据赋值及校验失败：" + ex.Message);
                return false;
            }
            #endregion

            #region 添加过程
            try
            {
                string resultInfo = null;

                // On failure the business layer's resultInfo becomes errorInfo unchanged;
                // exceptions are reported with their message.
                bool success = new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().ReleaseVouchersOnly(model, out resultInfo);

                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = resultInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = ("执行添加时发生异常：" + ex.Message);
                return false;
            }
            #endregion
        }
        #endregion
    }
}

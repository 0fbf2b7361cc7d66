/*
 * Serves a form that assigns a numbered range of vouchers of one voucher type to a receiving shop,
 * and handles that form's submission in the same page. A first request with vouchercode in the
 * query string loads the voucher type and writes its code into the hidden field hfKey. A later
 * request with act=add reads hfKey, the begin and end numbers and the chosen shop from the posted
 * form, and checks them in Add before handing them to the business layer's AllocateVouchers.
 * Success is answered as ok| followed by the returned count; failures are passed to ResponseError.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core.Model.Voucher;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;

namespace PRINENOR.Modules.ObneVel.voucher
{
    public partial class voucher_allocate : BasePage_Edit
    {
        /// <summary>
        /// Filled on the first load and again inside Add; it stays null until one of them runs.
        /// </summary>
        public VoucherDictInfo voucherInfo;

        private string voucherCode = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When act is present, the request is a form submission answered with a short text
            // reply, and the rest of Page_Load is skipped.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool result = false;
                int sucCnt = 0;
                string errorInfo = null;
                switch (act)
                {
                    case "add"://增加
                        result = Add(out sucCnt, out errorInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    // The reply has the form ok|n, where n is the count returned by
                    // AllocateVouchers; for example, a return of 50 gives ok|50.
                    Response.Write("ok|" + sucCnt.ToString());
                    Response.End();
                }
                else
                {
                    // Any act other than add leaves result false and errorInfo null, so a message
                    // naming the act takes its place.
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                return;
            }

            //获取代金券号
            this.voucherCode = context.GetStringFromQueryString("vouchercode");
            //【过滤SQL敏感字符】
            this.voucherCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.voucherCode);
            if (string.IsNullOrEmpty(this.voucherCode))
            {
                Response.Write("参数[vouchercode]的值无效！");
                Response.End();
                return;
            }

            //2、页面加载
            if (!this.Page.IsPostBack)
            {
                //3、绑定编辑项
                this.voucherInfo = new Core.Business.Voucher.Voucher().GetVoucherEntity(this.voucherCode);
                if (this.voucherInfo == null || string.IsNullOrEmpty(this.voucherInfo.Voucher_Code))
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                    return;
                }
                // Add reads the code back from this hidden field on submission, not from the query
                // string.
                hfKey.Value = this.voucherCode;
            }
        }

        #region 添加

        private bool Add(out int sucCnt, out string errorInfo)
        {
            sucCnt = 0;
            errorInfo = string.Empty;

            //代金券对象
            string voucherCode = Request.Form["hfKey"];
            // A lookup that throws is reported as a source-data failure; one that returns null, or
            // an entity without a code, is reported as not found.
            try
            {
                this.voucherInfo = new Core.Business.Voucher.Voucher().GetVoucherEntity(voucherCode);
            }
            catch (Exception exp)
            {
                errorInfo = "获取源数据失败：" + exp.Message;
                return false;
            }
            if (this.voucherInfo == null || string.IsNullOrEmpty(this.voucherInfo.Voucher_Code))
            {
                errorInfo = "该代金券不存在或已经删除！";
                return false;
            }

            //准备数据
            string txtBeginNumber = string.Empty;
            string txtEndNumber = string.Empty;
            string txtDrawee = string.Empty;
            string txtDraweeShopCode = string.Empty;
            try
            {
                txtBeginNumber = Request.Form["txtBeginNumber"];
                txtEndNumber = Request.Form["txtEndNumber"];
                
                txtDrawee = Request.Form["txtShop"];
                txtDraweeShopCode = Request.Form["txtShop_hiddenValue"];
                //判断txtBeginNumber是否为有效的整型数字
                try
                {
                    // The parsed value only serves as a check; the original text is what goes to
                    // AllocateVouchers. Non-numeric text, a value beyond Int32 such as 3000000000,
                    // and a negative such as -5 all land in the bare catch and give the same 01|
                    // message.
                    int beginNumber = Int32.Parse(txtBeginNumber);
                    if (beginNumber < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|起始号码为无效数字!";
                    return false;

                }
                //判断txtEndNumber是否为有效的整型数字
                try
                {
                    // The end number goes through the same check, with its own message.
                    int endNumber = Int32.Parse(txtEndNumber);
                    if (endNumber < 0)
                    {
                        throw new Exception("算术溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|终止号码为无效数字!";
                    return false;

                }
                // A typed shop name alone is not accepted: the hidden shop code must be set, and
                // the value -9999 is rejected as well.
                if (string.IsNullOrEmpty(txtDraweeShopCode) || txtDraweeShopCode == "-9999")
                {
                    errorInfo = "01|领取门店不能为空且只能从列表中选择!";
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            //分配到门店
            try
            {
                // The current employee and the current time are passed along with the range and
                // the shop; any exception becomes an error message with its own prefix.
                sucCnt = new Core.Business.Voucher.Voucher().AllocateVouchers(voucherCode, txtBeginNumber, txtEndNumber, txtDraweeShopCode, txtDrawee, this.EmployeeID, this.EmployeeName, DateTime.Now);
                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }
        }

        #endregion
    }
}

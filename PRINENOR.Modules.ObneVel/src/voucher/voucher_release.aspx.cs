/*
 * Serves a form that issues a quantity of vouchers of one voucher type with a validity period, and
 * handles its submission in the same page. The first request loads the voucher type from
 * vouchercode and stores its code in hfKey. A request with act=add reads hfKey and the posted
 * fields in Add, builds a VoucherReleaseLog with the current user as operator and the user's shop,
 * and passes it to ReleaseVouchersOnly. The outcome is answered through ResponseOk or
 * ResponseError.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model.Voucher;


namespace PRINENOR.Modules.ObneVel.voucher
{
    public partial class voucher_release : BasePage_Edit
    {
        public VoucherDictInfo voucherInfo;

        private string voucherCode = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A request carrying act is a submission and never reaches the vouchercode check
            // below.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add"://增加
                        result = Add(out errorInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    // For an unknown act, errorInfo is still null, so a message naming the act
                    // replaces it.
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
            this.voucherCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.voucherCode);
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
                // Add reads this hidden field back to find the voucher type.
                hfKey.Value = this.voucherCode;
            }
        }

        #region 添加

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            //代金券对象
            string voucherCode = Request.Form["hfKey"];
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

            //发行记录对象
            VoucherReleaseLog voucherReleaseLogInfo = new VoucherReleaseLog();

            //准备数据
            string txtQuantity = string.Empty;
            DateTime takeEffectDate = PRINENOR.Utils.DateHelper.NULL_DATE;
            DateTime expireDate = PRINENOR.Utils.DateHelper.NULL_DATE;
            try
            {
                txtQuantity = Request.Form["txtReleaseQuantity"];
                string yxqType = Request.Form["rbnYxqOptions"];
                // Option 2 takes both dates from the form, parsed with the current culture; each
                // unparseable date gets its own 01| message.
                if (yxqType == "2")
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
                    // Any other option, including a missing one, starts the validity now and ends
                    // it 100 years later, for example from a given moment to the same moment a
                    // century on.
                    takeEffectDate = DateTime.Now;
                    expireDate = takeEffectDate.AddYears(100);
                }
                //判断txtQuantity是否为有效的整型数字
                try
                {
                    // Zero passes; only negatives, non-numbers and values beyond Int32 are
                    // rejected, so the second parse below cannot fail.
                    int quantity = Int32.Parse(txtQuantity);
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
                // The log takes the voucher code from the loaded entity rather than the raw posted
                // value, along with the operator, the operator's shop and the release time.
                voucherReleaseLogInfo.Voucher_Code = this.voucherInfo.Voucher_Code;
                voucherReleaseLogInfo.Release_Quantity = Int32.Parse(txtQuantity);
                voucherReleaseLogInfo.Voucher_TakeEffect_Date = takeEffectDate;
                voucherReleaseLogInfo.Voucher_Expire_Date = expireDate;
                voucherReleaseLogInfo.Operator_Code = base.EmployeeID;
                voucherReleaseLogInfo.Operator_Name = base.EmployeeName;
                voucherReleaseLogInfo.Operator_Shop_Code = base.ShopCode;
                voucherReleaseLogInfo.Operator_Shop_Name = base.ShopName;
                voucherReleaseLogInfo.Release_Date = DateTime.Now;
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            //添加
            try
            {
                string errInfo = null;
                // On false, errInfo receives the business layer's error message.
                bool released = new Core.Business.Voucher.Voucher().ReleaseVouchersOnly(voucherReleaseLogInfo, out errInfo);
                if (released)
                {
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Exceptions from the business call get their own prefix, unlike a false return,
                // whose message is passed through unchanged.
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }
        }

        #endregion
    }
}

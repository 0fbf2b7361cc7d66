/*
 * Shows a service card's renewal logs and operation logs, and handles an asynchronous request that
 * revokes a renewal. When the query string carries act, Page_Load sends the request to CXRenew,
 * writes the outcome through ResponseOk or ResponseError and returns, so no card data is loaded on
 * that request. Otherwise it reads rid, loads the card with GetEntity on the first request only,
 * and binds the two log collections to their repeaters. ShowCXIcon builds the HTML of a revoke
 * link for a given key and status.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;

/// <summary>
/// 服务卡详细信息页面，传过来一个rid变量（服务卡ID主键）
/// </summary>
namespace PRINENOR.Modules.Membershop.memberservice {
    public partial class servicecard_detail : BasePage_Edit {
        /// <summary>
        /// Card primary key taken from the rid query value. It is set only on requests without act.
        /// </summary>
        private int rid;
        private PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService productService = new PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService();
        public ProductServiceInfo productServiceInfo = new ProductServiceInfo();

        //-----------------------------------------------------------------
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e) {
            //异步操作检测
            string doWhat = Request.QueryString["act"];
            // Any non-empty act turns the request into an action call: the page writes a result
            // and never reaches the rid check.
            if(!string.IsNullOrEmpty(doWhat)) {
                bool actResult = false;
                string errorInfo = null;
                // The match is case-sensitive here, so "CXRenew" falls to the default branch and
                // is reported as an unknown act value.
                switch(doWhat) {
                    #region cxrenew 撤销续期
                    case "cxrenew":
                        actResult = CXRenew(out errorInfo);
                        break;
                    #endregion
                    //-----------------------------------------------------------------
                    default:
                        errorInfo = "未知的参数值：act=" + doWhat;
                        break;
                }

                //回传结果
                if(actResult == true) {
                    ResponseOk();
                    return;
                }
                else {
                    ResponseError(errorInfo);
                    return;
                }
            }
            //-----------------------------------------------------------------

            rid = context.GetIntFromQueryString("rid");
            // The code treats -1 as the invalid result of GetIntFromQueryString. Response.End
            // stops the request here, so later code never runs with rid = -1.
            if(rid == -1) {
                Response.Write("参数[rid]的值无效！");
                Response.End();
            }

            if(!this.Page.IsPostBack) {
                #region 如果是首次加载，需要初始化页面
                // The returned entity is the only source for this page's bound data. A RID of 0 on
                // the result is read as "no such record".
                productServiceInfo = productService.GetEntity(rid, true, true); //总唯一数据源

                //判断是否存在
                if(productServiceInfo.RID == 0) {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                //初始化页面数据
                rpRenewLogs.DataSource = productServiceInfo.RenewLogs;
                // Both repeaters are bound only on the first request. A postback shows whatever
                // the controls kept from the first render.
                rpRenewLogs.DataBind();
                rpOprLogs.DataSource = productServiceInfo.OprLogs;
                rpOprLogs.DataBind();
                #endregion
            }
        }
        #endregion

        #region CXRenew 撤销续期
        /// <summary>
        /// 取消续期（撤销续期）
        /// </summary>
        private bool CXRenew(out string errorInfo) {
            errorInfo = String.Empty;

            //获取服务卡内部主键
            string keys = Request.Form["hfKey"];
            // Both hfKey and reason come from the posted form, not the query string. An hfKey that
            // is missing or not an integer makes int.Parse throw, and the catch below turns that
            // into an error message.
            string strReason = Request.Form["reason"];

            //取消续期
            try {

                string resultKey = null;
                // The employee, shop and system configuration values from the base page are passed
                // along with the reason. On failure, RenewCX returns false and puts its message in
                // resultKey.
                bool bl = productService.RenewCX(int.Parse(keys), this.EmployeeID, this.EmployeeName, this.ShopCode,
                    this.ShopName, strReason, this.SystemConfig, out resultKey);
                if(bl) {
                    return true;
                }
                else {
                    // The service's own text becomes the message written by ResponseError in
                    // Page_Load.
                    errorInfo = resultKey;
                    return false;
                }

            }
            catch(Exception exp) {
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
        }
        #endregion

        //-----------------------------------------------------------------
        #region 撤销续期的图标显示
        //**********************************************************************************
        /// <summary>
        /// 撤销续期的图标显示
        /// </summary>
        protected string ShowCXIcon(string key, string status) {
            // Status arrives as text, so the Invalid enum's integer is turned into decimal text
            // before the compare. An invalid row gets an empty string, meaning no icon. Any other
            // status gets a link that passes key unescaped into the client cxRenew call.
            if(status == ((int)PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.Status.Invalid).ToString("d")) {
                return "";
            }
            else {
                return "<a href=\"#\" onclick=\"javascript:cxRenew('" + key + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤销\"/></a>";
            }
        }
        #endregion
    }
}

/*
 * Shows a member's own order refund request with its order items, operation log and images, and
 * lets the member cancel it or enter return shipping details. The refund is found by the rid query
 * value or, failing that, by a filtered refundNo. An order owned by another member is answered as
 * if it were missing. Requests with act=ship or act=cancel skip the render and reply in plain text
 * through Ship or Cancel, and the hfKey hidden field carries the refund ID into those posts.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.MyCenter.WebBase;
using System.Drawing.Imaging;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using System.Data.SqlClient;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.MyCenter.shop
{
    public partial class orderrefund_view : PRINENOR.Modules.MyCenter.WebBase.BasePage_Edit
    {

        #region 全局变量

        /// <summary>
        /// Set from rid. A value of -1 makes the page fall back to refundNo.
        /// </summary>
        private int RID;
        private string refundNo;

        /// <summary>
        /// 记录实体
        /// </summary>
        public OrderRefundInfo orderRefundInfo;
        public OrderInfo orderInfo;
        private PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund orderRefund = new PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund();
        private PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();

        #endregion


        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];
            // A non-empty act makes this a plain-text call. Values other than ship and cancel
            // reach ResponseError with errorInfo still null.
            if (!string.IsNullOrEmpty(action))
            {
                bool result = false;
                string errorInfo = null;

                switch (action)
                {
                    case "ship":
                        result = Ship(out errorInfo);
                        break;
                    case "cancel":
                        result = Cancel(out errorInfo);
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(action))
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    this.ResponseError(errorInfo);
                }

                return;
            }

            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                // refundNo is read only when rid gives -1, and it passes through the SQL-character
                // filter before use.
                refundNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["refundNo"]);
                if (string.IsNullOrEmpty(refundNo))
                {
                    Response.Write("参数[rid]或[refundNo]的值无效！");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                // Looks up by ID when one was given, otherwise by refund number.
                if (RID != -1)
                {
                    orderRefundInfo = orderRefund.GetEntity(RID, true, true, true);
                }
                else
                {
                    orderRefundInfo = orderRefund.GetEntity(refundNo, true, true, true);
                }
                
                // A null result and RID 0 both count as not found.
                if (orderRefundInfo == null || orderRefundInfo.RID == 0)
                {
                    Response.Write("退单申请不存在或已经删除!");
                    Response.End();
                }

                orderInfo = this.order.GetEntity(orderRefundInfo.Order_ID, true);
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("订单信息不存在或已经删除!");
                    Response.End();
                }
                // The ownership check answers the same way as a missing order.
                if (orderInfo.MemberID != this.MemberID)
                {
                    Response.Write("订单不存在!");
                    Response.End();
                }

                // The hidden field takes the loaded record's RID, so a page opened by refundNo
                // still posts the numeric ID.
                hfKey.Value = orderRefundInfo.RID.ToString();
                rpOrderItems.DataSource = orderInfo.Items;
                rpOrderItems.DataBind();
                rpOprLogs.DataSource = orderRefundInfo.OprLogs;
                rpOprLogs.DataBind();
                rpOrderRefundImages.DataSource = orderRefundInfo.Images;
                rpOrderRefundImages.DataBind();

                LoadExpressCompanies();
            }
        }

        public void LoadExpressCompanies()
        {
            // A blank first entry keeps any company from being preselected.
            ddlExpressCompany.Items.Add(new ListItem("", ""));

            PRINENOR.Modules.Membershop.Core.Business.Basic.ExpressCompanies eCompanys = new PRINENOR.Modules.Membershop.Core.Business.Basic.ExpressCompanies();
            // Lists only enabled companies, ordered by Company_Code; each item shows the name and
            // posts the code.
            System.Data.DataTable eCompDt = eCompanys.GetDataList("Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d") + "'", "Company_Code ASC");

            string CompanyCode = "";
            string CompanyName = "";

            foreach (System.Data.DataRow dr in eCompDt.Rows)
            {
                CompanyCode = dr["Company_Code"].ToString();
                CompanyName = dr["Company_Name"].ToString();

                ddlExpressCompany.Items.Add(new ListItem(CompanyName, CompanyCode));
            }
        }

        #endregion
        #region 取消订单申请

        /// <summary>
        /// 取消订单申请
        /// </summary>
        private bool Cancel(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Reads the ID by the hidden field's UniqueID. A missing or non-numeric value makes
            // int.Parse throw inside the try, and the exception message is returned.
            string RID = Request.Form[hfKey.ClientID.Replace("_", "$")];

            try
            {
                string result = null;
                // Cancels as a member operator, passing the current member's ID and name.
                bool boolResult = this.orderRefund.Cancel(int.Parse(RID), ((int)OperatorType.Member).ToString("d"), MemberID, MemberName, out result);
                if (boolResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = result;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #region 用户发货填写快递信息

        /// <summary>
        /// 用户发货填写快递信息
        /// </summary>
        private bool Ship(out string errorInfo)
        {
            errorInfo = string.Empty;

            // These fields are read by plain posted names, not control UniqueIDs, so the client
            // must post hfKey, expressCompanyCode and trackingNo under exactly these names.
            string RID = Request.Form["hfKey"];
            string expressCompCode = Request.Form["expressCompanyCode"];
            string expressCompName = string.Empty;
            string expressTrackingNo = Request.Form["trackingNo"];

            try
            {
                // The company name is looked up only when a code was posted; otherwise an empty
                // name is passed along with the empty code.
                if (!string.IsNullOrEmpty(expressCompCode))
                {
                    expressCompName = new PRINENOR.Modules.Membershop.Core.Business.Basic.ExpressCompanies().GetEntity(expressCompCode).Company_Name;
                }
                string result = null;

                // The shipping time is the server's current time.
                bool boolResult = this.orderRefund.Ship(int.Parse(RID), MemberID, MemberName, expressCompCode, expressCompName, expressTrackingNo, DateTime.Now, out result);
                if (boolResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = result;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #region 格式化操作人类型

        /// <summary>
        /// 格式化操作人类型
        /// </summary>
        protected string FormatOperatorType(string operatorType)
        {
            // Log entries by the member read as 您 (you); any other operator type, including null,
            // reads as 商家 (merchant).
            if (operatorType == ((int)PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OperatorType.Member).ToString("d"))
            {
                return "您";
            }
            else
            {
                return "商家";
            }
        }

        #endregion
    }
}

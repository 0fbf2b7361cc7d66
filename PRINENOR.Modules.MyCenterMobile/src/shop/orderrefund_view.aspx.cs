/*
 * Shows one refund request to its owner and handles the two actions a member can take on it. A
 * plain request finds the refund by the numeric rid, or by refundNo when rid is invalid, and
 * checks that the linked order exists and belongs to the signed-in member. It then binds the order
 * items, operation logs and refund images and fills the express company list. Requests with
 * act=ship or act=cancel skip the display path. Ship records the member's return shipment and
 * Cancel withdraws the request, both through OrderRefund.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Utils;
using System.Web;
using PRINENOR.Modules.Shop.Core.Business.Sale;

namespace PRINENOR.Modules.MyCenterMobile.shop
{
    public class orderrefund_view : WebBase.BasePage_Edit
    {
        #region 构造函数

        OrderRefund orderRefund = new OrderRefund();
        Order order = new Order();

        #endregion

        #region 属性

        /// <summary>
        /// 当前记录
        /// </summary>
        public OrderRefundInfo orderRefundInfo;
        /// <summary>
        /// Filled only on the first display, together with orderRefundInfo.
        /// </summary>
        public OrderInfo orderInfo;

        /// <summary>
        /// 记录的ID
        /// </summary>
        int RID = 0;

        /// <summary>
        /// 订单号
        /// </summary>
        string refundNo = null;
        #endregion

        #region 页面元素
        protected HtmlForm Form1;
        protected Repeater rpOrderItems;
        protected Repeater rpOrderRefundImages;
        protected Repeater rpOprLogs;
        protected HiddenField hfKey;
        protected DropDownList ddlExpressCompany;
        protected PRINENOR.Controls.TextBox txtTrackingNo;
        #endregion

        #region 事件处理
        protected void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                //注意：此时不启用最外层try-catch，因为根据实际情况函数各自进行自己的异常处理
                bool isSucceed = false;
                string errorInfo = null;

                switch (actName)
                {
                    case "ship":
                        isSucceed = Ship(out errorInfo);
                        break;
                    case "cancel":
                        isSucceed = Cancel(out errorInfo);
                        break;
                }

                #region 执行结果

                if (isSucceed)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(actName))
                    {
                        errorInfo = "未知的参数值：act=" + actName;
                    }
                    this.ResponseError(errorInfo);
                }

                #endregion

                //不合法的调用请求
                return;
            }

            // When rid is -1, refundNo is tried, and the page ends only if both are unusable. A
            // link carrying just refundNo, such as the redirect from the posting page, still
            // works.
            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                // refundNo passes through SecurityHelper.FiltrateSqlInjectionCharacters before the
                // lookup, and an empty result counts as missing.
                refundNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["refundNo"]);
                if (string.IsNullOrEmpty(refundNo))
                {
                    Response.Write("参数[rid]或[refundNo]的值无效！");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                #region 获取退单信息

                if (RID != -1)
                {
                    orderRefundInfo = orderRefund.GetEntity(RID, true, true, true);
                }
                else
                {
                    orderRefundInfo = orderRefund.GetEntity(refundNo, true, true, true);
                }
                if (orderRefundInfo == null || orderRefundInfo.RID == 0)
                {
                    Response.Write("退单申请不存在或已经删除!");
                    Response.End();
                }

                //获取对应的订单信息
                orderInfo = order.GetEntity(orderRefundInfo.Order_ID, true);
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("订单信息不存在或已经删除!");
                    Response.End();
                }
                if (orderInfo.MemberID != MemberID)
                {
                    Response.Write("订单不存在!");
                    Response.End();
                }

                // hfKey takes the RID of the loaded record, so the posted actions work the same
                // whether the page was opened by rid or by refundNo.
                hfKey.Value = orderRefundInfo.RID.ToString();

                rpOrderItems.DataSource = orderInfo.Items;
                rpOrderItems.DataBind();

                rpOprLogs.DataSource = orderRefundInfo.OprLogs;
                rpOprLogs.DataBind();
                rpOrderRefundImages.DataSource = orderRefundInfo.Images;
                rpOrderRefundImages.DataBind();
                #endregion

                // Called only on the first load; each call appends items, so a second call would
                // list every company twice.
                LoadExpressCompanies();
            }
        }

        /// <summary>
        /// 加载快递公司列表
        /// </summary>
        public void LoadExpressCompanies()
        {
            PRINENOR.Modules.Membershop.Core.Business.Basic.ExpressCompanies expressCompanies = new PRINENOR.Modules.Membershop.Core.Business.Basic.ExpressCompanies();

            // The blank first item lets the list start with no company chosen.
            ddlExpressCompany.Items.Add(new ListItem("", ""));//空项

            // The filter compares Status with the numeric text of DictDataStatus.Normal. Rows are
            // added in Company_Code order, with the code as value and the name as text.
            DataTable dtb = expressCompanies.GetDataList("Status='" + BizComponents.CommonEntities.Enums.DictDataStatus.Normal.ToString("d") + "'", "Company_Code ASC");
            string company_Code;
            string company_Name;
            foreach (DataRow row in dtb.Rows)
            {
                company_Code = row["Company_Code"].ToString();
                company_Name = row["Company_Name"].ToString();

                ddlExpressCompany.Items.Add(new ListItem(company_Name, company_Code));
            }
        }
        #endregion

        #region 业务处理

        /// <summary>
        /// 退单取消
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>是否成功</returns>
        private bool Cancel(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Cancel reads the refund id under the hidden field's posted name. Ship below reads
            // the plain keys "hfKey", "expressCompanyCode" and "trackingNo", so its request must
            // carry fields with those exact names.
            string rid = Request.Form[hfKey.ClientID.Replace("_", "$")];

            try
            {
                string message = null;

                // int.Parse runs inside the try, so a missing or non-numeric id comes back as
                // "执行处理时发生异常：" plus the parse error. The operator type here comes from
                // Membershop.Core.Enums.GiftShop.OperatorType.
                bool isOk = orderRefund.Cancel(int.Parse(rid), Membershop.Core.Enums.GiftShop.OperatorType.Member.ToString("d"), MemberID, MemberName, out message);

                if (isOk)
                {
                    return true;
                }

                errorInfo = message;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 发货
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>是否成功</returns>
        private bool Ship(out string errorInfo)
        {
            errorInfo = string.Empty;

            string rid = Request.Form["hfKey"];

            string expressCompanyCode = Request.Form["expressCompanyCode"];
            string expressCompanyName = string.Empty;
            string trackingNo = Request.Form["trackingNo"];

            try
            {
                //获取快递名称
                if (!string.IsNullOrEmpty(expressCompanyCode))
                {
                    // The company name is looked up only when a code was posted; otherwise an
                    // empty code and an empty name both go to Ship.
                    expressCompanyName = new PRINENOR.Modules.Membershop.Core.Business.Basic.ExpressCompanies().GetEntity(expressCompanyCode).Company_Name;
                }

                string message = null;

                // The ship date is the server's current time; the member is passed as the shipper.
                bool isOk = orderRefund.Ship(int.Parse(rid), MemberID, MemberName, expressCompanyCode, expressCompanyName, trackingNo, DateTime.Now, out message);

                if (isOk)
                {
                    return true;
                }

                errorInfo = message;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}

/*
 * Shows one order, looked up by ID or by order number, and performs its status changes. A request
 * with an "act" query value runs one action: prepare, ship, update the tracking number, finish or
 * close. Each action reads the order ID from the posted hfKey field, calls the matching Order
 * method and replies with success or an error text. On a first load without act, the page fetches
 * the order, puts its ID into hfKey for those later actions, and binds the order's items, payment
 * log, operation log and express company lists.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums.BasicData;
using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.shop
{
    public partial class order_view : BasePage_Edit
    {
        /// <summary>
        /// Business object used for every order read and status change on this page.
        /// </summary>
        private Order order = new Order();

        public OrderInfo orderInfo;
        /// <summary>
        /// Order ID from the query string, where -1 means no usable ID was given. After the order
        /// is loaded, it holds the order's real ID.
        /// </summary>
        private int RID;
        private string orderNo;
        public bool isRefund; // 是否请求退货退款
        public string refundID; // 退货退款申请ID

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act answers with a success or error reply and returns, so the view
            // below is not built.
            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool ok = false;
                string errorInfo = null;
                switch (act)
                {
                    case "orderPrepare":
                        ok = this.OrderPrepare(out errorInfo);
                        break;
                    case "orderShip":
                        ok = this.OrderShip(out errorInfo);
                        break;
                    case "updateExpressTrackingNo":
                        ok = this.FillExpressTrackingNo(out errorInfo);
                        break;
                    case "orderFinish":
                        ok = this.OrderFinish(out errorInfo);
                        break;
                    case "orderClose":
                        ok = this.OrderClose(out errorInfo);
                        break;
                    default:
                        // An unknown act produces an error reply that names the act value.
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (ok)
                    ResponseOk();
                else
                {
                    ResponseError(errorInfo);
                }
                return;
            }

            // If no valid orderID is given, the order number in orderNo is used instead. If
            // neither is present, the request ends with an error message.
            RID = context.GetIntFromQueryString("orderID");
            if (RID == -1)
            {
                orderNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["orderNo"]);
                if (String.IsNullOrEmpty(orderNo))
                {
                    Response.Write("参数[orderId]或[orderNo]的值无效！");
                    Response.End();
                }
            }

            // The order is fetched and bound only on the first load, not on postbacks.
            if (!Page.IsPostBack)
            {
                if (RID != -1)
                    orderInfo = order.GetEntity(RID, true);
                else
                    orderInfo = order.GetEntity(orderNo, true);
                // An Order_ID of 0 means no matching order was found.
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // This is needed when the order was found by its number, because RID was -1 until
                // now.
                RID = orderInfo.Order_ID; // 确保此值有效 

                // The order-changing actions read this hidden field back from Request.Form as the
                // order to act on.
                hfKey.Value = orderInfo.Order_ID.ToString();

                this.LoadExpressCompanies();
                txtTrackingNo2.Text = orderInfo.Express_TrackingNo;
                try
                {
                    // Setting SelectedValue to a code that is not in the list throws. The empty
                    // catch leaves nothing selected when the order's company is missing or no
                    // longer enabled.
                    ddlExpressCompany2.ClearSelection();
                    ddlExpressCompany2.SelectedValue = orderInfo.Express_Company_Code;
                }
                catch { }

                rpOrderItems.DataSource = orderInfo.Items;
                rpOrderItems.DataBind();

                // 支付记录
                DataTable dtbPayLog = order.GetOrderPayLogDataList(orderInfo.Order_ID, "RID ASC");
                // Payment and operation logs are both listed in RID order.
                rpPayLogs.DataSource = dtbPayLog;
                rpPayLogs.DataBind();

                // 操作记录 
                DataTable dtbOprLog = order.GetOrderOprLogDataList(orderInfo.Order_ID, "RID ASC");
                rpOprLogs.DataSource = dtbOprLog;
                rpOprLogs.DataBind();

            }
        }

        /// <summary>
        /// Fills both express company drop-downs with the same entries: a blank first entry, then
        /// every enabled company with its name as text and its code as value, sorted by code.
        /// </summary>
        public void LoadExpressCompanies()
        {
            ddlExpressCompany.Items.Add(new ListItem("", ""));
            ddlExpressCompany2.Items.Add(new ListItem("", ""));

            // ToString("d") gives the numeric value of the Enabled enum member, which is compared
            // against the Status column.
            DataTable dtbExpressCompanies = ExpressCompanies.GetDataList("Status='" + DictDataStatus.Enabled.ToString("d") + "'", "Company_Code ASC");
            foreach (DataRow row in dtbExpressCompanies.Rows)
            {
                string code = row["Company_Code"].ToString();
                string name = row["Company_Name"].ToString();
                this.ddlExpressCompany.Items.Add(new ListItem(name, code));
                this.ddlExpressCompany2.Items.Add(new ListItem(name, code));
            }

        }

        /// <summary>
        /// 订单备货
        /// </summary>
        private bool OrderPrepare(out string errorInfo)
        {
            // Each action returns true on success. On failure, errorInfo holds either the business
            // layer's reason or the exception message.
            errorInfo = String.Empty;
            // A missing or non-numeric hfKey makes Int32.Parse throw, which the catch below turns
            // into an error message.
            string orderID = Request.Form["hfKey"];
            try
            {
                string ret = null;
                // The operator type is passed as its numeric enum value in string form, along with
                // the current employee's ID and name.
                bool ok = order.Prepare(Int32.Parse(orderID), OperatorType.Operator.ToString("d"), base.EmployeeID, base.EmployeeName, out ret);
                if (ok)
                    return true;

                // When Prepare returns false, its out text becomes the error reply.
                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 订单发货
        /// </summary>
        private bool OrderShip(out string errorInfo)
        {
            // Ship records the express company and tracking number that were posted with the
            // request.
            errorInfo = String.Empty;
            string orderID = Request.Form["hfKey"];
            string expressCompanyCode = Request.Form["expressCompanyCode"];
            string expressCompanyName = String.Empty;
            string trackingNo = Request.Form["trackingNo"];
            try
            {
                // The company name is looked up from the posted code. With no code, the name stays
                // empty.
                if (!String.IsNullOrEmpty(expressCompanyCode))
                    expressCompanyName = ExpressCompanies.GetEntity(expressCompanyCode).Company_Name;

                string ret = null;
                // The base SystemConfig is passed through to the business layer together with the
                // shipping details.
                bool ok = order.Ship(Int32.Parse(orderID), OperatorType.Operator.ToString("d"), base.EmployeeID, base.EmployeeName,
                                        expressCompanyCode, expressCompanyName, trackingNo, base.SystemConfig, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 重填快递单号
        /// </summary>
        private bool FillExpressTrackingNo(out string errorInfo)
        {
            // Takes the same inputs as shipping, but calls UpdateExpressTrackingNo to change the
            // tracking details of an order.
            errorInfo = String.Empty;
            string orderID = Request.Form["hfKey"];
            string expressCompanyCode = Request.Form["expressCompanyCode"];
            string expressCompanyName = String.Empty;
            string trackingNo = Request.Form["trackingNo"];

            try
            {
                if (!String.IsNullOrEmpty(expressCompanyCode))
                    expressCompanyName = ExpressCompanies.GetEntity(expressCompanyCode).Company_Name;

                string ret = null;
                bool ok = order.UpdateExpressTrackingNo(Int32.Parse(orderID), OperatorType.Operator.ToString("d"), base.EmployeeID, base.EmployeeName,
                                        expressCompanyCode, expressCompanyName, trackingNo, base.SystemConfig, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 完成订单
        /// </summary>
        private bool OrderFinish(out string errorInfo)
        {
            // Finish needs only the order ID and the operator.
            errorInfo = String.Empty;
            string orderID = Request.Form["hfKey"];

            try
            {
                string ret = null;
                bool ok = order.Finish(Int32.Parse(orderID), OperatorType.Operator.ToString("d"), base.EmployeeID, base.EmployeeName, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 关闭订单
        /// </summary>
        private bool OrderClose(out string errorInfo)
        {
            // Closing an order also sends the posted "reason" text to the business layer as the
            // remark.
            errorInfo = String.Empty;
            string orderID = Request.Form["hfKey"];
            string remark = Request.Form["reason"];

            try
            {
                // The shop's own SystemConfig is loaded here and passed to Close together with the
                // base SystemConfig.
                PRINENOR.Modules.Shop.Core.Config.SystemConfig config = null;
                PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out config);
                string ret = null;
                bool ok = order.Close(Int32.Parse(orderID), OperatorType.Operator.ToString("d"), base.EmployeeID, base.EmployeeName, remark,
                                    base.SystemConfig, config, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

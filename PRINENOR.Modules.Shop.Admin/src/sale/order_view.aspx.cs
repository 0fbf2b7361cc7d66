/*
 * Shows one order to an administrator and also handles the order's state-changing actions. A
 * request with an act query value is an action call: Page_Load dispatches it to one handler and
 * replies with ResponseOk or ResponseError, then returns. Each handler reads the order id from the
 * posted hfKey field, calls the matching Order method with the employee as operator, and turns any
 * refusal or exception into errorInfo. A request without act loads the order by orderID, or by
 * orderNo if orderID is missing. On the first load it binds the order's items, payment log,
 * operation log, express company lists and refund flag. The hfKey value written during display is
 * what later action calls post back.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class order_view : BasePage_Edit
    {
        /// <summary>
        /// isRefund is set only when a refund row for this order has Refund_Status '100', and
        /// refundID then holds that row's RID.
        /// </summary>
        public bool isRefund = false;
        public string refundID;

        /// <summary>
        /// The loaded order with its items. An Order_ID of 0 after loading means no record was
        /// found.
        /// </summary>
        public PRINENOR.Modules.Shop.Core.Models.Sale.OrderInfo orderInfo;

        private Order order = new Order();

        /// <summary>
        /// orderID is set to -1 when the query string has no usable orderID, which switches the
        /// lookup to orderNo.
        /// </summary>
        int orderID = 0;
        string orderNo;

        protected void Page_Load(object sender, EventArgs e)
        {
            //处理请求
            string act = Request.QueryString["act"];

            // Action calls are handled first and always return, so the display code below never
            // runs for them.
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;

                switch (act)
                {
                    case "orderPrepare":
                        isOk = OrderPrepare(out errorInfo);
                        break;

                    case "orderShip":
                        isOk = OrderShip(out errorInfo);
                        break;

                    case "updateExpressTrackingNo":
                        isOk = FillExpressTrackingNo(out errorInfo);
                        break;

                    case "orderFinish":
                        isOk = OrderFinish(out errorInfo);
                        break;

                    case "orderClose":
                        isOk = OrderClose(out errorInfo);
                        break;

                    // An unrecognised act leaves isOk false, so it is reported through
                    // ResponseError along with the act value.
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (isOk)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorInfo);
                }

                return;
            }

            this.orderID = context.GetIntFromQueryString("orderID");
            // Either identifier is enough. With neither, the response ends with an error message
            // before any lookup.
            if (this.orderID == -1)
            {
                this.orderNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["orderNo"]);

                if (string.IsNullOrEmpty(this.orderNo))
                {
                    Response.Write("参数[orderID]或[orderNo]的值无效！");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                if (this.orderID != -1)
                {
                    this.orderInfo = order.GetEntity(this.orderID, true);
                }
                else
                {
                    this.orderInfo = order.GetEntity(this.orderNo, true);
                    // The numeric id is copied from the entity, so hfKey and the log and refund
                    // queries below use it even when the page was opened by order number.
                    this.orderID = this.orderInfo.Order_ID;
                }

                if (this.orderInfo.Order_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // Action requests read this hidden field back from the posted form as the order to
                // act on.
                hfKey.Value = this.orderID.ToString();

                //加载快递公司列表
                LoadExpressCompanies();

                //快递单号
                this.txtTrackingNo2.Text = this.orderInfo.Express_TrackingNo;
                //快递公司
                try
                {
                    this.ddlExpressCompany2.ClearSelection();
                    // SelectedValue throws when the code is not in the list. The empty catch
                    // leaves the list in the state ClearSelection gave it, with the blank first
                    // item showing.
                    this.ddlExpressCompany2.SelectedValue = this.orderInfo.Express_Company_Code;
                }
                catch
                {
                }

                //加载商品项列表
                this.rpMain.DataSource = this.orderInfo.Items;
                this.rpMain.DataBind();

                //支付日志记录列表
                DataTable payLogDt = order.GetOrderPayLogDataList(this.orderID, "RID ASC");
                this.rpPayLogs.DataSource = payLogDt;
                this.rpPayLogs.DataBind();

                //操作日志记录列表
                DataTable oprLogDt = order.GetOrderOprLogDataList(this.orderID, "RID ASC");
                this.rpOprLogs.DataSource = oprLogDt;
                this.rpOprLogs.DataBind();

                //在退款中的退款singal
                OrderRefund orderRefund = new OrderRefund();
                // A count of 1 with 'RID DESC' returns at most the newest matching refund row.
                DataTable refundDt = orderRefund.GetTopXDataList(1, "Order_ID=" + this.orderID.ToString() + @" AND Refund_Status='100'", "RID DESC");
                if (refundDt != null && refundDt.Rows.Count > 0)
                {
                    this.isRefund = true;
                    this.refundID = refundDt.Rows[0]["RID"].ToString();
                }
            }
        }

        /// <summary>
        /// Both dropdowns get the same blank first item, followed by the companies with Normal
        /// status in Company_Code order. Items are appended on every call, so this must run only
        /// once per first load.
        /// </summary>
        public void LoadExpressCompanies()
        {
            this.ddlExpressCompany.Items.Add(new ListItem("", ""));
            this.ddlExpressCompany2.Items.Add(new ListItem("", ""));

            DataTable dt = ExpressCompanies.GetDataList(@"Status='" + PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal.ToString("d") + "'", "Company_Code ASC");
            foreach (DataRow row in dt.Rows)
            {
                string code = row["Company_Code"].ToString();
                string name = row["Company_Name"].ToString();
                this.ddlExpressCompany.Items.Add(new ListItem(name, code));
                this.ddlExpressCompany2.Items.Add(new ListItem(name, code));
            }
        }

        /// <summary>
        /// 订单确认（待审核->待发货)
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool OrderPrepare(out string errorInfo)
        {
            errorInfo = string.Empty;
            // int.Parse throws if hfKey is missing or not numeric. The catch turns that, like any
            // other exception, into errorInfo.
            string orderID = Request.Form["hfKey"];

            try
            {
                string operFaultReason = null;
                // When Prepare returns false, its refusal text in operFaultReason becomes
                // errorInfo. The employee id and name identify who acted.
                bool isOk = order.Prepare(int.Parse(orderID), PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator.ToString("d"), this.EmployeeID, this.EmployeeName, out operFaultReason);
                if (!isOk)
                {
                    errorInfo = operFaultReason;

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// 订单发货（待发货->已发货)
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool OrderShip(out string errorInfo)
        {
            errorInfo = string.Empty;
            string orderID = Request.Form["hfKey"];
            string expressCompanyCode = Request.Form["expressCompanyCode"];
            string expressCompanyName = string.Empty;
            string expressTrackingNo = Request.Form["trackingNo"];

            try
            {
                // The company name is looked up only when a code was posted. With no code, an
                // empty name is passed along with the tracking number.
                if (!string.IsNullOrEmpty(expressCompanyCode))
                {
                    expressCompanyName = ExpressCompanies.GetEntity(expressCompanyCode).Company_Name;
                }

                string operFaultReason = null;
                // Ship receives SystemConfig in addition to the operator and express details.
                bool isOk = order.Ship(int.Parse(orderID), PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator.ToString("d"), this.EmployeeID, this.EmployeeName, expressCompanyCode, expressCompanyName, expressTrackingNo, this.SystemConfig, out operFaultReason);
                if (!isOk)
                {
                    errorInfo = operFaultReason;

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;

                return false;
            }
        }

        //更新快递单号
        private bool FillExpressTrackingNo(out string errorInfo)
        {
            errorInfo = string.Empty;
            string orderID = Request.Form["hfKey"];
            string expressCompanyCode = Request.Form["expressCompanyCode"];
            string expressCompanyName = string.Empty;
            string expressTrackingNo = Request.Form["trackingNo"];
            try
            {
                if (!string.IsNullOrEmpty(expressCompanyCode))
                {
                    expressCompanyName = ExpressCompanies.GetEntity(expressCompanyCode).Company_Name;
                }

                string operFaultReason = null;
                // Takes the same posted inputs as OrderShip but calls UpdateExpressTrackingNo
                // instead of Ship.
                bool isOk = order.UpdateExpressTrackingNo(int.Parse(orderID), PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator.ToString("d"), this.EmployeeID, this.EmployeeName, expressCompanyCode, expressCompanyName, expressTrackingNo, this.SystemConfig, out operFaultReason);
                if (!isOk)
                {
                    errorInfo = operFaultReason;

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// 订单签收（已发货->已完成)
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool OrderFinish(out string errorInfo)
        {
            errorInfo = string.Empty;
            string orderID = Request.Form["hfKey"];

            try
            {
                string operFaultReason = null;
                // Finish takes only the order id and the operator details; there are no form
                // fields beyond hfKey.
                bool isOk = order.Finish(int.Parse(orderID), PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator.ToString("d"), this.EmployeeID, this.EmployeeName, out operFaultReason);

                if (!isOk)
                {
                    errorInfo = operFaultReason;

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// 作废订单
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool OrderClose(out string errorInfo)
        {
            errorInfo = string.Empty;
            string orderID = Request.Form["hfKey"];
            // The posted reason text is passed to Close together with both SystemConfig and
            // ShopConfig.
            string reason = Request.Form["reason"];

            try
            {
                string operFaultReason = null;
                bool isOk = this.order.Close(int.Parse(orderID), PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator.ToString("d"), this.EmployeeID, this.EmployeeName, reason, this.SystemConfig, this.ShopConfig, out operFaultReason);
                if (!isOk)
                {
                    errorInfo = operFaultReason;

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;

                return false;
            }
        }
    }
}

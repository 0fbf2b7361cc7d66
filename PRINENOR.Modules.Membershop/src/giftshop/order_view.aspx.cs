/*
 * Shows one gift shop order to a shop employee and also serves the Ajax actions that confirm,
 * ship, take or cancel it. Page_Load checks the act query value first and, when it is present,
 * hands the request to one handler. Each handler reads the order id from the posted hfKey field,
 * calls the matching Order method with the current employee's id and name, and answers through
 * ResponseOk or ResponseError. Without act, the page needs a valid orderID in the query string,
 * and on first load it binds the order items, the express company list, the payment log and the
 * operation log.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.CommonEntities.Enums;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
namespace PRINENOR.Modules.Membershop.giftshop
{
    public partial class order_view : BasePage_Edit
    {
        /// <summary>
        /// One Order business object serves both the display path and every Ajax handler in the
        /// same request.
        /// </summary>
        Order order = new Order();
        /// <summary>
        /// It is public and is assigned only inside the first-load branch, so it stays null on
        /// postbacks and Ajax requests.
        /// </summary>
        public OrderInfo orderInfo;
        int orderID;//记录ID

        /// <summary>
        /// Ajax actions come first and take the order id from the posted hfKey, not from the query
        /// string.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX处理
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;//定义处理结果
                string errorInfo = null;


                switch (act)
                {
                    // Each handler sets errorInfo through its out parameter, so the message that
                    // reaches ResponseError comes from the handler that ran.
                    case "orderConfirm": result = OrderConfirm(out errorInfo); break;
                    case "orderShip": result = OrderShip(out errorInfo); break;
                    case "orderTake": result = OrderTake(out errorInfo); break;
                    case "orderCancel": result = OrderCancel(out errorInfo); break;


                    default: break;
                }

                if (result)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // act is already known non-empty here, so errorInfo keeps what the handler
                    // set, or null for an unknown act.
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                    return;
                }
            }
            #endregion

            #region 参数合法性校验
            // A value of -1 is treated as invalid, and Response.End stops the request so the
            // display block never runs with that id.
            orderID = context.GetIntFromQueryString("orderID");

            if (orderID == -1)
            {
                Response.Write("参数orderID的值无效！");
                Response.End();
            }

            #endregion

            #region 展示
            // Nothing is reloaded on a postback, so the repeaters and the dropdown are filled only
            // on the first request.
            if (!Page.IsPostBack)//首次加载页面
            {
                // RID 0 means the order is missing; Response.End stops before anything below is
                // bound.
                orderInfo = order.GetEntity(orderID, true);

                if (orderInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Keeps the order id on the page so later Ajax posts can send it back as hfKey.
                hfKey.Value = orderID.ToString();
               
                LoadExpressCompanies();

                // The repeater lists the order's own item collection, taken from the entity
                // fetched with its items.
                this.rpMain.DataSource = orderInfo.Items;
                this.rpMain.DataBind();

                //其它数据
                DataTable dtbPayLogs = order.GetOrderPayLogDataList(orderID, "RID ASC");
                // The payment log rows are sorted by RID ascending, so the lowest record id is
                // shown first.
                this.rpPayLogs.DataSource = dtbPayLogs;
                this.rpPayLogs.DataBind();

                // The operation log follows the same RID ascending order as the payment log.
                DataTable dtbOprLogs = order.GetOrderOprLogDataList(orderID, "RID ASC");
                this.rpOprLogs.DataSource = dtbOprLogs;
                this.rpOprLogs.DataBind();
            }
            #endregion
        }

        /// <summary>
        /// Items.Add appends to the list, so a second call in the same request would repeat the
        /// blank entry and every company.
        /// </summary>
        public void LoadExpressCompanies()
        {

            // An empty first entry lets shipping go out without an express company.
            ddlExpressCompany.Items.Add(new ListItem("", ""));
            
            ExpressCompanies expressCompanies = new ExpressCompanies();
            // Only companies with Available status are listed, ordered by code.
            DataTable dt = expressCompanies.GetDataList("Status='"+((int)(DictDataStatus.Enabled)).ToString("d")+"'","Company_Code ASC");
            // Each row becomes a list entry whose text is the company name and whose value is its
            // code.
            foreach (DataRow dr in dt.Rows)
            {
                string code = dr["Company_Code"].ToString();
                string companyName = dr["Company_Name"].ToString();
                ddlExpressCompany.Items.Add(new ListItem(companyName, code));
            }
        }

        /// <summary>
        /// 确认订单
        /// </summary>
        private bool OrderConfirm(out string errorInfo)
        {
            // errorInfo starts out empty, so a successful confirm returns an empty message
            // alongside true.
            errorInfo = string.Empty;
            // A missing or non-numeric hfKey makes int.Parse throw, which is reported as an
            // exception message.
            string orderID = Request.Form["hfKey"];

            try
            {
                string reason = null;
                // A business refusal comes back as false with a reason, not as an exception, and
                // that reason is what the client sees.
                bool isSuccess = order.Confirm(
                    int.Parse(orderID)
                    , base.EmployeeID
                    , base.EmployeeName
                    , out reason
                    );
                if (!isSuccess)
                {
                    errorInfo = reason;
                }
                return isSuccess;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 签收订单
        /// </summary>
        private bool OrderTake(out string errorInfo)
        {
            errorInfo = string.Empty;
            string orderID = Request.Form["hfKey"];
            
            try
            {
                string reason = null;
                // This follows the same pattern as OrderConfirm. A false return passes the reason
                // on, and any exception, including a bad hfKey, becomes an exception message.
                bool isSuccess = order.TakeByOperator(
                    int.Parse(orderID)
                    , base.EmployeeID
                    , base.EmployeeName
                    , out reason
                    );
                if (!isSuccess)
                {
                    errorInfo = reason;
                }
                return isSuccess;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 发货订单
        /// </summary>
        private bool OrderShip(out string errorInfo)
        {
            errorInfo = string.Empty;
            string orderID = Request.Form["hfKey"];
            // expressCompanyCode and trackingNo are read straight from the form, and a field that
            // was not posted is null when it is handed to Ship.
            string expressCompanyCode = Request.Form["expressCompanyCode"];
            string expressCompanyName = string.Empty;
            string trackingNo = Request.Form["trackingNo"];

            try
            {
                // The company name is looked up only when a code was posted; otherwise an empty
                // name is passed on.
                if (!string.IsNullOrEmpty(expressCompanyCode))
                {
                    // The company name comes from the express company table, looked up by the
                    // posted code, rather than from the post.
                    expressCompanyName = new ExpressCompanies().GetEntity(expressCompanyCode).Company_Name;
                }

                string reason = null;
                // Unlike confirm and take, shipping also passes the page's SystemConfig together
                // with the express details.
                bool isSuccess = order.Ship(
                    int.Parse(orderID)
                    , base.EmployeeID
                    , base.EmployeeName
                    , expressCompanyCode
                    , expressCompanyName
                    , trackingNo
                    , this.SystemConfig
                    , out reason
                    );
                if (!isSuccess)
                {
                    errorInfo = reason;
                }
                return isSuccess;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        private bool OrderCancel(out string errorInfo)
        {
            errorInfo = string.Empty;
            string orderID = Request.Form["hfKey"];
            // reason is the cancel text posted by the operator. It is separate from
            // reasonForError, which carries the business refusal back.
            string reason = Request.Form["reason"];

            try
            {
                string reasonForError = null;
                // The operator type is passed as the decimal string of the ShopOperator enum
                // value, ahead of the employee's id and name.
                bool isSuccess = order.Cancel(
                    int.Parse(orderID)
                    , base.SystemConfig
                    , ((int)OperatorType.ShopOperator).ToString("d")
                    , base.EmployeeID
                    , base.EmployeeName
                    , reason
                    , out reasonForError
                    );
                if (!isSuccess)
                {
                    errorInfo = reasonForError;
                }
                return isSuccess;
            }
            catch (Exception ex)
            {
                // Any exception from parsing hfKey or from Cancel is caught here, and the request
                // still ends with an error message instead of an unhandled failure.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

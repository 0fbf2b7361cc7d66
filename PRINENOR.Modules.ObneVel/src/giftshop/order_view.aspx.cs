/*
 * Serves an admin page that shows one order and runs its status actions. A request with an "act"
 * query value is an asynchronous action call: Page_Load sends it to the matching action method and
 * answers with ResponseOk or ResponseError without rendering. Without "act", the page reads RID
 * from the query string and, on first load, binds the order items, payment logs, operation logs
 * and express company list. The RID is stored in the hidden field hfKey, and each action reads it
 * back from the posted form. Each action turns a false business result or an exception into an
 * error message.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;

using FX = PRINENOR.FX;

using Ext = PRINENOR.Modules.ObneVel.Core.Business;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;

using GIF_SHOP = PRINENOR.Modules.ObneVel.Core.Enums.GiftShop;
using MModel = PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using System.Linq;

namespace PRINENOR.Modules.ObneVel.giftshop
{
    /// <summary>
    /// 订单详情界面。
    /// 由于该界面有操作，需要对【编辑】页面处理工作进行方法的重写，
    /// 因此，为从基础编辑页面继承
    /// </summary>
    public partial class order_view : BasePage_Edit
    {        
        /// <summary>
        /// Shared business object used both to load the page data and by every action method.
        /// </summary>
        Ext.GiftShop.Order order = new Ext.GiftShop.Order();
        
        /// <summary>
        /// Assigned only on a first, non-postback load, so it stays null on postbacks and on action
        /// requests.
        /// </summary>
        public MModel.OrderInfo orderInfo;
        int RID;
        
        /// <summary>
        /// 默认加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                // An act value not listed here leaves result false and errorInfo null, which
                // produces the unknown-parameter message below.
                switch (act)
                {
                    case "orderConfirm":
                        result = OrderConfirm(out errorInfo);
                        break;
                    case "orderShip":
                        result = OrderShip(out errorInfo);
                        break;
                    case "orderTake":
                        result = OrderTake(out errorInfo);
                        break;
                    case "orderCancel":
                        result = OrderCancel(out errorInfo);
                        break;
                }
                if (result)
                {
                    this.ResponseOk();
                }
                else 
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                // Returning here keeps action requests from running the RID check and data binding
                // below.
                return ;
            }

            RID = context.GetIntFromQueryString("RID");//获取选择订单的RID
            // A value of -1 is treated as invalid, and the response ends before any data is
            // loaded.
            if (RID == -1)
            {
                Response.Write("参数RID的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                orderInfo = order.GetEntity(RID,true);
                // An entity with RID 0 is treated as a missing or deleted record.
                if (orderInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // The hidden field carries the RID back to the action methods, which read the key
                // from the posted form rather than from the query string.
                this.hfKey.Value = RID.ToString();
                LoadExpressCompanies();

                myRepeater.DataSource = orderInfo.Items;
                myRepeater.DataBind();

                // 绑定支付记录
                DataTable dtbPayLogs = order.GetOrderPayLogDataList(RID, "RID ASC");
                // Payment logs and operation logs are both sorted by RID ascending, so they appear
                // in insertion order if RIDs increase.
                rpPayLogs.DataSource = dtbPayLogs;
                rpPayLogs.DataBind();

                // 绑定客户端操作记录
                DataTable dtbOprLogs = order.GetOrderOprLogDataList(RID, "RID ASC");
                rpOprLogs.DataSource = dtbOprLogs;
                rpOprLogs.DataBind();
            }
        }


        /// <summary>
        /// 加载快递公司信息。
        /// </summary>
        public void LoadExpressCompanies()
        {
            // The empty first item lets shipping be posted with no company; OrderShip then leaves
            // the company name empty.
            ddlExpressCompany.Items.Add(new ListItem("", ""));
            // Only companies with the enabled status are listed, sorted by code; the enum is
            // formatted as its number inside the SQL condition.
            DataTable dtb = new PRINENOR.Modules.ObneVel.Core.Business.Basic.ExpressCompanyDict().GetDataList("Status='"+((int)Enums.DictDataStatus.Enabled).ToString("d")+"'", "Company_Code ASC");
            foreach (DataRow dr in dtb.Rows)
            {
                string key = dr["Company_Code"].ToString();
                string txt = dr["Company_Name"].ToString();
                // Each item shows the company name and posts the company code as its value.
                ddlExpressCompany.Items.Add(new ListItem(txt,key));
            }
        }

        #region --------------------操作处理--------------------

        /// <summary>
        /// 订单确认操作。
        /// </summary>
        private bool OrderConfirm(out string errorInfo)
        {
            errorInfo = string.Empty;
            // If hfKey is missing or not numeric, int.Parse throws, and the catch below turns that
            // into an exception message.
            string key = Request.Form["hfKey"];
            try
            {
                string info = null;
                // The current employee's ID and name are passed with the order key, and info holds
                // the failure reason when the call returns false.
                bool result = order.Confirm(int.Parse(key), EmployeeID, EmployeeName, out info);
                if (result)
                {
                    return true;
                }
                else 
                {
                    errorInfo = info;
                    return false;
                }                
            }
            catch (Exception ex) 
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }           
        }

        /// <summary>
        /// 订单领取操作。
        /// </summary>
        private bool OrderTake(out string errorInfo)
        {
            errorInfo = string.Empty;
            string key = Request.Form["hfKey"];
            try
            {
                string info = null;
                // Take follows the same pattern as confirm, using the operator variant of the
                // business call.
                bool result = order.TakeByOperator(int.Parse(key), EmployeeID, EmployeeName, out info);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = info;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 订单发货操作。
        /// </summary>
        private bool OrderShip(out string errorInfo)
        {
            errorInfo = string.Empty;
            string key = Request.Form["hfKey"];
            string expressCompanyCode = Request.Form["expressCompanyCode"];
            string expressCompanyName = string.Empty;
            string trackingNo = Request.Form["trackingNo"];
            try
            {
                // The company name is looked up only when a code was posted, for example from a
                // non-empty dropdown choice.
                if (!string.IsNullOrEmpty(expressCompanyCode))
                {
                    expressCompanyName = new PRINENOR.Modules.ObneVel.Core.Business.Basic.ExpressCompanyDict().GetEntity(expressCompanyCode).Company_Name;
                }

                string info = null;
                // The tracking number is passed as posted, and it may be null if the field was not
                // sent.
                bool result = order.Ship(int.Parse(key), EmployeeID, EmployeeName, 
                    expressCompanyCode, expressCompanyName, trackingNo, SystemConfig, out info);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = info;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 订单取消操作。
        /// </summary>
        private bool OrderCancel(out string errorInfo)
        {
            errorInfo = string.Empty;
            string key = Request.Form["hfKey"];
            string reason = Request.Form["reason"];
            try
            {
                string info = null;
                // The cancellation is tagged with the shop-operator type as a numeric string, and
                // the posted reason is passed unchanged.
                bool result = order.Cancel(int.Parse(key), SystemConfig,
                    ((int)GIF_SHOP.OperatorType.ShopOperator).ToString("d"), this.EmployeeID, this.EmployeeName, reason, out info);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = info;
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
    }
}

/*
 * Renders a form for cancelling a finished consumption bill and answers the form's in-page
 * requests. When the query string carries act, Page_Load dispatches on it and ends the response.
 * getInfo returns one normal bill as JSON built by ConvertToJson. verifyOperatorPassword checks
 * another operator's login and stores that user id in session, verifyPassword checks a member's
 * password, and transCX runs TransCX. TransCX needs that session value whenever the cancelling
 * operator is not the signed-in employee, so the operator check must succeed first in the same
 * session. Without act, the first load fills checkboxes, hidden fields and the operator list.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.FX.Core.DataAccess;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// 撤销消费交易
    /// </summary>
    public partial class charge_cx: BasePage_Edit
    {
        /// <summary>
        /// One business object serves the whole request, and getInfo uses it for both the filtered
        /// list query and the single bill load.
        /// </summary>
        Core.Business.Consume.ChargeMaster charge = new Core.Business.Consume.ChargeMaster();
        /// <summary>
        /// Only the getInfo branch sets this; other requests leave it null.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeMasterInfo chargeInfo;
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act turns the request into an in-page call. Each branch writes a short
            // text or JSON reply, and the request ends before the form-building code below.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // The verifyPassword and transCX branches share booResult and result: success
                // comes back as the return value and the message through an out parameter.
                bool booResult = false;

                string result = null;
                switch (act)
                {
                    case "getInfo":
                        // Only the typed fragment goes through the filter. The search below
                        // matches it anywhere inside BizNo, so any part of the number can be
                        // entered.
                        string bizNo = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);

                        //用消费单的ID来检索撤销记录
                        DataTable dtCharges = charge.GetDataList("Shop_Code='" + this.ShopCode + "' AND Bill_Status='" + Convert.ToInt32(PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Normal).ToString("d") + "'" + " AND Bill_Type='" + Convert.ToInt32(PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.NormalBill).ToString("d") + "'" + " AND BizNo LIKE '%" + bizNo + "%'", "Charge_ID DESC");

                        // The match count decides the reply: none, exactly one, or several. For
                        // example, a fragment such as 0012 that appears in two of this shop's
                        // bills yields the ask-for-more-digits message, while the full number
                        // yields the single bill.
                        int recCnt = dtCharges.Rows.Count;
                        if (recCnt == 0)
                        {
                            Response.Write("error|交易号无效或交易已被撤销！");
                        }
                        else if (recCnt == 1)
                        {
                            // The bill is loaded by the full BizNo from the matched row, not by
                            // the typed fragment.
                            string tmpBizNo = dtCharges.Rows[0]["BizNo"].ToString();
                            chargeInfo = this.charge.GetEntity(tmpBizNo, true, true);
                            // A null result and an entity with Charge_ID 0 are both treated as a
                            // missing bill.
                            if (chargeInfo == null || chargeInfo.Charge_ID == 0)
                            {
                                Response.Write("error|交易不存在！");
                            }
                            else
                            {
                                // Success replies carry no prefix and failures start with error|,
                                // so the client tells them apart by that prefix. If the bill's
                                // BizNo is empty, ConvertToJson returns an empty string and the
                                // reply body is empty.
                                string json = ConvertToJson(chargeInfo);
                                Response.Write(json);
                            }
                        }
                        else
                        {
                            //查到的记录数不只 1 条
                            Response.Write("error|请输入更多的位数以便精确查找交易记录！");
                        }
                        // Response.End ends the request here, so nothing after the switch runs for
                        // getInfo.
                        Response.End();
                        break;
                     
                    // Checks the login of an operator other than the signed-in one, using the UPMS
                    // user API with the posted user id and password.
                    case "verifyOperatorPassword":
                        string userID = Request.Form["userID"];
                        string password = Request.Form["password"];
                        if (!Dalrora.UPMS.API.User.CheckUserIDAndPassword(userID, password))
                        {
                            Response.Write("密码错误！");
                            Response.End();
                            return;
                        }
                        // The verified user id is kept in session, and TransCX later compares it
                        // with the UserID of the operator code posted with the cancellation. The
                        // Response.End after the switch ends this success reply.
                        Session["CXVerifiedOperator"] = userID;
                        Response.Write("ok");
                        break;
                    case "verifyPassword":

                        // VerifyPassword fills result only on failure, so the reply is either ok
                        // or the failure text.
                        booResult = VerifyPassword(out result);
                        if (booResult)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(result);
                        }
                        Response.End();
                        break;
                    case "transCX":
                        string cxBizNo = null;

                        // On success the reply is ok followed by a bar and the number CXBill hands
                        // back through cxBizNo, e.g. ok|X123. Failures go to ResponseError with
                        // the 01| validation text, CXBill's own message, or the exception text
                        // from TransCX.
                        booResult = TransCX(out cxBizNo, out result);
                        if (booResult)
                        {
                            Response.Write("ok" + "|" + cxBizNo);
                        }
                        else
                        {
                            ResponseError(result);
                        }
                        Response.End();
                        break;
                }
                // Ends every act request. This covers an unknown act value, which gets an empty
                // reply, and the verifyOperatorPassword success path, which has no Response.End of
                // its own.
                Response.End();
            }

            // Form set-up runs only on the first request; on postbacks the controls keep their
            // state.
            if (!Page.IsPostBack)
            {
                //是否打印交易凭证
                if (SystemConfig.BizConfigInfo.PrintConsumeChargeBill)
                {
                    ckbPrintBill.Checked = true;
                }

                //是否发送交易通知
                if (SystemConfig.BizConfigInfo.NotifyMemberWhenConsumed)
                {
                    ckbNotify.Checked = true;
                }

                //是否需要会员进行密码验证
                try
                {
                    // The flag reaches client script as 1 or 0. If reading the config throws, the
                    // exception message is written into the response and the page keeps rendering
                    // with the hidden field unset.
                    this.hfVerifyPassword.Value = SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                }

                //检索从其它页面打开此页面时传递的参数
                string bizNo = Request.QueryString["bizNo"];
                // A bizNo in the query string, e.g. from a link on another page, is copied into
                // the search box, and the lookup starts as soon as the page loads.
                if (!string.IsNullOrEmpty(bizNo))
                {
                    // The value is JavaScript-string-encoded because it is placed inside a
                    // double-quoted string literal in the emitted script.
                    string script = "$(\"#txtBizNo\").val(\"" + System.Web.HttpUtility.JavaScriptStringEncode(bizNo) + "\");" + "loadBizTransactionInfo();";
                    // A new GUID as the key keeps this registration from clashing with any other
                    // startup script key.
                    Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), script, true);
                }

                // The signed-in employee is stored as the default cancelling operator; TransCX
                // lets that employee through without the session check.
                this.hfOperatorCode.Value = this.EmployeeID;
                this.hfOperatorName.Value = this.EmployeeName;

                LoadOperators();
            }
        }

        /// <summary>
        /// 将已结账交易转换成Json格式的字符串
        /// </summary>
        /// <param name="chargeInfo"></param>
        /// <returns></returns>
        private string ConvertToJson(PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeMasterInfo chargeInfo)
        {
            // A bill without a BizNo produces an empty string rather than JSON.
            if (string.IsNullOrEmpty(chargeInfo.BizNo)) { return ""; }
            // Each main value is stored as a string, with numbers pre-formatted. Money uses F2, so
            // 12.5 becomes 12.50, and Operate_Date is cut to the minute.
            Dictionary<string, string> dictMain = new Dictionary<string, string>();
            dictMain.Add("Charge_ID", chargeInfo.Charge_ID.ToString());
            dictMain.Add("Merchant_Code", chargeInfo.Merchant_Code);
            dictMain.Add("Merchant_Name", chargeInfo.Merchant_Name);
            dictMain.Add("BizNo", chargeInfo.BizNo);
            dictMain.Add("Charge_Biz_Type", chargeInfo.Charge_Biz_Type);
            dictMain.Add("CardNo", chargeInfo.CardNo);
            dictMain.Add("Name", chargeInfo.Name);
            dictMain.Add("MobileNo", chargeInfo.MobileNo);
            dictMain.Add("MemberID", chargeInfo.MemberID);
            dictMain.Add("Costs", chargeInfo.Costs.ToString("F2"));
            dictMain.Add("Charges", chargeInfo.Charges.ToString("F2"));
            dictMain.Add("Discounts", chargeInfo.Discounts.ToString("F2"));
            dictMain.Add("Cost_Points", chargeInfo.Cost_Points.ToString());
            dictMain.Add("Donate_Points", chargeInfo.Donate_Points.ToString());
            dictMain.Add("Operator_Name", chargeInfo.Operator_Name);
            dictMain.Add("Operator_Code", chargeInfo.Operator_Code);
            dictMain.Add("Operate_Date", chargeInfo.Operate_Date.ToString("yyyy-MM-dd HH:mm"));
            dictMain.Add("PayType_Desc", chargeInfo.PayType_Desc);
            dictMain.Add("Customer_Type", chargeInfo.Customer_Type);
            dictMain.Add("PointCard_ID", chargeInfo.PointCard_ID);
            dictMain.Add("PointCard_Name", chargeInfo.PointCard_Name);
            dictMain.Add("PointCard_ConsumeQuantity", chargeInfo.PointCard_ConsumeQuantity.ToString());
            dictMain.Add("Remark", chargeInfo.Remark);
            dictMain.Add("Payonline_OrderNo", chargeInfo.Payonline_OrderNo);
            // what the payment plugins' refund pages read besides chargeID and biztype (030's order_refund): the bill's online payment, as 043's sale/refund_money builds it
            PRINENOR.Modules.Payonline.Core.Models.PayonlineSucOrderInfo payonline = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(chargeInfo.Payonline_OrderNo);
            // Refund_Query is a ready-made query string. It holds the payment's order number, a
            // batch number built from the current time down to milliseconds, a batch count of 1,
            // and detail data made of the platform trade number, the paid amount and a trailing
            // caret. For trade T1 paid 25.5, the detail part reads T1^25.50^, and the batch number
            // differs on each call.
            dictMain.Add("Refund_Query", "unified_order_no=" + payonline.Order_No + "&batch_no=" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "&batch_num=1&detail_data=" + payonline.PaymentPlat_Trade_No + "^" + payonline.Payed_Amount.ToString("F2") + "^");

            List<string> listMain = new List<string>();
            // Every main value is JavaScript-string-encoded and quoted, so the main part is a flat
            // list of "key":"value" pairs.
            foreach (string key in dictMain.Keys)
            {
                string tmpValue = "";
                if (!dictMain.TryGetValue(key, out tmpValue))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }

                string jsonKey = "\"" + key + "\"";
                string jsonValue = "\"" + System.Web.HttpUtility.JavaScriptStringEncode(tmpValue) + "\"";

                listMain.Add(jsonKey + ":" + jsonValue);
            }

            string[] arrayMain = listMain.ToArray();
            string str_MainData = string.Join(",", arrayMain);

            //处理交款信息
            List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo> payments = chargeInfo.Payments;
            // Each payment becomes an object in which PayType_Code is written unquoted, as a
            // number, and PayAmount is written as an F2 string.
            List<string> listPayments = new List<string>();
            foreach (PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo info in payments)
            {
                listPayments.Add("{" + "\"PayType_Code\":" + info.PayType_Code + ",\"PayType_Name\":\"" + info.PayType_Name + "\", \"PayAmount\":\"" + info.PayAmount.ToString("F2") + "\"}");
            }
            string[] arrayPayments = listPayments.ToArray();
            string str_PaymentData = "\"Payments\" : [" + string.Join(",", arrayPayments) + "]";

            //处理明细信息
            List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo> items = chargeInfo.ChargeItems;
            // Each item becomes one object, and its device IDs are flattened into a single
            // comma-separated string plus a count.
            List<string> listItems = new List<string>();
            foreach (PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo info in items)
            {
                //检索条码号
                List<string> listDeviceID= new List<string>();
                foreach (PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemDeviceIDInfo deviceIDInfo in info.DeviceIDs)
                {
                    listDeviceID.Add(deviceIDInfo.DeviceID);
                }

                int deviceIDCount = 0;//设备ID数量
                string deviceIDJoinStr = "";
                // With no device IDs, the count stays 0 and the string stays empty. With IDs A1
                // and B2, the item gets DeviceIDs "A1,B2" and DeviceIDCount "2".
                if (listDeviceID.Count > 0)
                {
                    deviceIDJoinStr = string.Join(",", listDeviceID.ToArray());
                    deviceIDCount = listDeviceID.Count;
                }

                // Item_Type is written unquoted, and the code, name, unit, spec and salesperson
                // texts are encoded. Waiter_Code and Waiter_Name are sent under the Salesman_
                // keys.
                listItems.Add(
                    "{\"ItemID\":\"" + info.RID.ToString() + 
                    "\",\"Item_Type\":" + info.Item_Type + 
                    ",\"Item_Code\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(info.Item_Code) + 
                    "\",\"Item_Name\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(info.Item_Name) + 
                    "\",\"Unit\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(info.Unit) +
                    "\",\"Item_SpecCode\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(info.Item_SpecCode) +
                    "\",\"Item_Spec\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(info.Item_Spec) + 
                    "\",\"Price\":\"" + info.Price.ToString("F2") + 
                    "\", \"Quantity\":\"" + info.Quantity.ToString("F2") + 
                    "\",\"Costs\":\"" + info.Costs.ToString("F2") + 
                    "\",\"Charges\":\"" + info.Charges.ToString() + 
                    "\",\"Discounts\":\"" + info.Discounts.ToString("F2") + 
                    "\", \"Salesman_Code\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(info.Waiter_Code) + 
                    "\",\"Salesman_Name\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(info.Waiter_Name) + 
                    "\", \"DeviceIDCount\":\"" + deviceIDCount.ToString() + 
                    "\", \"DeviceIDs\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(deviceIDJoinStr) + "\"}");
            }
            string[] arrayItems = listItems.ToArray();
            string str_ItemsData = "\"Items\" : [" + string.Join(",", arrayItems) + "]";

            // The final shape is one object holding the main pairs, then a Payments array, then an
            // Items array.
            return "{" + str_MainData + "," + str_PaymentData + ", " + str_ItemsData + "}";
        }

        /// <summary>
        /// 加载操作员列表
        /// </summary>
        private void LoadOperators()
        {
            // Lists the shop's operators, minus the signed-in user and ordered by employee code,
            // as choices for another cancelling operator.
            DataTable dtOperators = (new Operator()).GetOperators("Shop_Code='" + this.ShopCode + "' AND UserID<>'"+this.UserID+"'", "Employee_Code ASC");
            this.ddlOperators.Items.Clear();
            foreach (DataRow drOperator in dtOperators.Rows)
            {
                string employeeName = drOperator["Employee_Name"].ToString();
                string employeeCode = drOperator["Employee_Code"].ToString();
                string userID = drOperator["UserID"].ToString();

                // Each option's value joins the employee code and the login user id with a bar,
                // e.g. E01|u7. The operator code is what TransCX compares, and the user id is what
                // verifyOperatorPassword takes.
                string dataValue = employeeCode + "|" + userID;
                this.ddlOperators.Items.Add(new ListItem(employeeName, dataValue));
            }
        }

        /// <summary>
        /// 处理撤单
        /// </summary>
        /// <param name="cxBizNo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            #region 检索输入的值并验证

            // Both out values start empty, so every early return leaves them set.
            cxBizNo = string.Empty;
            errorInfo=string.Empty;

            //交易ID
            int transID = int.Parse(Request.Form["transID"]);

            string cxReason = Request.Form["cxReason"];
            if (string.IsNullOrEmpty(cxReason))
            {
                // Each validation failure is returned as 01| in front of the message.
                errorInfo = "01|未说明撤销原因！";
                return false;
            }

            string operatorCode = Request.Form["operatorCode"];
            if (string.IsNullOrEmpty(operatorCode))
            {
                errorInfo = "01|操作员编码为空！";
                return false;
            }
            string operatorName = Request.Form["operatorName"];
            
            // actType must be exactly 1 or 2, and it is passed unchanged to CXBill.
            string actType = Request.Form["actType"];
            if (actType != "1" && actType != "2")
            {
                errorInfo = "01|未知的actType值："+actType;
                return false;
            }
            // Another operator may only be named after verifyOperatorPassword has succeeded. The
            // session user id must exist and equal the UserID of this shop's operator with the
            // posted code. The name then comes from that row, so the posted operatorName is
            // replaced in both branches.
            if (operatorCode != this.EmployeeID)
            {
                string verifiedUserID = Session["CXVerifiedOperator"] as string;
                DataTable dtOptr = new Operator().GetOperators("Shop_Code='" + this.ShopCode + "' AND Employee_Code='" + Utils.SecurityHelper.FiltrateSqlInjectionCharacters(operatorCode) + "'", "Employee_Code ASC");
                if (string.IsNullOrEmpty(verifiedUserID) || dtOptr.Rows.Count == 0 || dtOptr.Rows[0]["UserID"].ToString() != verifiedUserID)
                {
                    errorInfo = "01|操作员密码未验证！";
                    return false;
                }
                operatorName = dtOptr.Rows[0]["Employee_Name"].ToString();
            }
            else
            {
                operatorName = this.EmployeeName;
            }

            // Whoever is named as operator, the signed-in employee is recorded as the authoriser.
            string authID = this.EmployeeID;
            string authName = this.EmployeeName;
            #endregion

            // CXBill sets cxBizNo and errorInfo itself, and its true or false is returned as is.
            try
            {
                //执行处理并返回结果
                if (new Core.Business.Consume.ConsumeCharge().CXBill(transID, operatorCode, operatorName, authID, authName, this.ShopCode, cxReason, actType, SystemConfig, out cxBizNo, out errorInfo))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception during the cancellation becomes a message without the 01| prefix.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证密码
        /// </summary>
        private bool VerifyPassword(out string errorInfo)
        {
            errorInfo = string.Empty;
            string memberID = string.Empty;
            string password = string.Empty;
            try
            {
                // Request's indexer searches the query string, form, cookies and server variables,
                // so these values can arrive by either GET or POST.
                memberID = Request["memberID"];
                password = Request["password"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // A false result gives a fixed wrong-password message, and an exception from the
                // member API gives its own message instead.
                bool ok = PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password);
                if (ok)
                {
                    return true;
                }
                else
                {
                    errorInfo = "密码错误！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "验证密码时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

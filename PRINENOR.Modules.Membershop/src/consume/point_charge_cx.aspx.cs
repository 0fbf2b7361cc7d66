/*
 * Serves a page for reversing an existing charge bill, acting either as an AJAX endpoint or as a
 * normal page depending on the act query value. A client calls getInfo with part of a business
 * number to get one transaction back as JSON, optionally calls verifyOperatorPassword when another
 * operator is to be recorded, then calls transCX to have the consume-charge business layer reverse
 * the bill. The password step and the reversal share state only through the cxVerifiedUserID
 * session entry, which the reversal removes, so a verification must come before each reversal by
 * another operator. Without an act value the page fills its operator list and can prefill and
 * auto-load a business number from the query string.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Customer;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using Dalrora.UPMS.API;
using System.Data;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class point_charge_cx : BasePage_Edit
    {
        /// <summary>
        /// Business object used for the transaction lookups in getInfo; chargeInfo holds the
        /// transaction loaded there and is set only during that request.
        /// </summary>
        ChargeMaster charge = new ChargeMaster();
        ChargeMasterInfo chargeInfo = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act turns the request into an AJAX call whose body is plain text or
            // JSON; each handled branch ends the response so no page markup follows.
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool ifSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "getInfo":
                        #region 获取交易记录
                        {
                            string bizNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);
                            // Doubling single quotes keeps the entered text inside the quoted LIKE
                            // pattern, e.g. a'b becomes a''b.
                            string bizNoLiteral = (bizNo ?? string.Empty).Replace("'", "''");
                            // Matches only normal-status, normal-type bills of the current shop
                            // whose BizNo contains the entered text anywhere, newest first.
                            DataTable dt = charge.GetDataList("Shop_Code='" + ShopCode + "' AND Bill_Status='" + BillStatus.Normal.ToString("d") + "' AND Bill_Type='" + BillType.NormalBill.ToString("d") + "' AND BizNo LIKE '%" + bizNoLiteral + "%'", "Charge_ID DESC");
                            int rtnCnt = dt.Rows.Count;
                            // The match count decides the reply: e.g. entering 1234 when two such
                            // bills contain 1234 yields the ask-for-more-digits message rather
                            // than picking one.
                            if (rtnCnt == 0)//消费单无效
                            {
                                Response.Write("error|交易号无效！");
                                Response.End();
                                return;
                            }
                            else if (rtnCnt == 1)//可定位单张交易单
                            {
                                string normal_BizNo = dt.Rows[0]["BizNo"].ToString();
                                // Reloads the single match by its full BizNo; a null result and a
                                // zero Charge_ID both count as missing.
                                chargeInfo = charge.GetEntity(normal_BizNo, true, false);
                                if (chargeInfo == null || chargeInfo.Charge_ID == 0)
                                {
                                    Response.Write("error|交易不存在！");
                                }
                                else
                                {
                                    string json = ConvertToJson(chargeInfo);
                                    Response.Write(json);
                                }
                                Response.End();
                                return;
                            }
                            else
                            {
                                Response.Write("error|请输入更多的位数以便精确查找交易记录！");
                                Response.End();
                                return;
                            }
                        }
                        #endregion
                    case "verifyOperatorPassword":
                        #region 验证操作员密码
                        {
                            string userID = Request.Form["userID"];
                            string password = Request.Form["password"];
                            bool ifPass = Dalrora.UPMS.API.User.CheckUserIDAndPassword(userID, password);
                            if (ifPass)
                            {
                                // Only the user ID is remembered; IsOperatorVerified later
                                // compares it with the chosen operator code and removes it, so one
                                // successful check covers one reversal attempt.
                                Session["cxVerifiedUserID"] = userID;
                                Response.Write("ok");
                            }
                            else
                            {
                                Response.Write("密码错误！");
                            }
                            Response.End();
                            return;
                        }
                        #endregion
                    case "transCX":
                        #region 执行撤销的逻辑
                        {
                            string cxBizNo = null;
                            // On success the reply is ok| followed by the new reversal bill
                            // number; validation errors from TransCX carry a code prefix such as
                            // 01|.
                            ifSuccess = TransCX(out cxBizNo, out errorInfo);
                            if (ifSuccess)
                            {
                                Response.Write("ok|" + cxBizNo);
                            }
                            else
                            {
                                ResponseError(errorInfo);//执行撤销逻辑失败
                            }
                            Response.End();
                            return;
                        }
                        #endregion
                    default:
                        break;
                }
                // Unrecognised act values fall through here and end with an empty response instead
                // of rendering the page.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                string qs_bizNo = Request.QueryString["bizNo"];
                if (!string.IsNullOrEmpty(qs_bizNo))
                {
                    // JavaScriptStringEncode keeps the query value inside the script's string
                    // literal; the script fills the box and starts the same lookup as a manual
                    // search.
                    string registerScript = "$(\"#txtBizNo\").val(\"" + HttpUtility.JavaScriptStringEncode(qs_bizNo) + "\");loadBizTransactionInfo();";
                    // A fresh GUID key makes each registration distinct, so it is never dropped as
                    // a duplicate key.
                    Page.ClientScript.RegisterStartupScript(GetType(), System.Guid.NewGuid().ToString(), registerScript, true);
                }

                // The logged-in employee is the default operator, which TransCX accepts without a
                // password check.
                hfOperatorCode.Value = this.EmployeeID;
                hfOperatorName.Value = this.EmployeeName;
                LoadOperators();
            }
        }

        //将消费信息转换为json格式
        private string ConvertToJson(ChargeMasterInfo chargeInfo)
        {
            // A transaction without BizNo yields an empty body, which the client receives in place
            // of JSON.
            if (string.IsNullOrEmpty(chargeInfo.BizNo))
            {
                return "";
            }
            Dictionary<string, string> valueContainer = new Dictionary<string, string>();
            valueContainer.Add("Charge_ID", chargeInfo.Charge_ID.ToString());
            valueContainer.Add("BizNo", chargeInfo.BizNo);
            valueContainer.Add("Charge_Biz_Type", chargeInfo.Charge_Biz_Type);
            valueContainer.Add("CardNo", chargeInfo.CardNo);
            valueContainer.Add("Name", chargeInfo.Name);
            valueContainer.Add("MobileNo", chargeInfo.MobileNo);
            valueContainer.Add("MemberID", chargeInfo.MemberID);
            valueContainer.Add("Costs", chargeInfo.Costs.ToString("F2"));
            valueContainer.Add("Charges", chargeInfo.Charges.ToString("F2"));
            valueContainer.Add("Discounts", chargeInfo.Discounts.ToString("F2"));
            valueContainer.Add("Cost_Points", chargeInfo.Cost_Points.ToString());
            valueContainer.Add("Donate_Points", chargeInfo.Donate_Points.ToString());
            valueContainer.Add("Operator_Name", chargeInfo.Operator_Name);
            valueContainer.Add("Operator_Code", chargeInfo.Operator_Code);
            valueContainer.Add("Operate_Date", chargeInfo.Operate_Date.ToString("yyyy-MM-dd HH:mm"));
            valueContainer.Add("PayType_Desc", chargeInfo.PayType_Desc);
            valueContainer.Add("Customer_Type", chargeInfo.Customer_Type);
            valueContainer.Add("PointCard_ID", chargeInfo.PointCard_ID);
            valueContainer.Add("PointCard_Name", chargeInfo.PointCard_Name);
            valueContainer.Add("PointCard_ConsumeQuantity", chargeInfo.PointCard_ConsumeQuantity.ToString());
            valueContainer.Add("Remark", chargeInfo.Remark);
            valueContainer.Add("Payonline_OrderNo", chargeInfo.Payonline_OrderNo);

            // Each value is escaped and quoted, so numbers reach the client as strings, e.g. Costs
            // 12.5 becomes "12.50".
            List<String> pairs = new List<string>();
            foreach (string key in valueContainer.Keys)
            {
                string value = "";
                if (!valueContainer.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string pairKey = "\"" + key + "\"";
                string pairValue = "\"" + HttpUtility.JavaScriptStringEncode(value) + "\"";
                pairs.Add(pairKey + ":" + pairValue);
            }
            string fieldsJson = string.Join(",", pairs.ToArray());

            //获取主单下所有子单
            List<ChargeItemInfo> chargeItems = chargeInfo.ChargeItems;
            List<string> itemPairs = new List<string>();
            foreach (ChargeItemInfo item in chargeItems)
            {
                // Item_Type is written bare while the other item fields are quoted strings; money
                // and quantity fields use two decimals except Charges, which uses default
                // formatting.
                itemPairs.Add("{\"Item_Type\":" + item.Item_Type + ",\"Item_Code\":\"" + HttpUtility.JavaScriptStringEncode(item.Item_Code) + "\",\"Item_Name\":\"" + HttpUtility.JavaScriptStringEncode(item.Item_Name) + "\",\"Unit\":\"" + HttpUtility.JavaScriptStringEncode(item.Unit) + "\",\"Item_SpecCode\":\"" + HttpUtility.JavaScriptStringEncode(item.Item_SpecCode) + "\",\"Item_Spec\":\"" + HttpUtility.JavaScriptStringEncode(item.Item_Spec) + "\",\"Price\":\"" + item.Price.ToString("F2") + "\", \"Quantity\":\"" + item.Quantity.ToString("F2") + "\",\"Costs\":\"" + item.Costs.ToString("F2") + "\",\"Charges\":\"" + item.Charges.ToString() + "\",\"Discounts\":\"" + item.Discounts.ToString("F2") + "\", \"Salesman_Code\":\"" + HttpUtility.JavaScriptStringEncode(item.Waiter_Code) + "\",\"Salesman_Name\":\"" + HttpUtility.JavaScriptStringEncode(item.Waiter_Name) + "\"}");
            }
            string itemsJson = "\"Items\" : [" + string.Join(",", itemPairs.ToArray()) + "]";
            // Result shape: one object holding the header fields plus an Items array of the bill's
            // items.
            return "{" + fieldsJson + "," + itemsJson + "}";
        }
        //加载操作员
        private void LoadOperators()
        {
            Operator bll_operator = new Operator();
            // The current user is excluded from the list; each item's value packs employee code
            // and user ID as code|userID, the same pair IsOperatorVerified matches on.
            DataTable dt = bll_operator.GetOperators("Shop_Code='" + ShopCode + "' AND UserID<>'" + this.UserID + "'", "Employee_Code ASC");
            ddlOperators.Items.Clear();

            foreach (DataRow dr in dt.Rows)
            {
                string employeeName = dr["Employee_Name"].ToString();
                string employeeCode = dr["Employee_Code"].ToString();
                string userID = dr["UserID"].ToString();
                string value = employeeCode + "|" + userID;
                ddlOperators.Items.Add(new ListItem(employeeName, value));
            }
        }

        //校验操作员是否已通过密码验证，并得到其姓名
        private bool IsOperatorVerified(string operatorCode, out string operatorName)
        {
            operatorName = null;
            string verifiedUserID = Session["cxVerifiedUserID"] as string;
            // The entry is removed before any check, so a verification is used up even when the
            // check fails or the operator code does not match.
            Session.Remove("cxVerifiedUserID");
            if (string.IsNullOrEmpty(verifiedUserID))
            {
                return false;
            }
            // Accepts only a shop operator row whose code and user ID both match, so a password
            // verified for one user does not authorize a different operator code.
            DataTable dt = new Operator().GetOperators("Shop_Code='" + ShopCode + "'", "Employee_Code ASC");
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["Employee_Code"].ToString() == operatorCode && dr["UserID"].ToString() == verifiedUserID)
                {
                    operatorName = dr["Employee_Name"].ToString();
                    return true;
                }
            }
            return false;
        }

        //执行撤销的逻辑
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            cxBizNo = string.Empty;
            errorInfo = string.Empty;
            //赋值部分
            int transID = int.Parse(Request.Form["transID"]);
            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];
            string operatorName = Request.Form["operatorName"];
            string actType = Request.Form["actType"];
            string handlerCode = this.EmployeeID;
            string handlerName = this.EmployeeName;
            try
            {
                if (string.IsNullOrEmpty(cxReason))
                {
                    errorInfo = "01|未说明撤销原因！";
                    return false;
                }
                if (string.IsNullOrEmpty(operatorCode))
                {
                    errorInfo = "01|操作员编码为空！";
                    return false;
                }
                // actType is passed through to CXBill unchanged; only the values 1 and 2 are
                // accepted.
                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值：" + actType;
                    return false;
                }
                // The submitted operator name is replaced: it becomes the current employee's name
                // or, for another operator, the name from the matched operator row.
                operatorName = this.EmployeeName;
                // Short-circuit: when the operator is the logged-in employee, no password check
                // runs and the session entry is left in place.
                if (operatorCode != this.EmployeeID && !IsOperatorVerified(operatorCode, out operatorName))
                {
                    errorInfo = "01|操作员密码未验证！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions during validation, such as from the operator lookup, become a message
                // without the 01| code prefix.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            try
            {
                PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge consumeChargeBLL = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
                // CXBill performs the reversal and sets the new bill number and error text itself;
                // the logged-in employee is passed as handler alongside the operator.
                bool  succeeded=consumeChargeBLL.CXBill(transID, operatorCode,operatorName,  handlerCode, handlerName, ShopCode, cxReason, actType, SystemConfig, out cxBizNo, out errorInfo);
                if (succeeded)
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
                // Exceptions from the business layer are reported with their message, while
                // cxBizNo keeps whatever value it had when the exception was thrown.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

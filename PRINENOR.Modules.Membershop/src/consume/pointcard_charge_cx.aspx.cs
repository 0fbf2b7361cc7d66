/*
 * Serves a bill cancellation page for the current shop, acting as a small text endpoint when the
 * query string carries "act" and as a normal page otherwise. In endpoint mode, "getInfo" finds a
 * normal bill by part of its transaction number and returns it as JSON, "verifyOperatorPassword"
 * checks another operator's credentials and records the verified UserID in session, and "transCX"
 * validates the posted form and hands the cancellation to ConsumeCharge.CXBill. When the chosen
 * operator is not the logged-in employee, "verifyOperatorPassword" must succeed earlier in the
 * same session, because TransCX checks the session value. On first load the page fills the
 * operator dropdown and can prefill and trigger a lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class pointcard_charge_cx : BasePage_Edit
    {
        /// <summary>
        /// Business object used by the getInfo lookup to query and load charge bills.
        /// </summary>
        ChargeMaster charge = new ChargeMaster();

        /// <summary>
        /// Filled only by a getInfo request that matches exactly one bill.
        /// </summary>
        ChargeMasterInfo chargeInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            // An unrecognised act value matches no case, so the request still ends at Response.End
            // with no body.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool success=false;
                string cxBeNo = null;
                switch (act)
                {
                    case "getInfo":
                        // The LIKE pattern matches anywhere in the number, so "123" matches both
                        // "A1234" and "B0123".
                        string bizNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);
                        // Limited to this shop's normal-status, normal-type bills, newest
                        // Charge_ID first.
                        DataTable charges = charge.GetDataList("Shop_Code='" + ShopCode + "' AND Bill_Status='" + ((int)BillStatus.Normal).ToString("d") + "' AND Bill_Type='" + ((int)BillType.NormalBill).ToString("d") + "' AND BizNo LIKE '%" + bizNo + "%'", "Charge_ID DESC");
                        int count = charges.Rows.Count;

                        // Zero rows, one row or several rows each give a different reply, so the
                        // user must type enough digits to narrow the match to one bill.
                        if (count == 0)
                        {
                            Response.Write("error|交易号无效！");
                        }
                        else if (count == 1)
                        {
                            // The full BizNo from the matched row is used to load the complete
                            // entity, since the user's input may be only part of it.
                            string realBizNo = charges.Rows[0]["BizNo"].ToString();
                            chargeInfo = charge.GetEntity(realBizNo, false, false);
                            if (chargeInfo == null || chargeInfo.Charge_ID == 0)
                            {
                                Response.Write("error|交易不存在！");
                            }
                            else
                            {
                                // ConvertToJson returns an empty string when the loaded entity has
                                // no BizNo.
                                string json = ConvertToJson(chargeInfo);
                                Response.Write(json);
                            }
                        }
                        else
                        {
                            Response.Write("error|请输入更多的位数以便精确查找交易记录！");
                        }

                        break;
                    case "verifyOperatorPassword":
                        string userID = Request.Form["userID"];
                        string password=Request.Form["password"];
                        bool verify = Dalrora.UPMS.API.User.CheckUserIDAndPassword(userID, password);
                        if (verify)
                        {
                            // Stores the UserID rather than the employee code, so TransCX later
                            // looks up the operator's UserID by code and compares the two; nothing
                            // in this page removes the entry.
                            Session["CXVerifiedOperator"] = userID;
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write("密码错误！");
                        }
                        break;
                    case "transCX":
                        string msg = null;
                        // Arguments bind by position, so msg receives the new cancellation bill
                        // number and cxBeNo receives the error text.
                        success= TransCX(out msg, out cxBeNo);
                        if(success){
                            Response.Write("ok|" + msg);
                        }else{
                            ResponseError(cxBeNo);
                        }
                        break;
                }

                // Ends the response so that page markup is not appended to the text reply.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                string bizNo = Request.QueryString["bizNo"];
                if (!string.IsNullOrEmpty(bizNo))
                {
                    // The value is encoded before it goes inside a JavaScript string literal; the
                    // script fills the textbox and starts the client-side lookup.
                    string jsStr = "$(\"#txtBizNo\").val(\"" + HttpUtility.JavaScriptStringEncode(bizNo) + "\");loadBizTransactionInfo();";
                    this.Page.ClientScript.RegisterStartupScript(GetType(), Guid.NewGuid().ToString(), jsStr, true);
                }

                // The logged-in employee is given to the client as the default operator.
                hfOperatorCode.Value = EmployeeID;
                hfOperatorName.Value = EmployeeName;

                LoadOperators();
            }
        }

        /// <summary>
        /// Builds the JSON object by hand, with every value sent as a string; amounts use two
        /// decimals, so 12.5 becomes "12.50", and the date has minute precision.
        /// </summary>
        private string ConvertToJson(ChargeMasterInfo chargeInfo)
        {
            if (string.IsNullOrEmpty(chargeInfo.BizNo))
            {
                return "";
            }

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("Charge_ID", chargeInfo.Charge_ID.ToString());
            dict.Add("BizNo", chargeInfo.BizNo);
            dict.Add("Charge_Biz_Type", chargeInfo.Charge_Biz_Type);
            dict.Add("CardNo", chargeInfo.CardNo);
            dict.Add("Name", chargeInfo.Name);
            dict.Add("MobileNo", chargeInfo.MobileNo);
            dict.Add("MemberID", chargeInfo.MemberID);
            dict.Add("Costs", chargeInfo.Costs.ToString("F2"));
            dict.Add("Charges", chargeInfo.Charges.ToString("F2"));
            dict.Add("Discounts", chargeInfo.Discounts.ToString("F2"));
            dict.Add("Cost_Points", chargeInfo.Cost_Points.ToString());
            dict.Add("Donate_Points", chargeInfo.Donate_Points.ToString());
            dict.Add("Operator_Name", chargeInfo.Operator_Name);
            dict.Add("Operator_Code", chargeInfo.Operator_Code);
            dict.Add("Operate_Date", chargeInfo.Operate_Date.ToString("yyyy-MM-dd HH:mm"));
            dict.Add("PayType_Desc", chargeInfo.PayType_Desc);
            dict.Add("Customer_Type", chargeInfo.Customer_Type);
            dict.Add("PointCard_ID", chargeInfo.PointCard_ID);
            dict.Add("PointCard_Name", chargeInfo.PointCard_Name);
            dict.Add("PointCard_ConsumeQuantity", chargeInfo.PointCard_ConsumeQuantity.ToString());
            dict.Add("Remark", chargeInfo.Remark);
            dict.Add("Payonline_OrderNo", chargeInfo.Payonline_OrderNo);

            List<string> arrKV = new List<string>();
            foreach (string key in dict.Keys)
            {
                string value = "";
                if (!dict.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                else
                {
                    string keyStr = "\"" + key + "\"";
                    // Each value is escaped for a JSON/JavaScript string, so quotes or backslashes
                    // in names or remarks do not break the object.
                    string valueStr = "\"" + HttpUtility.JavaScriptStringEncode(value) + "\"";
                    arrKV.Add(keyStr + ":" + valueStr);
                }
            }
            string body = string.Join(",", arrKV.ToArray());

            return "{" + body + "}";
        }

        private void LoadOperators()
        {
            Core.Business.Operator opBll = new Core.Business.Operator();
            // The current user's own UserID is left out, so the dropdown lists only the other
            // operators in this shop.
            DataTable dtOperators = opBll.GetOperators("Shop_Code='" + ShopCode + "' AND UserID<>'"+UserID+"'", "Employee_Code ASC");

            ddlOperators.Items.Clear();
            string EmployeeName;
            string EmployeeCode;
            string userID;
            string value;
            foreach (DataRow row in dtOperators.Rows)
            {
                EmployeeName = row["Employee_Name"].ToString();
                EmployeeCode = row["Employee_Code"].ToString();
                userID = row["UserID"].ToString();
                // Each item's value joins code and UserID, for example "E01|u17".
                value = EmployeeCode + "|" + userID;
                ddlOperators.Items.Add(new ListItem(EmployeeName, value));
            }
        }

        /// <summary>
        /// Returns true only when CXBill reports success; on failure errorInfo carries the reason,
        /// with the validation messages prefixed "01|".
        /// </summary>
        private bool TransCX(out string cxBizNo,out string errorInfo)
        {
            cxBizNo = string.Empty;
            errorInfo = string.Empty;

            int transID;
            string cxReason;

            string operatorCode;
            string operatorName;

            string actType;
            // These locals hide the page properties of the same names and are copied from them
            // below.
            string EmployeeID;
            string EmployeeName;
           
            try
            {
                // A missing or non-numeric transID makes int.Parse throw, which the catch below
                // turns into an error message.
                transID = int.Parse(Request.Form["transID"]);
                cxReason = Request.Form["cxReason"];

                operatorCode = Request.Form["operatorCode"];
                operatorName = Request.Form["operatorName"];
                actType = Request.Form["actType"];
                EmployeeID = this.EmployeeID;
                EmployeeName = this.EmployeeName;
                
                if (string.IsNullOrEmpty(cxReason))
                {
                    errorInfo="01|未说明撤销原因！";
                    return false;
                }
                if (string.IsNullOrEmpty(operatorCode))
                {
                    errorInfo="01|操作员编码为空！";
                    return false;
                }
                // Only "1" or "2" are accepted, and the value is passed unchanged to CXBill.
                if (actType != "1" && actType != "2")
                {
                    errorInfo="01|未知的actType值："+actType;
                    return false;
                }
                // A different operator is accepted only if the session's verified UserID equals
                // that operator's UserID in this shop; e.g. code "E02" whose row has UserID "u9"
                // needs "u9" in session.
                if (operatorCode != EmployeeID)
                {
                    string verifiedUserID = Session["CXVerifiedOperator"] as string;
                    DataTable dtOptr = new Core.Business.Operator().GetOperators("Shop_Code='" + ShopCode + "' AND Employee_Code='" + SecurityHelper.FiltrateSqlInjectionCharacters(operatorCode) + "'", "Employee_Code ASC");
                    if (string.IsNullOrEmpty(verifiedUserID) || dtOptr.Rows.Count == 0 || dtOptr.Rows[0]["UserID"].ToString() != verifiedUserID)
                    {
                        errorInfo = "01|操作员密码未验证！";
                        return false;
                    }
                    // The name comes from the operator table, so the posted operatorName is never
                    // used in either branch.
                    operatorName = dtOptr.Rows[0]["Employee_Name"].ToString();
                }
                else
                {
                    operatorName = EmployeeName;
                }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            try
            {
                ConsumeCharge cxBll = new ConsumeCharge();
                
                // CXBill fills cxBizNo and errorInfo, and its boolean is returned as is.
                if(cxBll.CXBill(transID, operatorCode, operatorName, EmployeeID, EmployeeName, ShopCode, cxReason, actType, SystemConfig,out cxBizNo, out errorInfo, null))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any exception during cancellation becomes a failure result with the exception
                // message.
                errorInfo = "执行处理时发生异常：" + e.Message;
                return false;
            }
        }
    }
}

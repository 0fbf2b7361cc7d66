/*
 * Serves the reversal page for an item-sale donation transaction. A request with an act query
 * value gets only a short text or JSON answer, and the response then ends; other requests set up
 * the page for first display. The getInfo action finds a single bill of this shop by a fragment of
 * its number and returns it as hand-built JSON. To reverse on behalf of another operator,
 * verifyOperatorPassword must first succeed and store that operator's user ID in session; TransCX
 * reads it back through IsOperatorVerified before calling CXBill. The logged-in employee can
 * reverse without that step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// R项目销售模式下项目销售赠送交易撤销
    /// </summary>
    public partial class chargeitem_donate_cx : BasePage_Edit
    {
        /// <summary>
        /// Set by the getInfo action to the bill returned by GetEntity.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo donateInfo = null;
        /// <summary>
        /// Business object used by both the lookup and the reversal; a new one is created with each
        /// page instance.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Sale.ChargeItemDonate donate = new Core.Business.Sale.ChargeItemDonate();
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act value marks a request that wants only a text answer; such requests
            // finish inside this block and never reach the page setup below.
            string actionName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actionName))
            {
                bool isSuccess = false;
                string errorInfo = null;
                switch (actionName)
                {
                    case "getInfo":    //查找交易是否存在
                        // The typed number is filtered and then matched anywhere inside BizNo, so
                        // a fragment such as 1234 can match several bills. Only bills of this shop
                        // with normal status and the normal bill type are searched.
                        string bizNo = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);
                        DataTable tempTable = donate.GetDataList("Shop_Code='" + ShopCode +
                               "' AND Bill_Status='" + Core.Enums.Transaction.BillStatus.Normal.ToString("d") +
                               "' AND Bill_Type='" + Core.Enums.Transaction.BillType.NormalBill.ToString("d") +
                               "' AND BizNo LIKE '%" + bizNo + "%'", "RID DESC");
                        // The row count picks the answer: 0 gives an error, exactly 1 loads and
                        // returns the bill, and 2 or more asks for more digits. For example, if
                        // 1234 matches both 001234 and 012345, the user gets the more-digits
                        // message.
                        int count = tempTable.Rows.Count;
                        if (count == 0)
                        {
                            Response.Write("error|交易号无效或交易已被撤销！");
                            break;
                        }
                        if (count == 1)
                        {
                            string bizNumber = tempTable.Rows[0]["BizNo"].ToString();
                            // The full BizNo from the matched row is used, not the typed fragment,
                            // so the entity is fetched by its exact number.
                            donateInfo = donate.GetEntity(bizNumber, true);
                            // An entity with RID 0 is handled the same way as a missing one.
                            if (donateInfo == null || donateInfo.RID == 0)
                            {
                                Response.Write("error|交易不存在！");
                            }
                            else
                            {
                                // A success answer is the bare JSON object, while failures start
                                // with error|, which lets the caller tell them apart.
                                string json = this.ConvertToJson(donateInfo);
                                Response.Write(json);
                            }
                        }
                        else
                        {
                            Response.Write("error|请输入更多的位数以便精确查找交易记录！");
                        }
                        break;
                    case "verifyOperatorPassword":  //验证操作员登录密码
                        // When the password is correct, the user ID is kept in session under this
                        // page's own key. TransCX later accepts another operator only if that user
                        // ID belongs to the chosen employee code in this shop. Nothing here
                        // removes the value after a reversal.
                        string userID = Request.Form["userID"];
                        string password = Request.Form["password"];
                        bool success = Dalrora.UPMS.API.User.CheckUserIDAndPassword(userID, password);
                        if (success)
                        {
                            Session["chargeitem_donate_cx_verified"] = userID;
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write("密码错误！");
                        }
                        break;
                    case "transCX":     //交易撤销
                        string cxBizNo = null;
                        isSuccess = this.TransCX(out cxBizNo, out errorInfo);
                        if (isSuccess)
                        {
                            Response.Write("ok|" + cxBizNo);
                        }
                        else
                        {
                            ResponseError(errorInfo);
                        }
                        break;
                }
                // Ends the response so no page markup follows the text answer. In ASP.NET this
                // stops the request with a ThreadAbortException, so the code below does not run.
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                string bizNo = Request.QueryString["bizNo"];
                if (!string.IsNullOrEmpty(bizNo))
                {
                    // When the page is opened with a bizNo query value, the number is put into the
                    // search box and the lookup starts in the browser. JavaScriptStringEncode
                    // keeps quotes in the number from breaking the script string.
                    string scriptCode = "$(\"#txtBizNo\").val(\"" + HttpUtility.JavaScriptStringEncode(bizNo) + "\");loadBizTransactionInfo();";
                    Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), scriptCode, true);
                }
                // These hidden fields default the reversing operator to the logged-in employee,
                // which is the one case TransCX accepts without a password check.
                this.hfOperatorCode.Value = EmployeeID;
                this.hfOperatorName.Value = EmployeeName;
                this.LoadOperators();
            }
        }

        /// <summary>
        /// Builds the JSON by hand: every header value, RID included, is written as an escaped
        /// string, followed by an Items array. If BizNo is empty it returns an empty string, so the
        /// client gets an empty answer without the error| prefix.
        /// </summary>
        private string ConvertToJson(PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo donateInfo)
        {
            if (string.IsNullOrEmpty(donateInfo.BizNo))
            {
                return "";
            }
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("RID", donateInfo.RID.ToString());
            keyValues.Add("BizNo", donateInfo.BizNo);
            keyValues.Add("Donate_Type", donateInfo.Donate_Type);
            keyValues.Add("CardNo", donateInfo.CardNo);
            keyValues.Add("Name", donateInfo.Name);
            keyValues.Add("MobileNo", donateInfo.MobileNo);
            keyValues.Add("MemberID", donateInfo.MemberID);
            keyValues.Add("Stock_Bill_No", donateInfo.Stock_Bill_No);
            keyValues.Add("Operator_Name", donateInfo.Operator_Name);
            keyValues.Add("Operator_Code", donateInfo.Operator_Code);
            // Seconds are dropped: the pattern gives a four-digit year, month, day and a 24-hour
            // time to the minute.
            keyValues.Add("Operate_Date", donateInfo.Operate_Date.ToString("yyyy-MM-dd HH:mm"));
            keyValues.Add("Customer_Type", donateInfo.Customer_Type);
            keyValues.Add("Remark", donateInfo.Remark);

            List<string> keys = new List<string>();
            foreach (string key in keyValues.Keys)
            {
                string propertyValue = "";
                if (!keyValues.TryGetValue(key, out propertyValue))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                // Each pair becomes "key":"value". JavaScriptStringEncode escapes quotes,
                // backslashes and control characters, so a remark containing a quote stays inside
                // its string.
                string keyName = "\"" + key + "\"";
                string valueStr = "\"" + HttpUtility.JavaScriptStringEncode(propertyValue) + "\"";
                keys.Add(keyName + ":" + valueStr);
            }
            string[] lista = keys.ToArray();
            string propertyStr = string.Join(",", lista);
            List<PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo> itemList = donateInfo.DonateItems;
            List<string> itemJSONStr = new List<string>();
            foreach (var item in itemList)
            {
                // Item_Type is written without quotes. Price, Quantity and Amount are quoted
                // strings with two decimals, so a quantity of 3 becomes "3.00" and a price of 12.5
                // becomes "12.50". Expire_Date uses the invariant culture, so its format does not
                // depend on the server's culture settings.
                itemJSONStr.Add("{\"Item_Type\":"+item.Item_Type+",\"Item_Code\":\""+HttpUtility.JavaScriptStringEncode(item.Item_Code)+
                    "\",\"Item_Name\":\""+HttpUtility.JavaScriptStringEncode(item.Item_Name)+"\",\"Unit\":\""+HttpUtility.JavaScriptStringEncode(item.Unit)+
                    "\",\"Item_SpecCode\":\""+HttpUtility.JavaScriptStringEncode(item.Item_SpecCode)+
                    "\",\"Item_Spec\":\""+HttpUtility.JavaScriptStringEncode(item.Item_Spec)+"\",\"Price\":\""+item.Price.ToString("F2")+
                    "\", \"Quantity\":\"" + item.Quantity.ToString("F2") + "\",\"Amount\":\"" + item.Amount.ToString("F2") +
                    "\",\"Expire_Date\":\"" + item.Expire_Date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "\"}");
            }
            string[] itemArray = itemJSONStr.ToArray();
            // An empty item list still gives "Items" : [], so the object always ends with the
            // Items key.
            string itemStr="\"Items\" : ["+string.Join(",", itemArray)+"]";
            
            return "{" + propertyStr + "," + itemStr + "}"; 
        }

        /// <summary>
        /// 加载最新状态为“在用”或者从来没有使用过的操作员列表信息，且剔除当前操作员
        /// </summary>
        private void LoadOperators()
        {
            PRINENOR.Modules.Membershop.Core.Business.Operator opManager = new PRINENOR.Modules.Membershop.Core.Business.Operator();
            // Lists every operator of this shop except the logged-in user, ordered by employee
            // code. Each option shows the name and carries the employee code and user ID joined by
            // a vertical bar, for example E01|u123.
            DataTable dt = opManager.GetOperators("Shop_Code='" + ShopCode + "' AND UserID<>'" + UserID + "'", "Employee_Code ASC");
            // Clearing first stops a repeated call from doubling the options.
            ddlOperators.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                string employeeName = dr["Employee_Name"].ToString();
                string employeeCode = dr["Employee_Code"].ToString();
                string valueUserID = dr["UserID"].ToString();
                string val = employeeCode + "|" + valueUserID;
                ddlOperators.Items.Add(new System.Web.UI.WebControls.ListItem(employeeName, val));
            }
        }

        /// <summary>
        /// 判断指定操作员是否已通过密码校验，并得到其姓名。
        /// </summary>
        private bool IsOperatorVerified(string operatorCode, out string operatorName)
        {
            operatorName = null;
            // Nothing counts as verified unless verifyOperatorPassword has succeeded earlier in
            // this session.
            string verifiedUserId = Session["chargeitem_donate_cx_verified"] as string;
            if (string.IsNullOrEmpty(verifiedUserId))
            {
                return false;
            }
            PRINENOR.Modules.Membershop.Core.Business.Operator operators = new PRINENOR.Modules.Membershop.Core.Business.Operator();
            // The stored user ID and the requested employee code must belong to the same operator
            // row of this shop, so a password checked for one operator cannot be used with another
            // employee code.
            DataTable dt = operators.GetOperators("Shop_Code='" + ShopCode + "'"
                + " AND Employee_Code='" + PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(operatorCode) + "'"
                + " AND UserID='" + PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(verifiedUserId) + "'", "Employee_Code ASC");
            if (dt.Rows.Count > 0)
            {
                operatorName = dt.Rows[0]["Employee_Name"].ToString();
            }
            // operatorName stays null when no row matches.
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 交易撤销
        /// </summary>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            cxBizNo = string.Empty;
            errorInfo = string.Empty;
            // This is parsed outside the try blocks below, so a parse exception reaches the caller
            // instead of becoming errorInfo.
            int rid = int.Parse(Request.Form["transID"]);
            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];
            string operatorName = Request.Form["operatorName"];
            string actType = Request.Form["actType"];
            // The logged-in employee is passed as the POS operator, whoever is named as the
            // reversing operator.
            string posOperatorID = EmployeeID;
            string posOperatorName = EmployeeName;
            try
            {
                if (string.IsNullOrEmpty(cxReason))
                {
                    // Validation failures start with the 01| prefix; the exception texts below do
                    // not.
                    errorInfo = "01|未说明撤销原因！";
                    return false;
                }
                if (string.IsNullOrEmpty(operatorCode))
                {
                    errorInfo = "01|操作员编码为空！";
                    return false;
                }
                // Only 1 and 2 are accepted; the value is passed unchanged to CXBill.
                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值：" + actType + "";
                    return false;
                }
                // The posted operatorName is replaced here by the logged-in employee's name. For
                // any other operator code, IsOperatorVerified overwrites it with the name from the
                // operator table. Because of the short-circuit, the session check runs only when
                // the code differs from EmployeeID.
                operatorName = EmployeeName;
                if (operatorCode != EmployeeID && !IsOperatorVerified(operatorCode, out operatorName))
                {
                    errorInfo = "01|操作员密码未校验！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            try
            {

                // CXBill performs the reversal and fills cxBizNo, which Page_Load returns as
                // ok|number. On failure, the errorInfo it sets is passed on unchanged.
                bool isSuccess = (this.donate).CXBill(rid, operatorCode,
                    operatorName, posOperatorID, posOperatorName, ShopCode, cxReason, actType, SystemConfig, out cxBizNo, out errorInfo);
                return isSuccess;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

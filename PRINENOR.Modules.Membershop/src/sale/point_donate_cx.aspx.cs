/*
 * Serves the page that revokes a points-donation transaction, answering Ajax calls when the query
 * string has act and otherwise rendering the form. An Ajax lookup turns part of a bill number into
 * exactly one normal bill of the current shop and returns its fields as flat JSON. A password call
 * stores a verified user in session, and the revocation call accepts another operator's code only
 * for that user before handing the work to PointDonate.CXBill. The first render fills the hidden
 * current-operator fields and the operator drop-down, and can start the lookup from a bizNo query
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI.WebControls;

using Dalrora.UPMS.API;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 积分赠送撤销交易处理类。
    /// </summary>
    public class point_donate_cx :  BasePage_Edit
    {
        /// <summary>
        /// 积分赠送交易的处理对象。
        /// 在查询交易信息时此处被赋值。
        /// </summary>
        private PointDonateInfo donateInfo;

        /// <summary>
        /// These fields are bound to the markup controls of the same IDs; this code sets only
        /// hfOperatorCode, hfOperatorName and ddlOperators.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtBizNo;
        protected System.Web.UI.WebControls.Label lblMemberName;
        protected System.Web.UI.WebControls.Label lblCardNo;
        protected System.Web.UI.WebControls.Label lblMobileNo;
        protected System.Web.UI.WebControls.Label lblMemberID;
        protected System.Web.UI.WebControls.Label lblOperateDate;
        protected System.Web.UI.WebControls.Label lblOperatorName;
        protected System.Web.UI.WebControls.Label lblDonatePoints;
        protected System.Web.UI.WebControls.Label lblRemark;
        protected System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfMemberID;
        protected System.Web.UI.WebControls.HiddenField hfOperatorCode;
        protected System.Web.UI.WebControls.HiddenField hfOperatorName;
        protected System.Web.UI.WebControls.HiddenField hfActType;
        protected System.Web.UI.WebControls.DropDownList ddlOperators;
        protected PRINENOR.Controls.TextBox txtOperatorPassword;

        /// <summary>
        /// Business object used for both the bill lookup and the revocation during one request.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Sale.PointDonate donate = new Core.Business.Sale.PointDonate();

        /// <summary>
        /// 页面初始化。
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Ajax请求处理
            // With act present the request is an Ajax call: the chosen branch writes its reply and
            // Response.End stops processing, so nothing after this block runs. Unknown act values
            // fall through the switch and return an empty body.
            string actType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actType))
            {
                bool result = false;
                string transID = null;
                string errorInfo = null;
                switch (actType)
                {
                    case "getInfo": //查询交易信息
                        // The fragment is run through the injection filter before it goes into the
                        // LIKE condition, which is limited to this shop's normal-status,
                        // normal-type bills and sorted by descending RID.
                        string bizNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);

                        DataTable trans = donate.GetDataList("Shop_Code='" + ShopCode + "'"
                            + " AND Bill_Status='" + ((int)BillStatus.Normal).ToString("d") + "'"
                            + " AND Bill_Type='" + ((int)BillType.NormalBill).ToString("d") + "'"
                            + " AND BizNo LIKE '%" + bizNo + "%'", "RID DESC");

                        // Zero matches report an invalid or already revoked number, since revoked
                        // bills no longer have normal status; several matches, for example '7'
                        // hitting many bills, ask for more digits; only a single match is loaded.
                        int count = trans.Rows.Count;
                        if (count == 0)
                        {
                            Response.Write("error|交易号无效或交易已被撤销！");
                        }
                        else if (count == 1)
                        {
                            string thebizNo = trans.Rows[0]["BizNo"].ToString();
                            // Reloads the whole entity by the exact number taken from the matched
                            // row, not by the typed fragment.
                            donateInfo = donate.GetEntityByBizNo(thebizNo);
                            // An entity that is null or has RID 0 is reported as missing.
                            if (donateInfo == null || donateInfo.RID == 0)
                            {
                                Response.Write("error|交易不存在！");
                            }
                            else
                            {
                                string transStr = ConvertToJson(donateInfo);
                                Response.Write(transStr);
                            }
                        }
                        else
                        {
                            Response.Write("error|请输入更多的位数以便精确查找交易记录！");
                        }
                        break;
                    case "verifyOperatorPassword": //校验操作员密码是否合法
                        string userId = Request.Form["userID"];
                        string password = Request.Form["password"];
                        // On a correct password the user ID is kept under this page's session key,
                        // overwriting any earlier verified user; IsOperatorVerified reads it back
                        // during transCX.
                        if (Dalrora.UPMS.API.User.CheckUserIDAndPassword(userId, password))
                        {
                            Session["point_donate_cx_verified"] = userId;
                            Response.Write("ok");
                        }
                        else
                            Response.Write("密码错误！");
                        break;
                    case "transCX": //进行撤销交易
                        // A successful revocation answers ok| plus the number CXBill returned;
                        // otherwise ResponseError receives the error text.
                        result = TransCX(out transID,out errorInfo);
                        if (result)
                        {
                            Response.Write("ok|" + transID);
                        }
                        else
                        {
                            ResponseError(errorInfo);
                        }
                        break;
                }
                Response.End();
            }
            #endregion

            // Setup for the first request only; postbacks skip it.
            if (!this.IsPostBack)
            {
                // 如果是由详细信息页进入，通过QueryString传递bizNo，据此检索
                string bizNo = Request.QueryString["bizNo"];
                if (!string.IsNullOrEmpty(bizNo))
                {
                    // The query value is escaped for a JavaScript string literal before being
                    // placed into the startup script that fills the number box and calls
                    // loadBizTransactionInfo.
                    string script = "$(\"#txtBizNo\").val(\"" + HttpUtility.JavaScriptStringEncode(bizNo) + "\");loadBizTransactionInfo();";
                    // A new GUID per registration prevents the key from clashing with another
                    // startup script.
                    Page.ClientScript.RegisterStartupScript(this.GetType(), System.Guid.NewGuid().ToString(), script, true);
                }

                // 将当前操作员代码和名称写入隐藏域中，以供保存时使用
                hfOperatorCode.Value = EmployeeID;
                hfOperatorName.Value = EmployeeName;

                // 装载操作员
                LoadOperators();
            }
        }

        /// <summary>   
        /// 格式化为JSON数据串。
        /// </summary>
        private string ConvertToJson(PointDonateInfo donateInfo)
        {
            // Without a bill number the method returns an empty string instead of an object.
            if (string.IsNullOrEmpty(donateInfo.BizNo))
            {
                return "";
            }

            // Every value is sent as a JSON string: Donate_Points of 200 becomes
            // "Donate_Points":"200", and Operate_Date keeps only date, hour and minute.
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("RID", donateInfo.RID.ToString());
            properties.Add("BizNo", donateInfo.BizNo);
            properties.Add("Donate_Type", donateInfo.Donate_Type);
            properties.Add("CardNo", donateInfo.CardNo);
            properties.Add("Name", donateInfo.Name);
            properties.Add("MobileNo", donateInfo.MobileNo);
            properties.Add("MemberID", donateInfo.MemberID);
            properties.Add("Donate_Points", donateInfo.Donate_Points.ToString());
            properties.Add("Operator_Name", donateInfo.Operator_Name);
            properties.Add("Operator_Code", donateInfo.Operator_Code);
            properties.Add("Operate_Date", donateInfo.Operate_Date.ToString("yyyy-MM-dd HH:mm"));
            properties.Add("Remark", donateInfo.Remark);

            List<string> items = new List<string>();
            foreach (string key in properties.Keys)
            {
                string value = "";
                if (!properties.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                // The keys are the fixed literals added above and are quoted without escaping,
                // while each value goes through JavaScriptStringEncode so embedded quotes are
                // written as \".
                string item = "\"" + key + "\"";
                string jvalue = "\"" + HttpUtility.JavaScriptStringEncode(value) + "\"";
                items.Add(item + ":" + jvalue);
            }
            string[] itemsArray = items.ToArray();
            // The output is one flat object with no item array, unlike the gift-exchange page.
            return "{" + string.Join(",", itemsArray) + "}";
        }

        /// <summary>
        /// 装载操作员信息（排除当前操作员）
        /// </summary>
        private void LoadOperators()
        {
            Core.Business.Operator operators = new Core.Business.Operator();


            // Lists this shop's operators other than the logged-in UserID, by employee code, and
            // refills the drop-down from them.
            DataTable dt= operators.GetOperators("Shop_Code='" + ShopCode + "'"
                + " AND UserID<>'" + UserID + "'", "Employee_Code ASC");

            ddlOperators.Items.Clear();

            string operatorName, operatorCode,operatorUserId,operatorValue;
            foreach (DataRow dr in dt.Rows)
            {
                operatorName = dr["Employee_Name"].ToString();
                operatorCode = dr["Employee_Code"].ToString();
                operatorUserId = dr["UserID"].ToString();

                // Text is the operator's name and value joins code and user ID with '|', so E03
                // and u42 give E03|u42.
                operatorValue = operatorCode+"|" + operatorUserId;

                ddlOperators.Items.Add(new ListItem(operatorName,operatorValue));
            }
        }

        /// <summary>
        /// 判断指定操作员是否已通过密码校验，并得到其姓名。
        /// </summary>
        private bool IsOperatorVerified(string operatorCode, out string operatorName)
        {
            operatorName = null;
            // Missing session value means no password was verified on this page, so the method
            // returns false with a null name.
            string verifiedUserId = Session["point_donate_cx_verified"] as string;
            if (string.IsNullOrEmpty(verifiedUserId))
            {
                return false;
            }
            Core.Business.Operator operators = new Core.Business.Operator();
            // A row must match this shop, the submitted employee code and the verified user ID
            // together; a code belonging to another user than the verified one finds no row.
            DataTable dt = operators.GetOperators("Shop_Code='" + ShopCode + "'"
                + " AND Employee_Code='" + SecurityHelper.FiltrateSqlInjectionCharacters(operatorCode) + "'"
                + " AND UserID='" + SecurityHelper.FiltrateSqlInjectionCharacters(verifiedUserId) + "'", "Employee_Code ASC");
            if (dt.Rows.Count > 0)
            {
                operatorName = dt.Rows[0]["Employee_Name"].ToString();
            }
            // Returns true when a row exists; its Employee_Name becomes the operator name for the
            // revocation.
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 进行撤单撤销交易处理。
        /// 所有数据均来源于Form表单
        /// </summary>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            // Out values are cleared first so callers see empty strings on every early return.
            cxBizNo = string.Empty;
            errorInfo = string.Empty;

            int transID = int.Parse(Request.Form["transID"]);
            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];
            string operatorName = Request.Form["operatorName"];
            string actType = Request.Form["actType"];

            // The logged-in employee is passed as the seller in every revocation, separate from
            // the authorising operator.
            string sellerCode = EmployeeID;
            string sellerName = EmployeeName;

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
                // actType must be exactly "1" or "2"; a null value from a missing field also fails
                // here.
                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值：" + actType;
                    return false;
                }
                // The posted operatorName is overwritten: with the employee's own code it is the
                // logged-in name and the session check is skipped by short-circuit, otherwise
                // IsOperatorVerified supplies the name from the operator row.
                operatorName = EmployeeName;
                if (operatorCode != EmployeeID && !IsOperatorVerified(operatorCode, out operatorName))
                {
                    errorInfo = "01|操作员密码未校验！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions during validation are turned into an error text rather than escaping
                // to Page_Load.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // CXBill does the revocation and writes cxBizNo and errorInfo through its out
                // parameters; true or false is handed straight back.
                if (donate.CXBill(transID, operatorCode, operatorName, sellerCode, sellerName,
                    ShopCode, cxReason, actType, SystemConfig, out cxBizNo, out errorInfo))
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
                // An exception inside the revocation is reported with its message under its own
                // prefix.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

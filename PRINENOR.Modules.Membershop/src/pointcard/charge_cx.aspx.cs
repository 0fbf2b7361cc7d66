/*
 * Serves a page for reversing a point-card charge transaction, plus the AJAX calls behind it,
 * chosen by the act query value. getInfo finds the single normal-status, normal-type charge in the
 * current shop whose number contains the typed digits and returns it as JSON.
 * verifyOperatorPassword checks another operator's credentials and records the verified user ID in
 * session, and transCX performs the reversal through PointCardCharge.CXBill. The session entry
 * links the last two calls: when a different operator is named, transCX succeeds only if that
 * operator was verified first in the same session. Without act, the first load fills the operator
 * list and hidden operator fields and can preload a transaction number from the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;

using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Business;
using Dalrora.UPMS.API;

namespace PRINENOR.Modules.Membershop.pointcard
{
    #region 交易的充值控制器
    /// <summary>
    /// 交易的充值控制器
    /// </summary>
    public partial class charge_cx : BasePage_Edit
    {
        /// <summary>
        /// 充值对象
        /// </summary>
        PointCardCharge charge = new PointCardCharge();

        /// <summary>
        /// 充值信息基础数据
        /// </summary>
        PointCardChargeInfo chargeInfo;
        
        /// <summary>
        /// 页面载入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            ///1. 判断是否是AJax行为
            string act = Request.QueryString["act"];
            // A non-empty act makes the request an AJAX call with a plain-text reply, and the page
            // form is not rendered for it.
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                switch (act)
                { 
                    //通过输入的交易流水号加载交易基本信息
                    case "getInfo":
                        // The typed number is passed through the SQL filter helper before it is
                        // placed inside the LIKE pattern of the filter string.
                        string bizNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);
                        // Matching is by substring, limited to this shop's records of normal
                        // status and normal bill type, newest RID first; for example typing 0815
                        // matches any number containing 0815.
                        DataTable dt_biz = this.charge.GetDataList("Shop_Code='" + ShopCode + "' AND Bill_Status='"
                                                                 + (int)BillStatus.Normal + "' AND Bill_Type='" + ((int)BillType.NormalBill).ToString("d")  
                                                                 + "' AND BizNo LIKE '%" + bizNo + "%'", "RID DESC");
                        int rowCnt = dt_biz.Rows.Count;
                        if (rowCnt > 0)
                        {
                            // Only an unambiguous match is loaded; two or more hits ask the user
                            // for more digits instead of picking one.
                            if (rowCnt == 1)
                            {
                                // The full BizNo from the matched row, not the partial input, is
                                // used to load the entity.
                                string id = dt_biz.Rows[0]["BizNo"].ToString();

                                chargeInfo = this.charge.GetEntity(id);
                                // A null entity or one with RID 0 is treated as not found.
                                if (chargeInfo == null || chargeInfo.RID == 0)
                                {
                                    Response.Write("error|交易不存在！");
                                }
                                else 
                                {
                                    // Success replies with JSON and failures with an error|
                                    // prefix, which lets the caller tell them apart.
                                    string strJson = JSONHelper.ToJson(chargeInfo);
                                    Response.Write(strJson);
                                }
                            }
                            else
                            {
                                Response.Write("error|请输入更多的位数以便精确查找交易记录！");
                            }
                        }
                        else
                        {
                            Response.Write("error|交易流水号无效！");
                        }
                        // Response.End stops the request here, so neither the break nor the
                        // Response.End after the switch is reached from this case.
                        Response.End();
                        break;

                    case "verifyOperatorPassword":
                        string userID = Request.Form["userID"];
                        string passWord = Request.Form["password"];


                        if (Dalrora.UPMS.API.User.CheckUserIDAndPassword(userID, passWord))
                        {
                            // The verified user ID is kept in session so that a later transCX
                            // naming this operator can confirm that the password check happened.
                            Session["CXVerifiedOperator"] = userID;
                            Response.Write("ok");
                        }
                        else
                        {
                            // A failed check replies with the message alone, so any reply other
                            // than ok is a failure for the caller.
                            Response.Write("密码错误！");
                        }
                        Response.End();
                        break;

                    case "transCX":
                        string cxBizNo = null;
                        result = TransCX(out cxBizNo, out errorInfo);

                        if (result)
                        {
                            // After ok| the reply carries the number of the new reversal bill.
                            Response.Write("ok|" + cxBizNo);
                        }
                        else
                        {
                            ResponseError(errorInfo);
                        }
                        Response.End();
                        break;
                }

                // Reached only when act matches none of the cases, because each case already ends
                // the response; an unknown act therefore gets an empty reply.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //自动获取交易号前 自动获取交易信息

                string bizNo = Request.QueryString["bizNo"];
                if(!string.IsNullOrEmpty(bizNo))
                {
                    // The value is JavaScript-encoded before it is embedded in the string literal,
                    // and the script fills the number box and runs the same lookup the user would
                    // trigger.
                    string script = "$(\"#txtBizNo\").val(\"" + HttpUtility.JavaScriptStringEncode(bizNo) + "\");loadBizTransactionInfo();";
                    // A fresh GUID key keeps this registration from colliding with any other
                    // startup script.
                    Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), script, true);
                }



                this.hfOperatorCode.Value = this.EmployeeID;
                this.hfOperatorName.Value = this.EmployeeName;


                LoadOperators();
            }
        }

        /// <summary>
        /// 加载操作员
        /// </summary>
        private void LoadOperators()
        {
            Operator optr = new Operator();

            // Lists the shop's other operators, excluding the logged-in user, ordered by employee
            // code.
            DataTable dt = optr.GetOperators("Shop_Code='" + ShopCode + "' AND UserID<>'" + UserID + "'", "Employee_Code ASC");
            ddlOperators.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                string empName = dr["Employee_Name"].ToString();
                string empCode = dr["Employee_Code"].ToString();
                string empUserID = dr["UserID"].ToString();

                // Each item's value packs the code and the user ID, for example E01|u01, so the
                // client can post both.
                string _value = empCode + "|" + empUserID;

                ddlOperators.Items.Add(new ListItem(empName,_value ));
            }
        }

        /// <summary>
        /// 执行交易撤销
        /// </summary>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            cxBizNo = String.Empty;
            errorInfo = String.Empty;

            // transID is parsed outside the try blocks, so a missing or non-numeric value raises
            // an exception instead of setting errorInfo.
            int transId = int.Parse(Request.Form["transID"]);
            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];//操作员原编号
            string operatorName = Request.Form["operatorName"]; //操作员
            string actType = Request.Form["actType"];//撤销类型，若为扣除退款赠送的积分，则actType=2，否则为1
            string userID = this.EmployeeID;//当前userID
            string userName = this.EmployeeName;



            #region 数据赋值及校验
            try
            {
                if (string.IsNullOrEmpty(cxReason))
                {
                    errorInfo = "01|未说明撤销原因！";
                    return false;
                }
                if (string.IsNullOrEmpty(operatorCode))
                {
                    errorInfo = "01|操作员代码为空！";
                    return false;
                }

                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值：" + actType;
                    return false;
                }

                // When a different operator is named, three things must hold: a user ID verified
                // in this session, an operator with that employee code in this shop, and that
                // operator's UserID equal to the verified one.
                if (operatorCode != this.EmployeeID)
                {
                    string verifiedUserID = Session["CXVerifiedOperator"] as string;
                    DataTable dtOptr = new Operator().GetOperators("Shop_Code='" + ShopCode + "' AND Employee_Code='" + SecurityHelper.FiltrateSqlInjectionCharacters(operatorCode) + "'", "Employee_Code ASC");
                    if (string.IsNullOrEmpty(verifiedUserID) || dtOptr.Rows.Count == 0 || dtOptr.Rows[0]["UserID"].ToString() != verifiedUserID)
                    {
                        errorInfo = "01|操作员密码未验证！";
                        return false;
                    }
                    // The name comes from the shop's operator records here and from the current
                    // employee in the other branch, so the posted operatorName is never used.
                    operatorName = dtOptr.Rows[0]["Employee_Name"].ToString();
                }
                else
                {
                    operatorName = this.EmployeeName;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            try
            {
                // CXBill receives both the authorising operator and the logged-in user, and when
                // it returns false its own errorInfo is passed back unchanged.
                if (this.charge.CXBill(transId, operatorCode, operatorName, userID, userName, this.ShopCode, cxReason, actType, this.SystemConfig, out errorInfo))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

    }
    #endregion
}

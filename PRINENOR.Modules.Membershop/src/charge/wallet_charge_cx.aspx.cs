/*
 * Runs a page that reverses a wallet top-up. A request without act sets the form defaults, while
 * requests named by act find the bill, check an operator or member password, or carry out the
 * reversal. The expected order is getInfo to find the bill, then verifyOperatorPassword when the
 * reversal is credited to another operator, then transCX. TransCX checks the session entry that
 * verifyOperatorPassword writes. Each act branch writes its reply and ends the response, so the
 * first-load branch below does not run for an act request.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Business;
using System.Data;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.charge
{
    public partial class wallet_charge_cx : BasePage_Edit
    {
        #region 私有变量
        /// <summary>
        /// Shared by the getInfo branch and TransCX; chargeInfo is filled only by the getInfo
        /// branch.
        /// </summary>
        WalletCharge charge = new WalletCharge();
        WalletChargeInfo chargeInfo;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result;

                string errorInfo = null;
                switch (act)
                {
                    case "getInfo":
                        // The partial number is filtered, then any single quote is doubled so the
                        // typed text stays inside the quoted LIKE literal.
                        string bizNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["bizNo"]);
                        bizNo = bizNo == null ? null : bizNo.Replace("'", "''");
                        DataTable dtb;
                        // Matches only this shop's normal, unreversed bills whose BizNo contains
                        // the typed text anywhere, newest first.
                        dtb = charge.GetDataList("Shop_Code='"+ShopCode+"' AND Bill_Status='"+(int)BillStatus.Normal +"' AND Bill_Type='"+(int)BillType.NormalBill+"' AND BizNo LIKE '%" + bizNo + "%'", "RID DESC");

                        // Zero, one and several matches get three different replies, and bill data
                        // is returned only for exactly one match. Example: typing 123 when two
                        // bill numbers contain it gives the request for more digits.
                        int cnt = dtb.Rows.Count;
                        if (cnt == 0)
                        {
                            Response.Write("error|交易号无效或交易已被撤销！");
                            Response.End();
                            return;
                        }


                        if (cnt == 1)
                        {
                            string transBizNo = dtb.Rows[0]["BizNo"].ToString();
                            // The full BizNo from the matched row loads the entity, so the partial
                            // input never reaches GetEntityByBizNo.
                            chargeInfo = charge.GetEntityByBizNo(transBizNo);
                            if (chargeInfo == null || chargeInfo.RID == 0)
                            {
                                Response.Write("error|交易不存在！");
                            }
                            else
                            {
                                string dataJson = JSONHelper.ToJson(chargeInfo);
                                // with what the payment plugins' refund pages read besides chargeID and biztype (030's order_refund): the bill's online payment, as 043's sale/refund_money builds it
                                PRINENOR.Modules.Payonline.Core.Models.PayonlineSucOrderInfo payonline = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(chargeInfo.Payonline_OrderNo);
                                // The closing brace of the serialized object is cut off and a
                                // Refund_Query string property is appended. batch_no is the
                                // current time to the millisecond, and detail_data is the platform
                                // trade number and the paid amount with two decimals, each
                                // followed by ^. Example: a bill paid 12.5 gives
                                // detail_data=tradeNo^12.50^.
                                dataJson = dataJson.Substring(0, dataJson.Length - 1) + ",\"Refund_Query\":" + JSONHelper.ToJson("unified_order_no=" + payonline.Order_No + "&batch_no=" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "&batch_num=1&detail_data=" + payonline.PaymentPlat_Trade_No + "^" + payonline.Payed_Amount.ToString("F2") + "^") + "}";
                                Response.Write(dataJson);
                            }
                        }
                        else
                        {
                            Response.Write("error|请输入更多的位数以便精确查找交易记录！");
                        }
                        // In ASP.NET, Response.End stops the request here, so the break and the
                        // Response.End after the switch are not reached from this branch.
                        Response.End();
                        break;
                    case "verifyOperatorPassword":
                        string userID = Request.Form["userID"];
                        string password = Request.Form["password"];
                        // Checks the chosen operator's login and password through the user API,
                        // not the member's password.
                        if (Dalrora.UPMS.API.User.CheckUserIDAndPassword(userID, password))
                        {
                            // The verified login is kept in session. TransCX accepts an
                            // operatorCode other than the logged-in employee only when this value
                            // equals that employee's UserID. The entry stays for the session and
                            // is replaced by the next successful check.
                            Session["CXVerifiedOperator"] = userID;
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write("密码错误！");
                        }
                        Response.End();
                        break;
                    case "verifyPassword":
                        // Checks the member's password. The reply is ok or the message set by
                        // VerifyPassword.
                        result = VerifyPassword(out errorInfo);
                        if (result)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(errorInfo);
                        }
                        Response.End();
                        break;
                    case "transCX":
                        string cxBizNo = null;
                        result = TransCX(out cxBizNo, out errorInfo);
                        if (result)
                        {
                            // The new reversal bill number follows ok| in the reply.
                            Response.Write("ok|" + cxBizNo);
                        }
                        else
                        {
                            base.ResponseError(errorInfo);
                        }
                        Response.End();
                        break;
                }
                // Reached only for an act not listed above, and it ends the request with an empty
                // reply.
                Response.End();
            }

            //第一次打开页面
            if (!Page.IsPostBack)
            {
                //充值单打印设置:门店设置为“自动打印”,则默认设为勾选
                if (SystemConfig.BizConfigInfo.PrintWalletChargeBill)
                {
                    // Both checkboxes start from the shop's business settings; unchecked stays the
                    // default otherwise.
                    ckbPrintBill.Checked = true;
                }
                if (SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                {
                    ckbNotify.Checked = true;
                }

                //充值密码验证设置
                try
                {
                    // The setting reaches the page as 1 or 0 in a hidden field. If reading it
                    // fails, the message is written into the page and rendering goes on.
                    hfVerifyPassword.Value = SystemConfig.BizConfigInfo.VerifyPassword_When_WalletCharge ? "1" : "0";
                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                }


                //如果参数里传进来交易号则赋值
                string bizNo = Request.QueryString["bizNo"];
                if (!string.IsNullOrEmpty(bizNo))
                {
                    // JavaScriptStringEncode escapes the number for a JavaScript string literal.
                    // The startup script fills txtBizNo and runs the lookup as soon as the page
                    // loads, and a new GUID key keeps each registration distinct.
                    string jsCode = "$(\"#txtBizNo\").val(\"" + System.Web.HttpUtility.JavaScriptStringEncode(bizNo) + "\");loadBizTransactionInfo();";
                    Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), jsCode, true);
                }


                // The operator fields default to the logged-in employee, the one case where
                // TransCX needs no operator password.
                hfOperatorCode.Value = EmployeeID;
                hfOperatorName.Value = EmployeeName;

                LoadOperators();

            }

        }

        /// <summary>
        /// Lists this shop's other users and leaves out the logged-in UserID. Each item's value
        /// joins the employee code and UserID with a bar, for example E01|u7.
        /// </summary>
        private void LoadOperators()
        {
            Operator operatorBLL = new Operator();
            DataTable dtb = operatorBLL.GetOperators("Shop_Code='" + ShopCode + "' AND UserID<>'" + UserID + "'", "Employee_Code ASC");
            ddlOperators.Items.Clear();
            foreach (DataRow dr in dtb.Rows)
            {
                string employeeName = dr["Employee_Name"].ToString();
                string employeeCode = dr["Employee_Code"].ToString();
                string userID = dr["UserID"].ToString();
                string value = employeeCode + "|" + userID;
                this.ddlOperators.Items.Add(new ListItem(employeeName, value));
            }

        }

        /// <summary>
        /// 处理充值撤销
        /// </summary>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            // Both outs are set first, so every return path leaves them as strings.
            cxBizNo = string.Empty;
            errorInfo = string.Empty;

            int transID = int.Parse(Request.Form["transID"]);

            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];
            string operatorName = Request.Form["operatorName"];
            string actType = Request.Form["actType"];

            // The verifying operator is always the logged-in employee, whichever operator the
            // reversal is credited to.
            string verifyOperatorId = base.EmployeeID;
            string verifyOperatorName = base.EmployeeName;

            //数据校验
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
                // Only actType 1 or 2 is accepted, and it is passed on to CXBill unchanged.
                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值：" + actType;
                    return false;
                }

                // For another operator, the session must hold a verified UserID equal to the
                // UserID stored for that employee code in this shop. The name is then taken from
                // that database row.
                if (operatorCode != base.EmployeeID)
                {
                    string verifiedUserID = Session["CXVerifiedOperator"] as string;
                    DataTable dtOptr = new Operator().GetOperators("Shop_Code='" + ShopCode + "' AND Employee_Code='" + SecurityHelper.FiltrateSqlInjectionCharacters(operatorCode) + "'", "Employee_Code ASC");
                    if (string.IsNullOrEmpty(verifiedUserID) || dtOptr.Rows.Count == 0 || dtOptr.Rows[0]["UserID"].ToString() != verifiedUserID)
                    {
                        errorInfo = "01|操作员密码未验证！";
                        return false;
                    }
                    operatorName = dtOptr.Rows[0]["Employee_Name"].ToString();
                }
                else
                {
                    // Both branches replace operatorName, so the posted name never reaches CXBill.
                    operatorName = base.EmployeeName;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //撤消充值
            try
            {
                // CXBill fills cxBizNo and errorInfo itself, and its result is returned as is.
                if (charge.CXBill(transID, operatorCode, operatorName, verifyOperatorId, verifyOperatorName, ShopCode, cxReason, actType, SystemConfig, out cxBizNo, out errorInfo))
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
                // Request[] searches the query string, form, cookies and server variables in turn,
                // so these values may come from any of them.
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
                // A false result and an exception both leave a message for the caller to write
                // back.
                if (PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password))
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

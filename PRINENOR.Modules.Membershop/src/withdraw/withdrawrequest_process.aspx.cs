/*
 * Handles processing of one withdrawal request. A request carrying act=approve or act=refuse is
 * treated as an AJAX call: it reads the record key and inputs from posted form fields, calls
 * WithdrawRequest.PayInfoRegister or Refuse, and answers through ResponseOk or ResponseError.
 * Without act, the page needs a valid rid query value. On first load it fills the payment-type
 * list, loads the record and stores its RID in hfKey, which the later AJAX posts send back as the
 * key.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Withdraw;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Withdraw;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;

namespace PRINENOR.Modules.Membershop.withdraw
{
    public class withdrawrequest_process : BasePage_Edit
    {
        /// <summary>
        /// Starts as an empty instance and is replaced by the loaded record only on the first
        /// non-AJAX GET.
        /// </summary>
        public WithdrawRequestInfo requestInfo = new WithdrawRequestInfo();

        private WithdrawRequest request = new WithdrawRequest();
        private int rid;

        protected HtmlForm Form1;
        protected Label lblFormTitle;
        protected HiddenField hfKey;
        protected Label Label1;
        protected DropDownList ddlPayTypes;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected Label Label2;
        protected PRINENOR.Controls.TextBox txtReason;

        protected void Page_Load(object sender, EventArgs e)
        {
            //检查是否是Ajax请求
            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool isSucc = false;
                string returnMsg = null;

                // An act value other than the two cases leaves isSucc false and returnMsg null;
                // the else branch below supplies the message.
                switch (act)
                {
                    case "approve"://提现审核通过并处理
                        isSucc = Approve(out returnMsg);
                        break;
                    case "refuse"://提现审核不通过
                        isSucc = Refuse(out returnMsg);
                        break;


                }

                if (isSucc)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    //返回失败响应（模板页面js接受）
                    if (act != "approve" && act != "refuse")
                    {
                        // An unrecognised act gets its own message. For approve and refuse, the
                        // method's own error text is passed through.
                        returnMsg = "未知的参数值：act=" + act;
                    }
                    ResponseError(returnMsg);
                    return;
                }

            }

            // The check below treats -1 as an invalid rid. The AJAX branch above returns before
            // this point, so it never needs rid.
            rid = context.GetIntFromQueryString("rid");


            if (rid == -1)
            {
                Response.Write("参数[rid]的值无效！");
                // Response.End stops the request, so nothing below runs for an invalid rid.
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //初始化“支付方式”下拉列表框
                LoadPayTypes();

                requestInfo = request.GetEntity(this.rid);
                
                // A RID of 0 means the record was not found.
                if (requestInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                // The key is stored in a hidden field so Approve and Refuse can read it from the
                // posted form as hfKey.
                hfKey.Value = requestInfo.RID.ToString();
            }
        }

        public void LoadPayTypes()
        {
            // Each item shows the converter's text for a pay type, and its value is the enum's
            // integer written as a string. Five fixed types are added in this order.
            ListItem item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.MasterCard).ToString("d")), ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.MasterCard).ToString("d"));
            ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.DebitCard).ToString("d")), ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.DebitCard).ToString("d"));
            ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d")), ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"));
            ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_Offline).ToString("d")), ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Zhifubao_Offline).ToString("d"));
            ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_Offline).ToString("d")), ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_Offline).ToString("d"));
            ddlPayTypes.Items.Add(item);


        }

        private bool Approve(out string errorInfo)
        {
            errorInfo = String.Empty;

            string key = Request.Form["hfKey"];


            #region 数据赋值及校验

            string payType = String.Empty;
            string payTypeName = String.Empty;
            string remark = String.Empty;
            try
            {
                // payType is the selected list value, that is, the integer string set by
                // LoadPayTypes.
                payType = Request.Form["ddlPayTypes"];

                // The display name is looked up before the empty check. Any exception from this
                // lookup lands in the catch and is returned as a 数据赋值及校验失败 message.
                payTypeName = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(payType).PayType_Name;


                remark = Request.Form["txtRemark"];

                if (String.IsNullOrEmpty(payType))
                {
                    // Validation messages carry a "01|" prefix, while exception messages below do
                    // not.
                    errorInfo = "01|请选择支付方式!";
                    return false;
                }
            }
            catch (Exception ex)//写入失败
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            


            #region 执行处理
            try
            {
                string payOrderId = "";
                DateTime payTime = System.DateTime.Now;
                string empCode = this.EmployeeID;
                string empName = this.EmployeeName;
                string shopCode = this.ShopCode;
                string shopName = this.ShopName;
                string returnMsg = null;
                // int.Parse runs inside the try, so a missing or non-numeric key becomes an
                // 执行处理时发生异常 message. No pay order id is given, the pay time is now, and the
                // operator and shop are taken from the current session properties.
                bool succeeded = request.PayInfoRegister(int.Parse(key), payOrderId, payTime, empCode, empName, shopCode, shopName, payType, payTypeName, remark, this.SystemConfig, out returnMsg);

                // On failure the service's returnMsg is passed back unchanged as the error text.
                if (succeeded) return true;

                errorInfo = returnMsg;
                return false;
            }
            catch (Exception ex)//写入失败
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }

        private bool Refuse(out string errorInfo)
        {
            errorInfo = String.Empty;

            string key = Request.Form["hfKey"];


            #region 数据赋值及校验

            string refuseReason = null;
            try
            {
                //获取拒绝原因
                refuseReason = Request.Form["txtReason"];
                // An empty or missing reason fails with the "01|" prefixed message before any
                // service call.
                if (String.IsNullOrEmpty(refuseReason))
                {
                    errorInfo = "01|【拒绝原因】不能为空!";
                    return false;
                }
            }
            catch (Exception ex)//写入失败
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            


            #region 执行处理
            try
            {
                string reason = refuseReason;
                DateTime operateTime = System.DateTime.Now;
                string empCode = this.EmployeeID;
                string empName = this.EmployeeName;
                string shopCode = this.ShopCode;
                string shopName = this.ShopName;
                string returnMsg = null;
                // As in Approve, the key is parsed inside the try, and the refusal records the
                // current time, the operator and the shop.
                bool succeeded = request.Refuse(int.Parse(key), reason, operateTime, empCode, empName, shopCode, shopName, out returnMsg);

                if (succeeded) return true;

                errorInfo = returnMsg;
                return false;
            }
            catch (Exception ex)//写入失败
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }

    }
}

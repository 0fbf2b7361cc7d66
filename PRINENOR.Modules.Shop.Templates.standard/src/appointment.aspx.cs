/*
 * Serves a service appointment form for one shop and also acts as the endpoint the form posts its
 * actions to. A request that carries act in the query string is handled as an action:
 * sendmobilevfycode texts a new verification code to the posted mobile number, and save validates
 * the posted form, checks that code and adds an appointment. Either way the result goes out
 * through ResponseOk or ResponseError, and the normal page setup is skipped. Without act, the page
 * loads the shop named by shopCode, pre-fills tomorrow's date and puts the shop code in a hidden
 * field that Save later reads back.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using BasePage = PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Appointment;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.Membershop.API;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class appointment : BasePage
    {
        /// <summary>
        /// Public so the page markup can read the shop. It is set only on the first non-postback
        /// load and inside Save.
        /// </summary>
        public ShopInfo shopInfo;

        /// <summary>
        /// Shop code from the query string, used only while setting up the form. Save reads the
        /// hidden field instead.
        /// </summary>
        private string shopCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!String.IsNullOrEmpty(act))
            {
                // Actions are compared in lower case, so act=Save and act=save both reach the save
                // branch.
                act = act.ToLower();
                bool successful = false;
                string errorInfo = null;
                string bizNo = null;

                switch (act)
                {
                    case "sendmobilevfycode":
                        successful = this.SendMobileVfyCode(out errorInfo);
                        break;

                    case "save":
                        successful = this.Save(out errorInfo, out bizNo);
                        break;
                }

                // An unrecognised act leaves successful false and errorInfo null, so the fallback
                // message below names the act value.
                if (successful == true)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (String.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                // Returning here skips the form setup below, so action requests never load the
                // shop through shopCode.
                return;
            }

            this.shopCode = context.GetStringFromQueryString("shopCode");

            // Setup runs only on the first request. On a postback the text box keeps the value
            // that was posted.
            if (!this.Page.IsPostBack)
            {
                // The default is tomorrow so that it passes Save's check against the current time.
                // For example, a page opened at 15:00 defaults to midnight of the next day, which
                // is still later than DateTime.Now.
                this.txtAppointmentDate.Text = DateHelper.GetShortDateString(DateTime.Today.AddDays(1));

                this.shopInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetEntity(shopCode);
                // A null result and an entity with an empty Shop_Code both count as missing, and
                // Response.End stops the page before the hidden field is set.
                if (this.shopInfo == null || String.IsNullOrEmpty(this.shopInfo.Shop_Code))
                {
                    Response.Write("该门店不存在或已删除！");
                    Response.End();
                }
                // Save takes the shop from this hidden field rather than from the query string.
                this.hfShopCode.Value = shopCode;
            }
        }

        #region sendmobilevfycode
        /// <summary>
        /// Validates the posted mobile number, creates a new code and posts both to the configured
        /// SMS interface page. It returns true only when that post succeeds; otherwise errorInfo
        /// carries the reason.
        /// </summary>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = String.Empty;

            string mobileNo = null;
            try
            {
                mobileNo = Request.Form["txtMobileNo"];
                if (String.IsNullOrEmpty(mobileNo))
                {
                    // The 01| prefix marks input errors here and in Save, while messages built
                    // from exceptions carry no prefix.
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }
                if (DataValidator.IsMobile(mobileNo) != true)
                {
                    errorInfo = "01|手机号格式错误!";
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
                string outInfoMSG = null;
                string mobileVfyCode = MobileVerificationCode.GetNewVerificationCode();

                string smsInterfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                string smsInterfaceURL = SMSInterface.GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;
                string baseURL = Request.Url.ToString().Replace(Request.RawUrl, "");
                smsInterfaceURL = baseURL + smsInterfaceURL;

                Dictionary<string, string> parms = new Dictionary<string, string>();
                // biztype 3 is the same value Save passes to CheckVerificationCode, so the two
                // must change together.
                parms.Add("biztype", "3");
                parms.Add("mobileno", mobileNo);
                parms.Add("vfycode", mobileVfyCode);

                // On failure the message from the SMS call is returned unchanged as errorInfo.
                if (SMS.PostToSMSInterface(smsInterfaceURL, parms, out outInfoMSG) == false)
                {
                    errorInfo = outInfoMSG;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Save

        /// <summary>
        /// Builds a ServiceAppointmentInfo from the posted form, checks the mobile number and date,
        /// verifies the SMS code and then adds the record. bizNo is always returned empty.
        /// </summary>
        private bool Save(out string errorInfo, out string bizNo)
        {
            errorInfo = String.Empty;
            bizNo = String.Empty;

            ServiceAppointmentInfo serviceAppointment = new ServiceAppointmentInfo();
            string shopCode = Request.Form["hfShopCode"];
            // If the hidden field names no existing shop, reading Shop_Code below throws, and the
            // catch turns that into a validation failure message.
            this.shopInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetEntity(shopCode);
            string mobileNo = null;
            string mobileVfyCode = null;
            // This is never assigned, so Add always receives null for the charge items.
            List<ChargeItemInfo> chargeItemDataList = null;
            try
            {
                mobileNo = Request.Form["txtMobileNo"];
                mobileVfyCode = Request.Form["txtMobileVerificationCode"];

                serviceAppointment.Shop_Code = this.shopInfo.Shop_Code;
                serviceAppointment.Shop_Name = this.shopInfo.Shop_Name;
                serviceAppointment.MobileNo = mobileNo;
                try
                {
                    // Posted form keys for server controls use $ where ClientID uses _, so the
                    // replace rebuilds the key. A value that cannot be parsed returns an input
                    // error.
                    serviceAppointment.Appointment_Date = DateTime.Parse(Request.Form[txtAppointmentDate.ClientID.Replace("_", "$")]);
                }
                catch
                {
                    errorInfo = "01|预约日期格式无效！";
                    return false;
                }
                // A new appointment starts with a zero amount, blank confirm and Cx operator
                // fields, and Cx_Date set to DateHelper.NULL_DATE.
                serviceAppointment.PayAmount = 0.0M;
                serviceAppointment.Order_Date = DateTime.Now;
                serviceAppointment.OrderMan_Type = ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d");
                // The remark is HTML-encoded before it is stored, so it is saved already escaped.
                serviceAppointment.Customer_Remark = Server.HtmlEncode(Request.Form[txtCustomerRemark.ClientID.Replace("_", "$")]);
                serviceAppointment.Confirm_Operator_Code = String.Empty;
                serviceAppointment.Confirm_Operator_Name = String.Empty;
                serviceAppointment.Is_PromiseKeeped = "0";
                serviceAppointment.Status = ((int)PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.NewAppointment).ToString("d");
                serviceAppointment.Cx_Date = DateHelper.NULL_DATE;
                serviceAppointment.Cx_Operator_Code = String.Empty;
                serviceAppointment.Cx_Operator_Name = String.Empty;
                serviceAppointment.Cx_Operator_Type = String.Empty;
                serviceAppointment.Cx_Reason = String.Empty;

                // Only emptiness is checked here; the number's format is not.
                if (String.IsNullOrEmpty(serviceAppointment.MobileNo))
                {
                    errorInfo = "01|手机号不能为空!"; return false;
                }
                // The date is compared with the current time, not with today's date. A posted date
                // of today parses to midnight, which is earlier than now and is therefore
                // rejected.
                if (serviceAppointment.Appointment_Date < DateTime.Now)
                {
                    errorInfo = "01|预约日期不能小于当前日期!"; return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //校验手机验证码
                string checkVfyCodeErrorInfo = null;
                // Business type 3 must match the biztype sent in SendMobileVfyCode. The detailed
                // reason in checkVfyCodeErrorInfo is dropped in favour of a general input error.
                if (MobileVerificationCode.CheckVerificationCode("3", mobileNo, mobileVfyCode, out checkVfyCodeErrorInfo) == false)
                {
                    errorInfo = "01|手机验证码无效！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            try
            {
                ServiceAppointment serviceAppointmentBN = new ServiceAppointment();
                int successCount = 0;
                int failCount = 0;
                // Add reports its outcome through the ref counters, and the save counts as
                // successful only if successCount ends above zero.
                serviceAppointmentBN.Add(serviceAppointment, chargeItemDataList, ref successCount, ref failCount);
                if (successCount > 0)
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

        #endregion
    }
}

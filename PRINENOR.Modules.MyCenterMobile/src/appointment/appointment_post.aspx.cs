/*
 * Lets a signed-in member book one service item. A request with a non-empty act query value is an
 * AJAX call: "save" runs Save, which reads the posted form fields into a ServiceAppointmentInfo,
 * validates them and passes the record to ServiceAppointment.Add, and the page answers through
 * ResponseOk or ResponseError. Without act, the page renders the form. It checks the itemID query
 * value, loads the charge item, lists the enabled shops and prefills the mobile number, a date and
 * a hidden item id, all of which Save later reads back from the post.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Appointment;
using PRINENOR.Modules.Membershop.Core.Models.Appointment;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class appointment_post : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        public MemberBasicInfo memberInfo;
        public ChargeItemInfo itemInfo = new ChargeItemInfo();

        private int itemID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Any non-empty act puts the request in AJAX mode. Lowercasing act first makes "Save"
            // and "SAVE" match too.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))     //For AJAX POST
            {
                act = act.ToLower();
                bool ifAjaxResulted = false;
                string errorInfo = null;
                string bizNo = null;

                switch (act)
                {
                    case "save":
                        ifAjaxResulted = Save(out errorInfo, out bizNo); 
                        break;
                }

                if (ifAjaxResulted)
                    this.ResponseOk();
                else
                {
                    // Only an unknown act gets the generic message, for example act=delete gives
                    // "未知的参数值：act=delete". A failed save keeps the errorInfo that Save set.
                    if (act != "save")
                        errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                }
                // Returning here keeps an AJAX request from running the form setup below.
                return;
            }

            itemID = context.GetIntFromQueryString("itemID");
            // A value of -1 is rejected on every non-AJAX request, postbacks included, before any
            // lookup is made.
            if (itemID == -1)
            {
                Response.Write("参数[itemID]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //获取实体
                itemInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetEntity(itemID);
                if (itemInfo == null || itemInfo.RID == 0)
                {
                    Response.Write("该项目不存在或已删除！");
                    Response.End();
                }

                //获取门店
                PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shopBiz = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();
                // Lists only shops whose Status equals Enabled's numeric value, in Shop_Code
                // order. The shop code is the option value that Save reads back.
                ddlShops.DataSource = shopBiz.GetDataList("Status='" + DictDataStatus.Enabled.ToString("d") + "'", "Shop_Code ASC");
                ddlShops.DataTextField = "Shop_Name";
                ddlShops.DataValueField = "Shop_Code";
                ddlShops.DataBind();

                memberInfo = Member.GetEntity(this.MemberID);
                txtMobileNo.Text = memberInfo.MobileNo;
                // Defaults to tomorrow at 00:00 in yyyy-MM-dd HH:mm form, which passes the later
                // check that the date is not in the past.
                txtAppointmentDate.Text = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm");
                // Save takes the item id from this hidden field, not from the query string.
                hfItemID.Value = this.itemInfo.RID.ToString();
            }
        }

        /// <summary>
        /// Returns true only when Add succeeds. Every failure sets errorInfo and returns false, and
        /// most messages carry a "01|" prefix. bizNo is always left empty.
        /// </summary>
        private bool Save(out string errorInfo, out string bizNo)
        {
            errorInfo = string.Empty;
            bizNo = string.Empty;

            ServiceAppointmentInfo info = new ServiceAppointmentInfo();
            try
            {
                this.memberInfo = Member.GetEntity(this.MemberID);
            }
            catch (Exception)
            {
                errorInfo = "01|读取会员信息失败！";
                return false;
            }
            
            List<ChargeItemInfo> itemList = null;

            try
            {
                //读取表单参数
                info.Shop_Code = this.Request.Form[ddlShops.ClientID.Replace("_", "$")];
                // Copies the shop name onto the appointment. Any exception from this lookup is
                // caught by the outer catch.
                info.Shop_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop().GetEntity(info.Shop_Code).Shop_Name;
                info.CardNo = memberInfo.CardNo;
                info.MemberID = this.MemberID;
                info.Member_Name = this.memberInfo.MemberName;
                info.Sex = this.memberInfo.Sex;

                // The mobile number and the remark are HTML-encoded before they are stored.
                info.MobileNo = Server.HtmlEncode(Request.Form[txtMobileNo.ClientID.Replace("_", "$")]);
                try
                {
                    // A parse failure gets its own date message here, instead of the generic
                    // message from the outer catch.
                    info.Appointment_Date = DateTime.Parse(Request.Form[txtAppointmentDate.ClientID.Replace("_", "$")]);
                }
                catch
                {
                    errorInfo = "01|预约日期格式无效！";
                    return false;
                }
                info.PayAmount = 0.0M;
                info.Order_Date = DateTime.Now;
                info.OrderMan_Code = memberInfo.MemberID;
                info.OrderMan_Name = memberInfo.MemberName;
                info.OrderMan_Type = ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d");
                info.Customer_Remark = Server.HtmlEncode(this.Request.Form[txtCustomerRemark.ClientID.Replace("_", "$")]);

                info.Confirm_Operator_Code = string.Empty;
                info.Confirm_Operator_Name = string.Empty;
                // A new appointment starts as NewAppointment, marked as promise not kept, with no
                // confirming operator.
                info.Is_PromiseKeeped = YesNo.No.ToString("d");
                info.Status = PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.NewAppointment.ToString("d");

                //失约信息初始化
                info.Cx_Date = DateHelper.NULL_DATE;
                info.Cx_Operator_Code = string.Empty;
                info.Cx_Operator_Name = string.Empty;
                info.Cx_Operator_Type = string.Empty;
                info.Cx_Reason = string.Empty;

                //初始化
                itemList = new List<ChargeItemInfo>();

                // int.Parse throws on a missing or non-numeric value, and the outer catch turns
                // that into a "数据赋值及校验失败" message.
                string sItemID = this.Request.Form["hfItemID"];
                //获取消费项目信息
                this.itemInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetEntity(int.Parse(sItemID));
                if (itemInfo == null || itemInfo.RID == 0)
                {
                    errorInfo = "01|该项目不存在或已经删除!";
                    return false;
                }
                info.Item_Type = itemInfo.Item_Type;
                info.Item_Category = itemInfo.Category_Code;
                info.Item_Code = itemInfo.Item_Code;
                info.Item_Name = itemInfo.Item_Name;
                itemList.Add(itemInfo);

                // These checks run after all fields are filled, so their order decides which
                // message the member sees first.
                if (string.IsNullOrEmpty(info.Member_Name))
                {
                    errorInfo = "01|预约人不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(info.MobileNo))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }

                // Compares against the current time, not just the date, so a time earlier today
                // also fails.
                if (info.Appointment_Date < DateTime.Now)
                {
                    errorInfo = "01|预约日期不能小于当前日期!";
                    return false;
                }

                if (itemList.Count == 0)
                {
                    errorInfo = "01|请选择预约项目!";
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
                //增加数据
                ServiceAppointment biz = new ServiceAppointment();
                string addError = null;
                 // Add reports its own error text through addError, and that text is passed back
                 // unchanged.
                 if (biz.Add(info, out addError))
                     return true;

                errorInfo = addError;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

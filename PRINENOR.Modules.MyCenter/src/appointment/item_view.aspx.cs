/*
 * Lets a member book an appointment for one service item. A normal request reads itemID, ends the
 * response when the value is invalid, the item is missing or it does not take appointments, and
 * otherwise fills the hidden fields, shop list, mobile number and a default date. An act=save call
 * runs Save, which rebuilds the form field names from control ClientIDs, reads the posted values
 * and builds a new appointment. It validates that appointment and passes it to
 * ServiceAppointment.Add, then replies through ResponseOk or ResponseError and returns before the
 * page logic below.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Appointment;
using PRINENOR.Modules.Membershop.Core.Business.Appointment;
using PRINENOR.BizComponents.CommonEntities.Enums.BasicData;
using System.Collections.Generic;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
namespace PRINENOR.Modules.MyCenter.appointment
{
    public class item_view : PRINENOR.Modules.MyCenter.WebBase.BasePage_Edit
    {

        /// <summary>
        /// 项目信息
        /// </summary>
        public ChargeItemInfo itemInfo = new ChargeItemInfo();
        /// <summary>
        /// 会员信息
        /// </summary>
        public MemberBasicInfo memberInfo=null;

        

        private int itemID;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.WebControls.DropDownList ddlShops;
        protected PRINENOR.Controls.TextBox txtAppointmentDate;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected PRINENOR.Controls.TextBox txtCustomerRemark;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfItemName;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing makes the act match case-insensitive, so "Save" also reaches the
                // save case.
                act = act.ToLower();
                bool isOk = false;

                string bizNo = null;
                string result = null;

                switch (act)
                {
                    
                    //保存
                    case "save":    
                        isOk = this.Save(out result,out bizNo);
                        break;


                }

                if (isOk)
                {
                    //返回成功信息
                    base.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        result = "未知的参数值：act=" + act;
                    }
                    base.ResponseError(result);
                }

                return;

                
            }


            //项目编号读取
            itemID = context.GetIntFromQueryString("itemID");    //确切知道其值一定是整数的检查方式：如果非整数，返回-1
            // Ending the response stops the item lookup from running with an invalid ID.
            if (itemID == -1)
            {
                Response.Write("参数[itemID]的值无效！");
                Response.End();
            }

             if (!Page.IsPostBack)
            {
                itemInfo = ChargeItem.GetEntity(itemID);
                if (itemInfo == null || itemInfo.RID == 0)
                {
                    Response.Write("该项目不存在或已删除！");
                    Response.End();
                }

                // Is_Support_Appointment must equal YesNo.Yes as its decimal text; any other value
                // blocks booking.
                if (itemInfo.Is_Support_Appointment != YesNo.Yes.ToString("d"))
                {
                    Response.Write("该项目不支持预约！");
                    Response.End();
                }

                //设置隐藏域值
                hfKey.Value = itemID.ToString();
                hfItemName.Value = itemInfo.Item_Name;

                //绑定门店
                ddlShops.DataSource = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetDataList("Status='"+DictDataStatus.Normal.ToString("d")+"'", "Shop_Code ASC");
                // Shop_Name is shown and Shop_Code is posted, and Save looks the name up again
                // from that code.
                ddlShops.DataTextField = "Shop_Name";
                ddlShops.DataValueField = "Shop_Code";
                ddlShops.DataBind();

                //绑定会员信息
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(base.MemberID);
                txtMobileNo.Text = memberInfo.MobileNo;
                // The default is midnight at the start of tomorrow, e.g. "yyyy-MM-dd 00:00", which
                // passes the future-date check in Save.
                txtAppointmentDate.Text = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm");
                
                
            }


        }

       
        private bool Save(out string errorInfo,out string bizNo)
        {
            errorInfo = string.Empty;
            bizNo = string.Empty;

            ServiceAppointmentInfo entityNew = new ServiceAppointmentInfo();

            //校验，读取会员信息
            try
            {
                // The member is read again because field values set during an earlier request are
                // not kept on this one.
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(base.MemberID);
            }
            catch (Exception ex)
            {
                errorInfo = "01|读取会员信息失败！";
                return false;
            }

            int itemID;
            //校验，取项目值
            try
            {
                // A ClientID uses '_' where the posted field name uses '$', e.g.
                // "ctl00_main_hfKey" becomes "ctl00$main$hfKey"; an underscore in a control's own
                // ID would also be replaced, so these IDs must not contain one.
                itemID = int.Parse(Request.Form[hfKey.ClientID.Replace("_", "$")]);
                // If GetEntity returns null, reading itemInfo below throws, and the outer catch
                // reports the error as a failure to assign and check the data.
                itemInfo = ChargeItem.GetEntity(itemID);
            }
            catch (Exception ex)
            {

                errorInfo = "01|读取项目信息失败！";
                return false;
            }

            List<ChargeItemInfo> listSelectedItems = null;
            //指定值
            try
            {
                entityNew.Shop_Code =Request.Form[ddlShops.ClientID.Replace("_", "$")];
                // The shop name comes from a fresh lookup of the posted code, not from the posted
                // text.
                entityNew.Shop_Name = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetEntity(entityNew.Shop_Code).Shop_Name;
                entityNew.CardNo = memberInfo.CardNo;
                entityNew.MemberID = base.MemberID;
                entityNew.Member_Name = memberInfo.MemberName;
                entityNew.Sex = memberInfo.Sex;
                // The mobile number and remark are HTML-encoded before storage, and the emptiness
                // check below sees the encoded value.
                entityNew.MobileNo = Server.HtmlEncode(Request.Form[txtMobileNo.ClientID.Replace("_", "$")]);
                entityNew.Item_Type = itemInfo.Item_Type;
                entityNew.Item_Category = itemInfo.Category_Code;
                entityNew.Item_Code = itemInfo.Item_Code;
                entityNew.Item_Name = itemInfo.Item_Name;
                try
                {
                    // DateTime.Parse uses the current culture, and a value that fails to parse is
                    // reported as an invalid appointment date.
                    entityNew.Appointment_Date = DateTime.Parse(Request.Form[txtAppointmentDate.ClientID.Replace("_", "$")]);
                }
                catch
                {
                    errorInfo = "01|预约日期格式无效！";
                    return false;
                }
                // A new appointment starts unpaid, with Is_PromiseKeeped "0", the NewAppointment
                // status and blank confirmation and cancellation fields.
                entityNew.PayAmount = 0.0M;
                entityNew.Order_Date =DateTime.Now;
                entityNew.OrderMan_Code=memberInfo.MemberID;
                entityNew.OrderMan_Name=memberInfo.MemberName;
                entityNew.OrderMan_Type = OperatorType.Member.ToString("d");
                entityNew.Customer_Remark = Server.HtmlEncode(Request.Form[txtCustomerRemark.ClientID.Replace("_", "$")]);
                entityNew.Confirm_Operator_Code = string.Empty;
                entityNew.Confirm_Operator_Name = string.Empty;
                entityNew.Is_PromiseKeeped = "0";
                entityNew.Status = PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.NewAppointment.ToString("d");
                entityNew.Cx_Date = DateHelper.NULL_DATE;
                entityNew.Cx_Operator_Code = string.Empty;
                entityNew.Cx_Operator_Name = string.Empty;
                entityNew.Cx_Operator_Type = string.Empty;
                entityNew.Cx_Reason = string.Empty;

                listSelectedItems = new List<ChargeItemInfo>();
                // The list holds only the item read from hfKey.
                listSelectedItems.Add(itemInfo);

                #region 校验

                if (string.IsNullOrEmpty(entityNew.Member_Name))
                {
                    errorInfo = "01|预约人不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(entityNew.MobileNo))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }

                // The time is compared with the server clock, so a slot earlier than now, even
                // earlier today, is refused.
                if (entityNew.Appointment_Date < DateTime.Now)
                {
                    errorInfo = "01|预约日期不能小于当前日期!";
                    return false;
                }

                if (listSelectedItems.Count == 0)
                {
                    errorInfo = "01|请选择预约项目!";
                    return false;
                }

                #endregion

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            



            ServiceAppointment funcBiz;

            try
            {
                funcBiz = new ServiceAppointment();

                string msg = null;
                // ServiceAppointment.Add returns its failure text through msg, which becomes the
                // error reply.
                bool isOk = funcBiz.Add(entityNew, out msg);

                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = msg;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

/*
 * Books a service appointment for a member at the current shop, and also answers script requests
 * chosen by the "act" query value. With act=add, Page_Load calls Add, which fills a
 * ServiceAppointmentInfo from posted form fields, reads the member's sex through the member API
 * and builds the list of charge items picked on the page. It then validates everything and passes
 * the entity and the items to the business layer. With an act containing "getItems", GetItems
 * returns a "count|table|hint" string of up to 50 bookable service items. Its hidden inputs use
 * the same names that Add later reads from the form. With no act, the page renders normally and
 * pre-fills the appointment date.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using PRINENOR.Controls;
using PRINENOR.Utils;

using Enums = PRINENOR.Modules.Membershop.Core.Enums;
using Models = PRINENOR.Modules.Membershop.Core.Models;
using Business = PRINENOR.Modules.Membershop.Core.Business;

using Config = PRINENOR.FX.Core.Config;
using Entities = PRINENOR.BizComponents.SystemBasic.Entities;
using bizEnums = PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using bizModels = PRINENOR.BizComponents.SystemBasic.Entities.Models;
using API = PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.appointment
{
    /// <summary>
    /// 服务预约新增页
    /// </summary>
    public partial class service_appointment_add : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act is handled here as a script request and the method returns, so
            // normal page rendering below happens only when act is absent.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isSucceed = false; string bizNo = null; string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isSucceed = Add(out bizNo, out errorInfo);
                        break;
                    default:
                        // This is a substring match, so any act containing "getItems" lands here.
                        // Response.End stops the request, so the success or error reply below is
                        // never written for it.
                        if (act.IndexOf("getItems") != -1)
                        {
                            // The keywords go through
                            // SecurityHelper.FiltrateSqlInjectionCharacters before GetItems
                            // splices them into its filter text.
                            string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                            Response.Write(GetItems(keywords));
                            Response.End();
                        }
                        break;
                }
                if (isSucceed)
                {
                    // The client splits the reply on "|". Add only ever sets bizNo to
                    // string.Empty, so a successful add replies with just "ok|".
                    Response.Write("ok|" + bizNo);
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            if (!Page.IsPostBack)
            {
                // Today has a zero time part, so the box shows tomorrow's date with "00:00". This
                // runs only on the first request, so a posted value is never overwritten.
                this.txtAppointmentDate.Text = System.DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm");
            }
        }

            #region Private Method

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>新增成功返回真，否则返回假</returns>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both out values are set first, so every early return below hands back defined
            // strings.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            Models.Appointment.ServiceAppointmentInfo entity = new Models.Appointment.ServiceAppointmentInfo();
            List<bizModels.ChargeItemInfo> items = null;

            #region 数据赋值及校验

            try
            {
                entity.Shop_Code = base.ShopCode;
                entity.Shop_Name = base.ShopName;

                // The member's identity comes from hidden fields that the page fills when a member
                // is picked, not from server controls.
                entity.Member_Name = Request.Form["hfMemberName"];
                entity.MemberID = Request.Form["hfMemberID"];
                entity.CardNo = Request.Form["hfCardNo"];
                entity.MobileNo = Request.Form["hfMobileNo"];

                #region 获取性别

                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = null;
                try
                {
                    // A failed lookup ends the add with an "01|" message. Messages from this
                    // validation block carry that prefix; those from the outer catch and from the
                    // save step do not.
                    memberInfo = API.Member.GetEntity(entity.MemberID);
                }
                catch (Exception)
                {
                    errorInfo = "01|读取会员信息失败！";
                    return false;
                }
                entity.Sex = memberInfo.Sex;

                #endregion

                try
                {
                    // DateTime.Parse uses the current culture. Any parse failure, including a
                    // missing field, returns the date-format message.
                    entity.Appointment_Date = System.DateTime.Parse(Request.Form["txtAppointmentDate"]);
                }
                catch
                {
                    errorInfo = "01|预约日期格式无效！";
                    return false;
                }
                // No payment is taken at booking, so the pay type fields are blank and the amount
                // is zero.
                entity.PayType_Code = string.Empty;
                entity.PayType_Name = string.Empty;
                entity.PayAmount = 0.0M;

                entity.Order_Date = System.DateTime.Now;
                entity.OrderMan_Code = EmployeeID;
                entity.OrderMan_Name = EmployeeName;
                entity.OrderMan_Type = ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Shop).ToString("d");
                entity.Customer_Remark = Server.HtmlEncode(Request.Form["txtRemark"]);

                // The record is created already Confirmed, with the current employee as confirmer
                // and Is_PromiseKeeped set to "0".
                entity.Confirm_Operator_Code = EmployeeID;
                entity.Confirm_Operator_Name = this.EmployeeName;
                entity.Is_PromiseKeeped = "0";
                entity.Status = ((int)Enums.ServiceAppointment.AppointmentStatus.Confirmed).ToString("d");

                // Cancellation fields start empty, with Cx_Date set to DateHelper.NULL_DATE
                // instead of a real date.
                entity.Cx_Date = DateHelper.NULL_DATE;
                entity.Cx_Operator_Code = string.Empty;
                entity.Cx_Operator_Name = string.Empty;
                entity.Cx_Operator_Type = string.Empty;
                entity.Cx_Reason = string.Empty;

                #region 明细数据校验

                //no item picked: none of its fields is posted
                string sItemType = Request.Form["hfItemType"] ?? string.Empty;
                string sItemCategory = Request.Form["hfItemCategory"] ?? string.Empty;
                string sItemName = Request.Form["hfItemName"] ?? string.Empty;
                string sItemCode = Request.Form["hfItemCode"] ?? string.Empty;
                // The four lists are parallel comma-separated values, one entry per picked item,
                // matched by index. ASP.NET joins repeated form keys with commas, which is why
                // they are split on ','.
                string[] arrItemTypes = sItemType.Split(',');       //项目类型数组
                string[] arrItemCategorys = sItemCategory.Split(',');//项目类别
                // Only the names drop empty entries, so the loop count comes from the names. With
                // nothing posted, "".Split gives an empty array, the loop is skipped and items
                // stays null. Names "A,B" with types "1,1" give two items.
                string[] arrItemNames = sItemName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);       //项目名称数组
                string[] arrItemCodes = sItemCode.Split(',');       //项目编码数组
                bizModels.ChargeItemInfo item = null;

                for (int i = 0; i < arrItemNames.Length; i++)
                {
                    #region 给项目赋值，并加入集合
                    // If another list has fewer entries than the names, this indexing throws, and
                    // the outer catch returns its "数据赋值及校验失败" message.
                    string itemType = arrItemTypes[i];
                    string category = arrItemCategorys[i];
                    string itemName = arrItemNames[i];
                    string itemCode = arrItemCodes[i];
                    item = new bizModels.ChargeItemInfo();
                    item.Item_Type = itemType;
                    item.Category_Code = category;
                    item.Item_Name = itemName;
                    item.Item_Code = itemCode;
                    // The list is created only when there is a first item, which is why the check
                    // further down tests for both null and zero.
                    if (items == null) items = new List<bizModels.ChargeItemInfo>();
                    items.Add(item);
                    #endregion
                }

                // The checks run in order and return on the first failure, so only one message
                // reaches the client.
                if (string.IsNullOrEmpty(entity.Member_Name))
                {
                    errorInfo = "01|预约人不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(entity.MobileNo))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }

                // This compares against the current time, not just the date. A time earlier today
                // fails, while the default of tomorrow at 00:00 passes until midnight.
                if (entity.Appointment_Date < System.DateTime.Now)
                {
                    errorInfo = "01|预约日期不能小于当前日期!";
                    return false;
                }

                if (items == null || items.Count.Equals(0))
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

            #endregion

            #region 新增
            try
            {
                Business.Appointment.ServiceAppointment bll = new Business.Appointment.ServiceAppointment();
                int affectedCnt = 0;
                int calculateResult = 0;
                // Business.Appointment.ServiceAppointment.Add reports through affectedCnt. A count
                // of zero is treated as a duplicate booking rather than an exception.
                bll.Add(entity, items, out affectedCnt, out calculateResult);
                if (affectedCnt > 0)
                {
                    return true;
                }
                else
                {
                    errorInfo = "请确认是否已经存在重复的预约记录！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }

        #endregion

        #region 获取项目目录

        /// <summary>
        /// 获取项目目录
        /// </summary>
        /// <param name="keywords">关键词</param>
        /// <returns>项目清单</returns>
        private string GetItems(string keywords)
        {
            Business.Basic.ChargeItem business = new Business.Basic.ChargeItem();
            // The filter matches rows with normal status and the service item type that allow
            // appointments, for the current shop or Shop_Code '000'. Enum values are written as
            // their numeric strings.
            string sqlWhere = "Status='" + ((int)BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("D")
                            + "' AND Item_Type='" + ((int)bizEnums.ChargeItem.ItemType.ServiceItem).ToString("d")
                            + "' AND (Shop_Code='" + base.ShopCode + "' OR Shop_Code='000') "
                            + "AND Is_Support_Appointment='" + ((int)BizComponents.CommonEntities.Enums.YesNo.Yes).ToString("d") + "'";
            if (!string.IsNullOrEmpty(keywords))
            {
                // The keyword is matched as a substring against name, code and input code. For
                // example, "ab" matches an Item_Code of "XAB1" only where the column's collation
                // ignores case.
                sqlWhere += " AND (Item_Name LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
            }
            int topX = 50;//最多显示50记录
            // At most 50 rows are returned, in ascending RID order, which is why the hint tells
            // users to search by keyword.
            DataTable dt = business.GetTopXDataList(topX, sqlWhere, "RID ASC");
            int cnt = dt.Rows.Count;

            StringBuilder html = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                html.Append("<table class='listTable' width='99%' border='0' cellspacing='0' celpadding='3'>");
                html.Append("<thead>");
                html.Append("<td width='30'>类型</td>");
                html.Append("<td width='120' style='text-align:center;'>项目编码</td>");
                html.Append("<td>项目名称</td>");
                html.Append("<td width='50'>单位</td>");
                html.Append("<td width='50'>单价</td>");
                html.Append("</thead>");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow item = dt.Rows[i];
                    string sItemType = item["Item_Type"].ToString();
                    string sCategory = item["Category_Code"].ToString();
                    string sItemCode = item["Item_Code"].ToString();
                    string sItemName = item["Item_Name"].ToString();
                    string sUnit = item["Unit"].ToString();
                    string sIsSpecEnabled = item["Is_Spec_Enabled"].ToString();
                    decimal price = Convert.ToDecimal(item["Price"]);
                    // F2 always gives two decimals, so a price of 12.5 shows as "12.50".
                    string sPrice = price.ToString("F2");

                    // Each row is wired to the SmartDropDownList mouse handlers on the page;
                    // mousedown is the event that picks the row.
                    html.Append("<tr onmouseover='ObvaLinSmartDropDownList_DataItem_MouseOverHandler(this);' onmouseout='ObvaLinSmartDropDownList_DataItem_MouseOutHandler(this);' onmousedown='ObvaLinSmartDropDownList_DataItem_MouseDownHandler(this);' >");

                    html.Append("<td align='center'>");
                    html.Append(bizEnums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(sItemType));
                    // These hidden inputs share their names with the form keys that Add reads,
                    // carrying type and category alongside the visible code and name.
                    html.Append("<input type='hidden' name='hfItemType' value='" + sItemType + "' />");
                    html.Append("<input type='hidden' name='hfItemCategory' value='" + sCategory + "' />");
                    html.Append("<input type='hidden' name='hfIsSpecEnabled' value='" + sIsSpecEnabled + "' />");
                    html.Append("</td>");

                    html.Append("<td align='center'>");
                    html.Append(sItemCode);
                    html.Append("</td>");

                    html.Append("<td align='left'>");
                    html.Append(sItemName);
                    html.Append("</td>");

                    html.Append("<td align='center'>");
                    html.Append(sUnit);
                    html.Append("</td>");

                    html.Append("<td align='center'>");
                    html.Append(sPrice);
                    html.Append("</td>");

                    html.Append("</tr>");
                }
                html.Append("</table>");
            }
            // The reply is "count|table|hint". With zero rows the table part is empty, giving
            // "0||" followed by the hint.
            return cnt + "|" + html.ToString() + "|" + "默认只显示前" + topX.ToString() + "条数据，请输入关键词检索更多！";
        }

        #endregion
    }
}

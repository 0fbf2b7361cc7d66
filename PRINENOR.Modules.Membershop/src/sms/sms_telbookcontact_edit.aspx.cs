/*
 * Serves a page that shows a phone-book contact form and also takes its AJAX submissions. When the
 * query string has a non-empty act, Page_Load sends add to Add and update to Update. Each of these
 * reads the posted fields, HTML-encodes the text, checks that name and mobile number are present
 * and saves through the SMSTelBookContact object. The page then answers with ResponseOk or
 * ResponseError and stops. Without act, a rid query value sets editMode to 1. On first load the
 * category list is filled before the stored contact is bound, so the saved category can be
 * selected, and the record key goes back to Update in the hfKey hidden field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Enums.SMS;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.sms
{
    public partial class sms_telbookcontact_edit : BasePage_Edit
    {
        #region 外继变量
        /// <summary>
        /// editMode: 1-编辑 0-添加
        /// </summary>
        public int editMode;
        /// <summary>
        /// 联系人模型
        /// </summary>
        public SMSTelBookContactInfo contactInfo = new SMSTelBookContactInfo();
        #endregion

        #region 私有变量
        /// <summary>
        /// Business object used by Page_Load, Add and Update for reading and writing contacts.
        /// </summary>
        SMSTelBookContact contact = new SMSTelBookContact();
        /// <summary>
        /// Record id from the rid query value; the code treats -1 as no id given, which leaves the
        /// page in add mode.
        /// </summary>
        private int RID;
        #endregion
        #region 页面事件
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 要求返回
            // A non-empty act marks a submission rather than a page view; it is lowercased first,
            // so act=UPDATE also matches.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool isOk = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":/* 添加 */
                        isOk = Add(out errorInfo);
                        break;
                    case "update":/* 更新 */
                        isOk = Update(out errorInfo);
                        break;
                    default:
                        break;
                }

                // Both outcomes return, so a submission never reaches the form-binding code below.
                if (isOk)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // Add and Update both set errorInfo before returning, so only an unmatched act
                    // reaches this message; for example act=delete is answered with
                    // "未知的参数值：act=delete".
                    if (act != "add" && act != "update")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                    return;
                }
            }
            #endregion
            #region 判断是否带参数
            // Read only when act is absent, because every submission has already returned above.
            RID = context.GetIntFromQueryString("rid");
            if (RID != -1)
            {
                editMode = 1;
            }

            #endregion
            // Controls are filled only on the first request; on postback they keep their state,
            // and running LoadCategories again would add every item twice.
            if (!Page.IsPostBack)
            {
                #region  加载所有分类
                // Categories must be loaded before binding, because the FindByValue call below
                // looks up the saved code among these items.
                LoadCategories();
                #endregion
                #region 绑定数据
                if (editMode == 1)
                {
                    contactInfo = contact.GetEntity(RID);
                    // A returned model with RID 0 means the record was not found; Response.End
                    // stops the page after writing the message.
                    if (contactInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    
                    // Text fields are stored HTML-encoded by Add and Update, so they are decoded
                    // back before editing.
                    txtContactName.Text = StringHelper.HtmlDecode(contactInfo.Contact_Name);
                    txtInputCode.Text = StringHelper.HtmlDecode(contactInfo.Input_Code);
                    // FindByValue returns null when the saved code is not in the list, for example
                    // a disabled category. The resulting exception is swallowed, and the list is
                    // left with no item chosen after ClearSelection.
                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(contactInfo.Category_Code).Selected = true;
                    }
                    catch
                    {
                    }
                    txtMobileNo.Text = contactInfo.MobileNo;
                    txtRemark.Text = StringHelper.HtmlDecode(contactInfo.Remark);
                    // Update later reads the record id from this hidden field, not from the rid
                    // query value.
                    hfKey.Value = contactInfo.RID.ToString();
                }


                #endregion
            }
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 加载所有分类
        /// </summary>
        public void LoadCategories()
        {
            // The blank first item has an empty value, so a contact can be saved without a
            // category.
            ddlCategory.Items.Add(new ListItem("", ""));

            SMSTelBookContactCategory cat = new SMSTelBookContactCategory();
            // Lists enabled categories whose Shop_Code is either '000' or the current shop,
            // ordered by Category_Code.
            DataTable dt = cat.GetDataList("(Shop_Code='000' OR Shop_Code='" + ShopCode + "') AND Status='" + ((int)SMSTelBookContactCategoryStatus.Enabled).ToString("d") + "'", "Category_Code ASC");

            string catCode;
            string catName;
            foreach (DataRow dr in dt.Rows)
            {
                catCode = dr["Category_Code"].ToString();
                catName = dr["Category_Name"].ToString();
                ddlCategory.Items.Add(new ListItem(catName, catCode));
            }
        }

        /// <summary>
        /// 添加联系人
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // errorInfo is set at once, so a failure from a called handler never leaves it null;
            // Page_Load depends on this.
            errorInfo = string.Empty;

            // A fresh model ensures the insert carries no values from an earlier bind.
            contactInfo = new SMSTelBookContactInfo();
            #region 赋值
            try
            {
                // Values are read from Request.Form by control name rather than from the server
                // controls.
                contactInfo.Category_Code = Request.Form["ddlCategory"];
                contactInfo.Contact_Name = StringHelper.HtmlEncode(Request.Form["txtContactName"]);
                contactInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                // The input code is stored upper-cased; for example "zs" is saved as "ZS".
                contactInfo.Input_Code = contactInfo.Input_Code.ToUpper();
                contactInfo.MobileNo = Request.Form["txtMobileNo"];
                contactInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                // Only name and mobile number are required, and the method returns at the first
                // check that fails.
                if (string.IsNullOrEmpty(contactInfo.Contact_Name))
                {
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(contactInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 执行添加
            try
            {
                string errInfo = null;
                // If the business object refuses, its out message is passed on to the client
                // unchanged.
                bool isOk = contact.Add(contactInfo, out errInfo);

                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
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
        /// <summary>
        /// 更新联系人
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The key comes from the hidden field that was filled when the edit form was bound.
            string submitData = Request.Form["hfKey"];

            try
            {
                // int.Parse throws on a missing or non-numeric key, which is reported as a failure
                // to fetch the source record.
                contactInfo = contact.GetEntity(int.Parse(submitData));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            #region 赋值
            try
            {
                // The loaded entity is changed in place, so columns that are not on the form keep
                // their stored values.
                contactInfo.Category_Code = Request.Form["ddlCategory"];
                contactInfo.Contact_Name = StringHelper.HtmlEncode(Request.Form["txtContactName"]);
                contactInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                contactInfo.Input_Code = contactInfo.Input_Code.ToUpper();
                contactInfo.MobileNo = Request.Form["txtMobileNo"];
                contactInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                if (string.IsNullOrEmpty(contactInfo.Contact_Name))
                {
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(contactInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 执行更新
            try
            {
                string errInfo = null;
                // Refusal and exceptions are reported in the same way as in Add.
                bool isOk = contact.Update(contactInfo, out errInfo);

                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}

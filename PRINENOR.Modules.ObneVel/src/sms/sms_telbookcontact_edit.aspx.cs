/*
 * Adds or edits one SMS phone-book contact. A plain request loads the category dropdown and, when
 * an rid is given, fills the form from the stored record and keeps its RID in hfKey. A request
 * carrying act=add or act=update instead reads the posted form fields, validates them and saves
 * through SMSTelBookContact, answering with ResponseOk or ResponseError. Text fields are
 * HTML-encoded before saving and decoded when shown, so the stored values stay encoded.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;

namespace PRINENOR.Modules.ObneVel.sms
{
    public partial class sms_telbookcontact_edit : WebBase.BasePage_Edit
    {
        /// <summary>
        /// Set to 1 once a rid other than -1 is in the query string, otherwise left at 0. It is
        /// public so the markup can read it.
        /// </summary>
        public int editMode;
        /// <summary>
        /// Holds the record being shown or saved; Add and Update each replace it with their own
        /// instance.
        /// </summary>
        public SMSTelBookContactInfo contactInfo = new SMSTelBookContactInfo();
        private SMSTelBookContact contact = new SMSTelBookContact();
        private int RID;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When act is present the request is a save call and ends inside this block; the
            // form-loading code below runs only without it.
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool status = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        {
                            status = Add(out errorInfo);
                            break;
                        }
                    case "update":
                        {
                            status = Update(out errorInfo);
                            break;
                        }
                }
                // An act value other than add or update leaves status false and errorInfo null, so
                // ResponseError is called with null.
                if (status)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                    return;
                }
            }

            this.RID = context.GetIntFromQueryString("rid");
            if (RID != -1)
            {
                editMode = 1;
            }
            if (!this.Page.IsPostBack)
            {
                // Categories must be loaded before the saved category can be selected further
                // down.
                LoadCategories();
                if (editMode == 1)
                {                                  
                    contactInfo = contact.GetEntity(RID);
                    // An RID of 0 on the returned entity is what marks a record that was not
                    // found; Response.End stops the page there.
                    if (contactInfo.RID == 0)
                    {
                        this.Response.Write("该记录不存在或已经删除!");
                        this.Response.End();
                    }

                    this.txtContactName.Text = Utils.StringHelper.HtmlDecode(contactInfo.Contact_Name);
                    this.txtInputCode.Text = Utils.StringHelper.HtmlDecode(contactInfo.Input_Code);
                    try
                    {
                        // FindByValue returns null when the saved category is not in the loaded
                        // list. The resulting exception is swallowed, which leaves no item
                        // selected after ClearSelection.
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(contactInfo.Category_Code).Selected = true;
                    }
                    catch
                    {
                    }

                    this.txtMobileNo.Text = contactInfo.MobileNo;

                    this.txtRemark.Text = Utils.StringHelper.HtmlDecode(contactInfo.Remark);

                    // Update reads this hidden field back from the posted form to find which
                    // record to change.
                    this.hfKey.Value = contactInfo.RID.ToString();
                }
            }
        }

        /// <summary>
        /// 加载通讯录分类
        /// </summary>
        public void LoadCategories()
        {
            // The blank first item lets the form be saved with no category.
            this.ddlCategory.Items.Add(new System.Web.UI.WebControls.ListItem("", ""));
            // Only enabled categories of the current shop or of shop code '000' are offered,
            // sorted by code.
            string where = "(Shop_Code='000' OR Shop_Code='" + this.ShopCode + "') AND Status='" + ((int)Core.Enums.SMSTelBookContactCategoryStatus.Enabled).ToString("d") + "'";
            DataTable dt = new Core.Business.SMS.SMSTelBookContactCategory().GetDataList(where, "Category_Code ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string categoryCode = dr["Category_Code"].ToString();
                string categoryName = dr["Category_Name"].ToString();
                this.ddlCategory.Items.Add(new System.Web.UI.WebControls.ListItem(categoryName, categoryCode));
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            contactInfo = new SMSTelBookContactInfo();
            try
            {
                #region 用户录入的信息验证及赋值
                // Values are read straight from Request.Form by control name, because this runs on
                // the act request rather than through the page's control state.
                contactInfo.Category_Code = this.Request.Form["ddlCategory"];
                contactInfo.Contact_Name = Utils.StringHelper.HtmlEncode(this.Request.Form["txtContactName"]);
                contactInfo.Input_Code = Utils.StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
                // The input code is upper-cased after encoding, so it is stored the same way
                // however it was typed.
                contactInfo.Input_Code = contactInfo.Input_Code.ToUpper();
                contactInfo.MobileNo = this.Request.Form["txtMobileNo"];
                contactInfo.Remark = Utils.StringHelper.HtmlEncode(this.Request.Form["txtRemark"]);

                //验证
                if (string.IsNullOrEmpty(contactInfo.Contact_Name))
                {
                    // Validation messages carry the "01|" prefix, unlike the exception messages in
                    // the catch blocks. The name is checked before the mobile number, so only the
                    // first failure is reported.
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(contactInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            try
            {
                // Reset so that whatever contact.Add writes, including null, is what goes back to
                // Page_Load.
                errorInfo = null;
                bool status = contact.Add(contactInfo, out errorInfo);
                if (status)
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
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // A missing or non-numeric hfKey makes int.Parse throw, and the update stops with the
            // source-data error.
            string key = this.Request.Form["hfKey"];
            try
            {
                contactInfo = contact.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            try
            {
                #region 用户录入的信息验证及赋值
                // Only these form fields are overwritten on the loaded entity; its other stored
                // values stay as they were.
                contactInfo.Category_Code = this.Request.Form["ddlCategory"];
                contactInfo.Contact_Name = Utils.StringHelper.HtmlEncode(this.Request.Form["txtContactName"]);
                contactInfo.Input_Code = Utils.StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
                contactInfo.Input_Code = contactInfo.Input_Code.ToUpper();
                contactInfo.MobileNo = this.Request.Form["txtMobileNo"];
                contactInfo.Remark = Utils.StringHelper.HtmlEncode(this.Request.Form["txtRemark"]);

                //验证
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
                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            try
            {
                errorInfo = null;
                bool status = contact.Update(contactInfo, out errorInfo);
                if (status)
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
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

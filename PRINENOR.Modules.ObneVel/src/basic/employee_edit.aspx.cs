/*
 * Handles both showing and saving one employee's record. When the query string has an act value,
 * Page_Load sends an add or update to Add or Update and answers with ResponseOk or ResponseError,
 * skipping all form binding. Otherwise it binds the shop list on first load and, in edit mode,
 * fills the form and stores the record's code in hfKey, which Update later reads back to reload
 * the record. Add and Update read posted values by control name, HTML-encode the name and input
 * code, and upper-case the input code. They report failures through errorInfo instead of throwing.
 */
using System;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.basic
{
    /// <summary>
    /// 员工资料编辑
    /// </summary>
    public partial class employee_edit : BasePage_Edit
    {
        /// <summary>
        /// 编辑状态，0为添加，1为编辑
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// Add replaces this with a fresh instance and Update replaces it with the stored record,
        /// so its value depends on which path ran.
        /// </summary>
        public EmployeeInfo employeeInfo = new EmployeeInfo();
        private Employee employee = new Employee();
        private string employeeCode;

        /// <summary>
        /// 页面载入初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // When act is present the whole request is a save command, and the method returns
            // before any of the form-binding code below.
            string actInfo = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actInfo))
            {
                // Lowercasing makes the match case-insensitive, so "Update" and "UPDATE" both
                // reach Update.
                actInfo = actInfo.ToLower();
                bool result = false;
                string errorInfo = null;

                switch (actInfo)
                {   
                    case "add":
                        result = this.Add(out errorInfo);
                        break;
                    case "update":
                        result = this.Update(out errorInfo);
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    // For any other act value no method ran, so errorInfo is still null and is
                    // replaced by this message; for add or update the method's own message is
                    // kept.
                    if (actInfo != "add" && actInfo != "update")
                    {
                        errorInfo = "未知的参数值：act=" + actInfo;
                    }

                    this.ResponseError(errorInfo);
                }
                return;
            }
            // A non-empty employeecode switches the page to edit mode (editMode 1).
            employeeCode = context.GetStringFromQueryString("employeecode");

            if (!string.IsNullOrEmpty(this.employeeCode))
            {
                this.editMode = 1;
            }
            // Binding only on the first request keeps the user's selection across postbacks.
            if (!this.Page.IsPostBack)
            {
                //绑定门店
                ShopDict shopObj = new ShopDict();
                System.Data.DataTable dt = shopObj.GetDataList("", "Shop_Code ASC");
                ddlShops.DataSource = dt;
                ddlShops.DataTextField = "Shop_Name";
                ddlShops.DataValueField = "Shop_Code";
                ddlShops.DataBind();
                                  
                try
                {
                    this.ddlShops.ClearSelection();
                    // FindByValue returns null when ShopCode is not in the list, and the exception
                    // is swallowed, so the list is left with no explicit selection.
                    this.ddlShops.Items.FindByValue(base.ShopCode).Selected = true;
                }
                catch { }

                if (this.editMode == 1)
                {
                    this.employeeInfo = this.employee.GetEntity(this.employeeCode);
                    // The record counts as missing when its Employee_Code is null or empty, and
                    // Response.End stops the page before any field is filled.
                    if (string.IsNullOrEmpty(this.employeeInfo.Employee_Code))
                    {
                        this.Response.Write("该记录不存在或已经删除!");
                        this.Response.End();
                    }

                    // Add and Update store these values HTML-encoded, so they are decoded before
                    // being shown for editing.
                    this.txtEmployeeName.Text = StringHelper.HtmlDecode(this.employeeInfo.Employee_Name);
                    this.txtInputCode.Text    = StringHelper.HtmlDecode(this.employeeInfo.Input_Code);

                    try
                    {
                        this.ddlShops.ClearSelection();
                        // The record's own shop replaces the default shop selected above; a shop
                        // code not in the list is swallowed in the same way.
                        this.ddlShops.Items.FindByValue(this.employeeInfo.Shop_Code).Selected = true;
                    }
                    catch { }

                    // Update reads this hidden field from the posted form to find which record to
                    // reload.
                    this.hfKey.Value = this.employeeInfo.Employee_Code.ToString();
                }//END IF
            }
        }

        #region 添加********************************************/
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {

            errorInfo = string.Empty;

            // A new instance keeps values from any earlier request off the record being added.
            this.employeeInfo = new EmployeeInfo();

            try
            {
                this.employeeInfo.Shop_Code = this.Request.Form["ddlShops"];
                this.employeeInfo.Employee_Name = StringHelper.HtmlEncode(this.Request.Form["txtEmployeeName"]);
                this.employeeInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
                // Upper-casing runs after encoding, so a posted "zs" is stored as "ZS".
                this.employeeInfo.Input_Code = this.employeeInfo.Input_Code.ToUpper();

                // Validation messages start with "01|", while exception messages below have no
                // such prefix. Shop is required only when adding.
                if (string.IsNullOrEmpty(this.employeeInfo.Shop_Code)) { errorInfo = "01|[门店]该项不能为空!"; return false; }
                if (string.IsNullOrEmpty(this.employeeInfo.Employee_Name)) { errorInfo = "01|[姓名]该项不能为空!"; return false; }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            try
            {
                // Fields not on this form get blank strings and DateHelper.NULL_DATE, so the new
                // record has defined values for them.
                this.employeeInfo.Sex = "";
                this.employeeInfo.BirthDate = DateHelper.NULL_DATE;
                this.employeeInfo.IDCardNo = "";
                this.employeeInfo.MobileNo = "";
                this.employeeInfo.Contact_Address = "";
                this.employeeInfo.Dept_Code = "";

                // The "d" format stores the enum's numeric value as text, not its name.
                this.employeeInfo.Status = EmployeeStatus.OnTheJob.ToString("d");
                this.employeeInfo.Create_Date = DateTime.Now;
                this.employeeInfo.Operator_Code = base.EmployeeID;
                this.employeeInfo.Operator_Name = base.EmployeeName;
                this.employeeInfo.Is_SysDefine = "0";
                this.employeeInfo.Is_Show = "1";

                string errInfo = null;
                // The business layer's message is passed through unchanged when it rejects the
                // record.
                bool result = this.employee.Add(this.employeeInfo, out errInfo);
                if (!result)
                {
                    errorInfo = errInfo;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
        }
        #endregion

        #region 更新************************************/
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The key comes from hfKey, which Page_Load fills when showing the record.
            string key = this.Request.Form["hfKey"];
                        
            try
            {
                // Starting from the stored record means fields not on this form keep their saved
                // values; only shop, name and input code are overwritten below.
                this.employeeInfo = this.employee.GetEntity(key);
            }
            catch (Exception e) { errorInfo = "获取源数据失败：" + e.Message; return false; }

            try
            {

                this.employeeInfo.Shop_Code = this.Request.Form["ddlShops"];
                this.employeeInfo.Employee_Name = StringHelper.HtmlEncode(this.Request.Form["txtEmployeeName"]);
                this.employeeInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
                this.employeeInfo.Input_Code = this.employeeInfo.Input_Code.ToUpper();

                // Unlike Add, an empty shop is not rejected here; only the name is checked.
                if (string.IsNullOrEmpty(this.employeeInfo.Employee_Name)) { errorInfo = "01|[姓名]该项不能为空!"; return false; }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            try
            {
                string errMsg = null;
                // Any failure the business layer reports, or any exception it throws, becomes
                // errorInfo instead of escaping.
                bool result = this.employee.Update(this.employeeInfo, out errMsg);

                if (!result)
                {
                    errorInfo = errMsg;
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                errorInfo = "执行更新时发生异常：" + e.Message;
                return false;
            }
        }
        #endregion
    }
}

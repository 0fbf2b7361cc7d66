/*
 * Serves both the employee add/edit form and the ajax save calls that post it back. A request with
 * an act query value skips all form setup: Page_Load sends add to Add and update to Update. Each
 * of these reads the posted field values, validates them and answers through ResponseOk or
 * ResponseError. Without act, the first GET fills the shop, employee type and duty lists. When an
 * employeecode is given, it also loads that record into the controls and stores its code in hfKey,
 * which Update later reads back as the key. Names and input codes are HTML-encoded on save and
 * decoded on display.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Membershop.basic
{
    public class employee_edit : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected DropDownList ddlShops;
        protected PRINENOR.Controls.TextBox txtEmployeeName;
        protected PRINENOR.Controls.TextBox txtInputCode;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected DropDownList ddlEmployeeType;
        protected DropDownList ddlDuty;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        public EmployeeInfo employeeInfo = new EmployeeInfo();
        /// <summary>
        /// Stays 0 for a new record; Page_Load sets it to 1 when an employeecode query value is
        /// present, and only then loads the stored record.
        /// </summary>
        public int editMode = 0;

        /// <summary>
        /// Business object shared by the load, Add and Update paths; each call passes its own
        /// EmployeeInfo.
        /// </summary>
        private Employee employee = new Employee();

        private string employeeCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            // An act value marks an ajax save, and that branch ends with return, so such a request
            // never binds the drop-downs or reads employeecode.
            string act = base.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isRequestSucceed = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isRequestSucceed = Add(out errorInfo);
                        break;
                    case "update":
                        isRequestSucceed = Update(out errorInfo);
                        break;
                }

                if (isRequestSucceed)
                    base.ResponseOk();
                else
                {
                    // errorInfo is still null for an act other than add or update, so the reply
                    // then names the unrecognised act; any other empty error text gets the same
                    // message.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + act;
                    base.ResponseError(errorInfo);
                }
                return;
            }

            this.employeeCode = context.GetStringFromQueryString("employeecode");
            if (!string.IsNullOrEmpty(this.employeeCode))
                editMode = 1;

            if (!this.Page.IsPostBack)
            {
                PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shop = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();
                DataTable dt = shop.GetDataList("", "Shop_Code ASC");
                ddlShops.DataSource = dt;
                ddlShops.DataTextField = "Shop_Name";
                ddlShops.DataValueField = "Shop_Code";
                ddlShops.DataBind();

                try
                {
                    ddlShops.ClearSelection();
                    // FindByValue returns null when the current user's shop is not in the list,
                    // and the exception that follows is swallowed so the page still loads with no
                    // shop preselected.
                    ddlShops.Items.FindByValue(ShopCode).Selected = true;
                }
                catch
                { }

                LoadEmployeeTypes();
                LoadDutyies();

                // In edit mode the record's own shop replaces the user's shop selected above.
                if (editMode == 1)
                {
                    employeeInfo = employee.GetEntity(employeeCode);
                    // A missing record shows up as an empty Employee_Code; Response.End stops the
                    // request here, so the controls below are never filled.
                    if (String.IsNullOrEmpty(employeeInfo.Employee_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // Add and Update store these values HTML-encoded, so they are decoded before
                    // going back into the text boxes.
                    txtEmployeeName.Text = StringHelper.HtmlDecode(employeeInfo.Employee_Name);
                    txtInputCode.Text = StringHelper.HtmlDecode(employeeInfo.Input_Code);

                    try
                    {
                        ddlShops.ClearSelection();
                        ddlShops.Items.FindByValue(employeeInfo.Shop_Code).Selected = true;
                    }
                    catch
                    { }

                    try
                    {
                        ddlEmployeeType.ClearSelection();
                        ddlEmployeeType.Items.FindByValue(employeeInfo.Type_Code).Selected = true;
                    }
                    catch
                    { }

                    try
                    {
                        ddlDuty.ClearSelection();
                        ddlDuty.Items.FindByValue(employeeInfo.Duty_Code).Selected = true;
                    }
                    catch
                    { }

                    txtMobileNo.Text = employeeInfo.MobileNo;
                    // hfKey carries the code into the posted form, where Update reads it as the
                    // record key.
                    hfKey.Value = employeeInfo.Employee_Code.ToString();
                }
            }
        }

        /// <summary>
        /// 添加操作
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 数据赋值及校验

            employeeInfo = new EmployeeInfo();

            try
            {
                // Values are read from Request.Form by field name rather than from the controls,
                // since the act branch of Page_Load never binds the drop-downs.
                employeeInfo.Shop_Code = base.Request.Form["ddlShops"];
                employeeInfo.Employee_Name = StringHelper.HtmlEncode(base.Request.Form["txtEmployeeName"]);
                employeeInfo.Input_Code = StringHelper.HtmlEncode(base.Request.Form["txtInputCode"]);
                // Input codes are kept upper case, so a typed "zs" is saved as "ZS".
                employeeInfo.Input_Code = employeeInfo.Input_Code.ToUpper();

                employeeInfo.MobileNo = base.Request.Form["txtMobileNo"];

                employeeInfo.Type_Code = base.Request.Form["ddlEmployeeType"];
                employeeInfo.Duty_Code = base.Request.Form["ddlDuty"];

                if (string.IsNullOrEmpty(employeeInfo.Shop_Code))
                {
                    // Validation messages carry a "01|" prefix ahead of the text; the first
                    // failing check returns, so only one message is sent back.
                    errorInfo = "01|所属门店不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(employeeInfo.Employee_Name))
                {
                    errorInfo = "01|姓名不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(employeeInfo.Type_Code))
                {
                    errorInfo = "01|员工类型不能为空!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            try
            {
                // Fields the form does not collect get fixed defaults: empty strings, the
                // null-date value, on-the-job status, the current time and the signed-in operator.
                employeeInfo.Sex = "";
                employeeInfo.BirthDate = DateHelper.NULL_DATE;
                employeeInfo.IDCardNo = "";
                employeeInfo.Contact_Address = "";
                employeeInfo.Dept_Code = "";
                employeeInfo.Status = ((int)EmployeeStatus.OnTheJob).ToString("d");
                employeeInfo.Create_Date = System.DateTime.Now;
                employeeInfo.Operator_Code = EmployeeID;
                employeeInfo.Operator_Name = EmployeeName;
                // Is_Show "1" keeps the new record visible in employee_editlist, whose filter
                // requires Is_Show='1'.
                employeeInfo.Is_SysDefine = "0";
                employeeInfo.Is_Show = "1";

                //插入数据
                {
                    // Reset to null so errorInfo carries only what employee.Add reports; the bool
                    // from Add becomes this method's result.
                    errorInfo = null;
                    bool isUpdateSucceed = employee.Add(employeeInfo, out errorInfo);
                    if (isUpdateSucceed)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The key comes from the hfKey field that Page_Load fills in edit mode.
            string id = base.Request.Form["hfKey"];
            #region 获取源数据

            try
            {
                // The stored record is loaded first, so fields the form does not post, such as Sex
                // or BirthDate, keep their saved values when the form fields are written over
                // them.
                employeeInfo = employee.GetEntity(id);
            }
            catch (System.Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 数据赋值及校验
            try
            {
                employeeInfo.Shop_Code = base.Request.Form["ddlShops"];
                employeeInfo.Employee_Name = StringHelper.HtmlEncode(base.Request.Form["txtEmployeeName"]);
                employeeInfo.Input_Code = StringHelper.HtmlEncode(base.Request.Form["txtInputCode"]);
                employeeInfo.Input_Code = employeeInfo.Input_Code.ToUpper();

                employeeInfo.MobileNo = base.Request.Form["txtMobileNo"];

                employeeInfo.Type_Code = base.Request.Form["ddlEmployeeType"];
                employeeInfo.Duty_Code = base.Request.Form["ddlDuty"];

                // Unlike Add, this block does not reject an empty shop code.
                if (string.IsNullOrEmpty(employeeInfo.Employee_Name))
                {
                    errorInfo = "01|姓名不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(employeeInfo.Type_Code))
                {
                    errorInfo = "01|员工类型不能为空!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                //更新数据
                {
                    errorInfo = null;
                    // employee.Update receives the loaded record with the form values applied; its
                    // error text, if any, is passed back through errorInfo.
                    bool isUpdateSucceed = employee.Update(employeeInfo, out errorInfo);
                    if (isUpdateSucceed)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        private void LoadEmployeeTypes()
        {
            // Items are cleared before binding, so the list holds only the types returned by this
            // query.
            ddlEmployeeType.Items.Clear();

            // Only types whose Status equals the Normal dictionary value are listed, ordered by
            // Order_Index; the table name is the configured prefix followed by Employee_Types.
            string sql = "SELECT * FROM " + DBConfig.Tb_Prefix + "Employee_Types"
                + " WHERE Status='" + ((int)DictDataStatus.Normal).ToString("d") + "'"
                + " ORDER BY Order_Index ASC";

            DataTable dt = DBUtils.ExecuteDataSet(sql).Tables[0];
            ddlEmployeeType.DataSource = dt;
            ddlEmployeeType.DataTextField = "Type_Name";
            ddlEmployeeType.DataValueField = "Type_Code";
            ddlEmployeeType.DataBind();
        }

        private void LoadDutyies()
        {
            ddlDuty.Items.Clear();

            // Duties are read through the Duty business class with the same Normal-status filter,
            // sorted by Duty_Code.
            PRINENOR.Modules.Membershop.Core.Business.Basic.Duty dutyBll = new PRINENOR.Modules.Membershop.Core.Business.Basic.Duty();
            DataTable dt = dutyBll.GetDataList("Status='" + ((int)DictDataStatus.Normal).ToString("d") + "'", "Duty_Code ASC");
            ddlDuty.DataSource = dt;
            ddlDuty.DataTextField = "Duty_Name";
            ddlDuty.DataValueField = "Duty_Code";
            ddlDuty.DataBind();
        }
    }
}

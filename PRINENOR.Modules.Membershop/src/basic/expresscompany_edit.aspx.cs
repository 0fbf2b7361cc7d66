/*
 * Serves the express company add/edit form and its ajax save calls. A request with an act query
 * value goes to Add or Update, which read the posted txtName and txtInputCode values, require a
 * name, and answer through ResponseOk or ResponseError. Without act, a companycode query value
 * loads that record into the text boxes and stores its code in hfKey for Update to read back. The
 * form edits only a name and an input code. Add sets the status to the Normal dictionary value,
 * and Update passes along the name as it was before the edit together with the changed record.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Membershop.basic
{
    public class expresscompany_edit : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtName;
        protected PRINENOR.Controls.TextBox txtInputCode;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        public ExpressCompanyInfo companyInfo = new ExpressCompanyInfo();
        public int editMode = 0;

        private ExpressCompanies company = new ExpressCompanies();

        private string companyCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            // As in employee_edit, an act request returns right after replying, so no form setup
            // runs for it.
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
                    // errorInfo is still empty for an act other than add or update, so the reply
                    // then names that act.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + act;
                    base.ResponseError(errorInfo);
                }
                return;
            }

            this.companyCode = context.GetStringFromQueryString("companycode");
            // A non-empty companycode switches the page to edit mode.
            if (!string.IsNullOrEmpty(this.companyCode))
                editMode = 1;

            if (!this.Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    companyInfo = company.GetEntity(companyCode);
                    // An empty Company_Code means no record was found; Response.End ends the
                    // request with that message, so the text boxes are not filled.
                    if (String.IsNullOrEmpty(companyInfo.Company_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // Names and input codes are stored HTML-encoded, so they are decoded for
                    // display.
                    txtName.Text = StringHelper.HtmlDecode(companyInfo.Company_Name);
                    txtInputCode.Text = StringHelper.HtmlDecode(companyInfo.Input_Code);
                    hfKey.Value = companyInfo.Company_Code.ToString();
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

            companyInfo = new ExpressCompanyInfo();

            try
            {
                companyInfo.Company_Name = StringHelper.HtmlEncode(base.Request.Form["txtName"]);

                companyInfo.Input_Code = StringHelper.HtmlEncode(base.Request.Form["txtInputCode"]);
                // Input codes are stored upper case, so a typed "sf" is saved as "SF".
                companyInfo.Input_Code = companyInfo.Input_Code.ToUpper();

                if (string.IsNullOrEmpty(companyInfo.Company_Name))
                {
                    // Validation failures carry a "01|" prefix ahead of the message text.
                    errorInfo = "01|物理公司名称不能为空!";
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
                // New companies start with the Normal dictionary status; no field other than name,
                // input code and status is set here.
                companyInfo.Status = ((int)DictDataStatus.Normal).ToString("d");

                //插入数据
                {
                    errorInfo = null;
                    bool isUpdateSucceed = company.Add(companyInfo, out errorInfo);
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

            string id = base.Request.Form["hfKey"];
            string oldcompanyname = ""; //记录原物流公司名称

            #region 获取源数据

            try
            {
                // Loading the stored record first keeps Status and any other field the form does
                // not post.
                companyInfo = company.GetEntity(id);
            }
            catch (System.Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // Captured after loading and before the form values overwrite Company_Name, so it
            // holds the stored name, still HTML-encoded.
            oldcompanyname = companyInfo.Company_Name;

            #endregion

            #region 数据赋值及校验
            try
            {
                companyInfo.Company_Name = StringHelper.HtmlEncode(base.Request.Form["txtName"]);

                companyInfo.Input_Code = StringHelper.HtmlEncode(base.Request.Form["txtInputCode"]);
                companyInfo.Input_Code = companyInfo.Input_Code.ToUpper();

                if (string.IsNullOrEmpty(companyInfo.Company_Name))
                {
                    errorInfo = "01|物理公司名称不能为空!";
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
                    // The old name goes to company.Update beside the edited record; its bool
                    // result and error text are passed back unchanged.
                    bool isUpdateSucceed = company.Update(companyInfo, oldcompanyname, out errorInfo);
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
    }
}

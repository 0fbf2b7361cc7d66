/*
 * Handles a courier company form page that both renders the edit form and answers its own add and
 * update requests. When the query string carries act, Page_Load dispatches to Add or Update,
 * reports the outcome through ResponseOk or ResponseError, and stops. Otherwise a non-empty
 * companycode loads that record into the form on the first request and stores its code in hfKey.
 * Update reads that code back from the posted hfKey, so the form must have been rendered before an
 * update can find its record.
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
    /// 物流资料编辑
    /// </summary>
    public partial class expresscompany_edit : BasePage_Edit
    {
        /// <summary>
        /// 编辑状态，0为添加，1为编辑
        /// </summary>
        public int editMode = 0;
        public ExpressCompanyDictInfo companyInfo = new ExpressCompanyDictInfo();
        private ExpressCompanyDict company = new ExpressCompanyDict();
        private string companyCode;

        /// <summary>
        /// 页面载入初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string actInfo = this.Request.QueryString["act"];
            // A request with act is handled as a data call, and the form-filling code below never
            // runs for it.
            if (!string.IsNullOrEmpty(actInfo))
            {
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
                    // An unrecognised act leaves result false and errorInfo null, so an explicit
                    // message replaces the empty one; a failed add or update keeps its own
                    // message.
                    if (actInfo != "add" && actInfo != "update")
                    {
                        errorInfo = "未知的参数值：act=" + actInfo;
                    }

                    this.ResponseError(errorInfo);
                }
                // Returning here keeps the data call from going on to the form-filling steps.
                return;
            }
            // A non-empty companycode switches the page to edit mode.
            companyCode = context.GetStringFromQueryString("companycode");

            if (!string.IsNullOrEmpty(this.companyCode))
            {
                this.editMode = 1;
            }
            // The controls are filled only on the first request, so a postback keeps the values
            // the user submitted.
            if (!this.Page.IsPostBack)
            {

                if (this.editMode == 1)
                {
                    this.companyInfo = this.company.GetEntity(this.companyCode);
                    // An empty Company_Code means no record was found, and Response.End stops the
                    // page.
                    if (string.IsNullOrEmpty(this.companyInfo.Company_Code))
                    {
                        this.Response.Write("该记录不存在或已经删除!");
                        this.Response.End();
                    }

                    // Stored values are HTML-encoded, so they are decoded before being put back
                    // into the text boxes.
                    this.txtName.Text = StringHelper.HtmlDecode(this.companyInfo.Company_Name);
                    this.txtInputCode.Text    = StringHelper.HtmlDecode(this.companyInfo.Input_Code);

                    // Update reads this hidden value from the posted form to find which record to
                    // change.
                    this.hfKey.Value = this.companyInfo.Company_Code.ToString();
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

            // A new entity is used so that nothing loaded by Page_Load is carried into the insert.
            this.companyInfo = new ExpressCompanyDictInfo();
            try
            {
                // Values are HTML-encoded before saving and decoded when shown again.
                this.companyInfo.Company_Name = StringHelper.HtmlEncode(this.Request.Form["txtName"]);
                this.companyInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
                // The input code is stored upper-case, so "sf" is saved as "SF".
                this.companyInfo.Input_Code = this.companyInfo.Input_Code.ToUpper();

                // The empty-name check runs on the encoded value, and any exception in this block
                // is reported as an assignment or validation failure.
                if (string.IsNullOrEmpty(this.companyInfo.Company_Name)) { errorInfo = "01|物理公司名称不能为空!"; return false; }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            // A separate try keeps a failure while saving apart from a validation failure in the
            // message returned.
            try
            {
                // New courier companies always start as enabled.
                this.companyInfo.Status = DictDataStatus.Enabled.ToString("d");

                string errInfo = null;
                bool result = this.company.Add(this.companyInfo, out errInfo);
                if (!result)
                {
                    // The business layer's own error text is passed to the caller unchanged.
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
            // This is the code that Page_Load put into hfKey when the form was rendered.
            string key = this.Request.Form["hfKey"];
            string oldName ="";
 
            try
            {
                this.companyInfo = this.company.GetEntity(key);
            }
            catch (Exception e) { errorInfo = "获取源数据失败：" + e.Message; return false; }                

            // The name is saved before the form values replace it, because Update is given both
            // the old and the new name.
            oldName = this.companyInfo.Company_Name;  
                      
            try
            {

                // Only the name and the input code come from the form; the code, status and other
                // loaded fields keep their stored values.
                this.companyInfo.Company_Name = StringHelper.HtmlEncode(this.Request.Form["txtName"]);
                this.companyInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
                this.companyInfo.Input_Code = this.companyInfo.Input_Code.ToUpper();

                if (string.IsNullOrEmpty(this.companyInfo.Company_Name)) { errorInfo = "01|物理公司名称不能为空!"; return false; }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            try
            {
                string errMsg = null;
                
                // Update takes the message by ref, while Employee.Update uses out.
                bool result = this.company.Update(this.companyInfo,oldName, out errMsg);

                if (!result)
                {
                    // The message filled in by Update is returned unchanged, so the page shows it
                    // as is.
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

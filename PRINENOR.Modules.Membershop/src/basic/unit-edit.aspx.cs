/*
 * Adds or edits a single unit record that holds a name and an input code. On a normal request, an
 * rid in the query string switches the page into edit mode, and the first GET fills the text boxes
 * and the hidden key from the stored record. Without an rid the form starts empty for adding.
 * Saving goes through an AJAX request whose act value is add or update. The matching method reads
 * the posted fields, validates them and calls the Unit business object, and the page answers with
 * ResponseOk or with ResponseError carrying the message. Text is HTML-encoded before it is stored
 * and decoded when it is shown.
 */
using System;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// unit_edit
    /// </summary>
    public class unit_edit : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtUnitName;
        protected PRINENOR.Controls.TextBox txtInputCode;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        /// <summary>
        /// unitInfo
        /// <para>单位信息对象</para>
        /// </summary>
        public UnitInfo unitInfo = new UnitInfo();
        /// <summary>
        /// Business object used for every read and write of units on this page.
        /// </summary>
        private Unit unit = new Unit();
        /// <summary>
        /// Record key taken from the rid query value; -1 keeps the page in add mode.
        /// </summary>
        private int RID;
        /// <summary>
        /// 0 for adding and 1 for editing, worked out again on every non-AJAX request before the
        /// controls are filled.
        /// </summary>
        public int editMode;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 处理AJAX请求

            // An act value turns the request into an AJAX call, which always ends in this block
            // with a response, before any edit-mode setup.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isSuccess = false;
                string result = null;
                switch (act)
                {
                    case "add":
                        isSuccess = Add(out result);
                        break;
                    case "update":
                        isSuccess = Update(out result);
                        break;
                    default:
                        break;
                }
                if (isSuccess)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        result = "未知的参数值：act=" + act;
                    }
                    // On failure, result holds the message set by Add or Update, such as the "01|"
                    // validation text.
                    ResponseError(result);
                    return;
                }
            }

            #endregion
            RID = context.GetIntFromQueryString("rid");
            if (RID != -1)
            {
                editMode = 1;
            }
            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    unitInfo = unit.GetEntity(RID);
                    // An empty name is taken to mean the record is missing. Response.End stops the
                    // page, so the form is never shown.
                    if (string.IsNullOrEmpty(unitInfo.Unit_Name))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Stored values are HTML-encoded, so they are decoded before going back into
                    // the text boxes; Add and Update encode them again on save.
                    txtUnitName.Text = StringHelper.HtmlDecode(unitInfo.Unit_Name);
                    txtInputCode.Text = StringHelper.HtmlDecode(unitInfo.Input_Code);
                    // The key travels back in hfKey, which Update reads from the posted form
                    // rather than from the query string.
                    hfKey.Value = unitInfo.RID.ToString();
                }
            }
        }

        /// <summary>
        /// 执行添加操作
        /// </summary>
        /// <param name="errorInfo">异常信息</param>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                // A fresh object, so the new record carries only the posted fields.
                unitInfo = new UnitInfo();
                unitInfo.Unit_Name = StringHelper.HtmlEncode(Request.Form["txtUnitName"]);
                unitInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                // Input codes are stored in upper case: "abc" is saved as "ABC".
                unitInfo.Input_Code = unitInfo.Input_Code.ToUpper();
                //*数据校验
                if (string.IsNullOrEmpty(unitInfo.Unit_Name))
                {
                    // The "01|" prefix comes before the field message in the error text sent to
                    // the client.
                    errorInfo = "01|[单位名称]该项不能为空!";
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
                string result = null;
                // On a false return, the business layer's message is passed to the client
                // unchanged.
                bool isSuccess = unit.Add(unitInfo, out result);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = result;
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
        /// 执行更新操作
        /// </summary>
        /// <param name="errorInfo">异常信息</param>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string key = Request.Form["hfKey"];//当前记录主键RID
            string keyValue = string.Empty;

            try
            {
                // A missing or non-numeric hfKey makes int.Parse throw, which is reported as a
                // failure to load the source record.
                unitInfo = unit.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The name from before editing is captured here, before the posted values overwrite
            // it. It is passed to unit.Update together with the changed entity.
            keyValue = unitInfo.Unit_Name;

            try
            {
                unitInfo.Unit_Name = StringHelper.HtmlEncode(Request.Form["txtUnitName"]);
                unitInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                unitInfo.Input_Code = unitInfo.Input_Code.ToUpper();
                //*数据校验
                if (string.IsNullOrEmpty(unitInfo.Unit_Name))
                {
                    errorInfo = "01|[单位名称]该项不能为空!";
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
                string result = null;
                bool isSuccess = unit.Update(unitInfo, keyValue, out result);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = result;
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

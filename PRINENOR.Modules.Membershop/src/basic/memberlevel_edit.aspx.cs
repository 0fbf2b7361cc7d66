/*
 * Adds or edits one member level record. A request with act=add or act=update is a form
 * submission: the matching method reads the posted fields, validates them and saves through the
 * MemberLevelDict object, and the page answers through ResponseOk or ResponseError without setting
 * up the form. Without act, the page renders the form; a levelCode query value switches it to edit
 * mode and, on the first load, fills the controls from the stored entity. The hidden hfKey field
 * carries the level code from the edit form back to Update.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class memberlevel_edit : BasePage_Edit
    {
        /// <summary>
        /// Holds the entity being edited or built; Add and Update replace it, and in edit mode
        /// Page_Load fills it from storage.
        /// </summary>
        public MemberLevelDictInfo levelInfo = new MemberLevelDictInfo();
        private MemberLevelDict level = new MemberLevelDict();

        /// <summary>
        /// Set to 1 in edit mode and otherwise left at 0 for adding.
        /// </summary>
        public int editMode;
        private string levelCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];

            #region 提交数据后处理操作

            // Submissions return inside this block before the form setup below, so editMode and
            // the control values are never prepared for them.
            if (!string.IsNullOrEmpty(action))
            {
                action = action.ToLower();

                bool blnFlag = false;
                string errorInfo = null;

                switch (action)
                {
                    case "add":

                        blnFlag = this.Add(out errorInfo);
                        break;
                    case "update":

                        blnFlag = this.Update(out errorInfo);
                        break;
                }

                if (blnFlag)
                {
                    this.ResponseOk();
                }
                else
                {
                    // blnFlag stays false for an unknown act, so this message replaces the null
                    // errorInfo; add and update pass on their own error text.
                    if (action != "add" && action != "update")
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    this.ResponseError(errorInfo);
                }
                return;
            }

            #endregion

            #region 执行初始化201205151712
            // A non-empty levelCode in the query string switches the page to edit mode (editMode = 1);
            // without it the form opens empty for adding.
            levelCode = this.context.GetStringFromQueryString("levelCode");

            if (!string.IsNullOrEmpty(levelCode))
            {
                editMode = 1;
            }

            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    #region 初始化部分


                    levelInfo = level.GetEntity(levelCode);
                    // An empty Level_Code on the loaded entity is taken as not found: a message is
                    // written and the response ends before any control is filled.
                    if (string.IsNullOrEmpty(levelInfo.Level_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    this.txtLevelCode.Text = levelInfo.Level_Code;
                    // The code is the record key and is locked in edit mode; Update reads the key
                    // from hfKey, not from this box.
                    this.txtLevelCode.Enabled = false;
                    // Add and Update store the name HTML-encoded, so it is decoded before being
                    // shown in the text box.
                    this.txtLevelName.Text = StringHelper.HtmlDecode(levelInfo.Level_Name);
                    this.txtLevelValue.Text = levelInfo.Level_Value.ToString();

                    // Is_Default holds the YesNo value as a string, so it is compared with the
                    // string form of YesNo.Yes.
                    if (levelInfo.Is_Default == ((int)YesNo.Yes).ToString())
                    {
                        this.ckbIsDefault.Checked = true;
                    }
                    else
                    {
                        this.ckbIsDefault.Checked = false;
                    }

                    hfKey.Value = levelInfo.Level_Code.ToString();
                    #endregion
                }
            }
            #endregion
        }

        #region 添加会员折扣级别
        /// <summary>
        /// Builds a new entity from the raw posted fields, checks the required values, marks the
        /// level enabled and saves it. Any failure returns false with the message in errorInfo.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            levelInfo = new MemberLevelDictInfo();
            #region 数据赋值及校验
            try
            {
                levelInfo.Level_Code = this.Request.Form["txtLevelCode"];
                levelInfo.Level_Name = StringHelper.HtmlEncode(this.Request.Form["txtLevelName"]);
                try
                {
                    // Non-numeric or out-of-range input falls back to 0; for example, "300"
                    // overflows the byte range of 0 to 255, so 0 is stored.
                    levelInfo.Level_Value = byte.Parse(this.Request.Form["txtLevelValue"]);
                }
                catch (Exception)
                {
                    levelInfo.Level_Value = 0;
                }

                // A checkbox is posted only when it is ticked, so any value here means Is_Default
                // is Yes.
                string blnIsDefault = this.Request.Form["ckbIsDefault"];

                if (!string.IsNullOrEmpty(blnIsDefault))
                {
                    levelInfo.Is_Default = ((int)YesNo.Yes).ToString();
                }
                else
                {
                    levelInfo.Is_Default = ((int)YesNo.No).ToString();
                }


                // The code is checked before the name. The 01| prefix stays part of the message
                // that is handed to ResponseError.
                if (string.IsNullOrEmpty(levelInfo.Level_Code))
                {
                    errorInfo = "01|[级别编码]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(levelInfo.Level_Name))
                {
                    errorInfo = "01|[级别名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                // New levels start enabled, and an error reported by level.Add is passed through
                // unchanged.
                levelInfo.Status = ((int)DictDataStatus.Enabled).ToString();

                string errorMsg = null;

                bool blnResult = level.Add(levelInfo, out errorMsg);
                if (blnResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 更新会员折扣级别
        /// <summary>
        /// Reloads the stored entity by the key posted in hfKey and overwrites its name, value and
        /// default flag from the form before saving. Level_Code is not assigned here, so the code
        /// cannot change.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            string shop_CounterCode = this.Request.Form["hfKey"];

            string orgName = null;

            try
            {
                levelInfo = level.GetEntity(shop_CounterCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;

                return false;
            }
            // The stored name is captured before it is overwritten and is handed to level.Update
            // along with the new values.
            orgName = levelInfo.Level_Name;

            #region 数据赋值及校验
            try
            {
                // Only the name is validated here, because the code comes from the stored record.
                levelInfo.Level_Name = StringHelper.HtmlEncode(this.Request.Form["txtLevelName"]);
                try
                {
                    levelInfo.Level_Value = byte.Parse(this.Request.Form["txtLevelValue"]);
                }
                catch (Exception)
                {
                    levelInfo.Level_Value = 0;
                }

                string blnIsDefault = this.Request.Form["ckbIsDefault"];

                if (!string.IsNullOrEmpty(blnIsDefault))
                {
                    levelInfo.Is_Default = ((int)YesNo.Yes).ToString();
                }
                else
                {
                    levelInfo.Is_Default = ((int)YesNo.No).ToString();
                }

                if (string.IsNullOrEmpty(levelInfo.Level_Name))
                {
                    errorInfo = "01|[级别名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                string errorMsg = null;

                bool blnResult = level.Update(levelInfo, orgName, out errorMsg);
                if (blnResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}

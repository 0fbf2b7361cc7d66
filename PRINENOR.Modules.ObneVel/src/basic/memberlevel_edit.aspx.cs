/*
 * Renders and saves the member level form, with the same two paths as the courier company page: an
 * act query string runs Add or Update and answers at once, and otherwise a levelCode query string
 * loads that level into the form on the first request. Add and Update both refuse to run when the
 * software level is Free or Basic. Add builds a new level from every form field, including its
 * code. Update loads the level named by the posted hfKey, overwrites its name, value and default
 * flag, and passes the old name to the business layer along with the changed record.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class memberlevel_edit : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Replaced by the loaded record in edit mode, and by a new or reloaded entity in Add and
        /// Update.
        /// </summary>
        public MemberLevelDictInfo levelInfo = new MemberLevelDictInfo();
        private MemberLevelDict level = new MemberLevelDict();
        /// <summary>
        /// 0 means add and 1 means edit, set from whether levelCode is present.
        /// </summary>
        public int editMode = 0;
        string levelCode;

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Ajax
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool result = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        result = Add(out errorInfo);
                        break;
                    case "update":
                        result = Update(out errorInfo);
                        break;
                    // The message is set here because result stays false for any other act.
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (result)
                    ResponseOk();
                else
                {
                    ResponseError(errorInfo);
                }
                // A data call ends here and never reaches the form-filling code.
                return;
            }
            #endregion

            // A non-empty levelCode switches the page to edit mode.
            levelCode = context.GetStringFromQueryString("levelCode");

            if (!string.IsNullOrEmpty(levelCode))
            {
                editMode = 1;
            }

            if (IsPostBack == false)
            {
                if (editMode == 1)
                {
                    levelInfo = level.GetEntity(levelCode);
                    // An empty Level_Code means nothing was found, and Response.End stops the page
                    // before the controls are filled.
                    if (string.IsNullOrEmpty(levelInfo.Level_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    txtLevelCode.Text = levelInfo.Level_Code;
                    // The code box is disabled when editing, and Update never reads it: it finds
                    // the record through hfKey instead.
                    txtLevelCode.Enabled = false;
                    txtLevelName.Text = StringHelper.HtmlDecode(levelInfo.Level_Name);
                    txtLevelValue.Text = levelInfo.Level_Value.ToString();

                    // Is_Default holds the numeric text of the enum value ("d" format), so it is
                    // compared with the same format.
                    if (levelInfo.Is_Default == MemberLevel.IsDefault.Yes.ToString("d"))
                    {
                        ckbIsDefault.Checked = true;
                    }
                    else
                    {
                        ckbIsDefault.Checked = false;
                    }
                    // Update reads this value back from the posted form to find the record it
                    // changes.
                    hfKey.Value = levelInfo.Level_Code.ToString();
                }
            }
        }
        #endregion

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 有效性验证
            // Free and Basic installations get the limit message before any form data is read, so
            // nothing is saved for them.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Free || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Basic)
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }
            #endregion

            // A fresh entity keeps values loaded during Page_Load out of the new record.
            levelInfo = new MemberLevelDictInfo();

            #region 属性赋值及校验

            try
            {
                #region 自动赋值

                // Unlike the name, the code is stored as posted, without HTML encoding.
                levelInfo.Level_Code = Request.Form["txtLevelCode"];//级别代码
                levelInfo.Level_Name = StringHelper.HtmlEncode(Request.Form["txtLevelName"]);//级别名称
                
                try
                {
                    // Empty, non-numeric or out-of-range input falls back to 0 instead of failing;
                    // "300" is above 255, so it is saved as 0.
                    levelInfo.Level_Value = Byte.Parse(Request.Form["txtLevelValue"]);
                }
                catch (Exception)
                {
                    levelInfo.Level_Value = 0;
                }

                // A browser posts a checkbox only when it is checked, so any non-empty value means
                // the level is the default.
                string is_default = Request.Form["ckbIsDefault"];

                if (!string.IsNullOrEmpty(is_default))
                {
                    levelInfo.Is_Default = MemberLevel.IsDefault.Yes.ToString("d");
                }
                else
                {
                    levelInfo.Is_Default = MemberLevel.IsDefault.No.ToString("d");
                }             

                #endregion

                #region 格式及完整性校验

               
                // Only the code and the name are required; a value of 0 is accepted.
                if (string.IsNullOrEmpty(levelInfo.Level_Code))
                {
                    errorInfo = "01|[级别代码]该项不能为空!";
                    return false;
                }
              
                if (string.IsNullOrEmpty(levelInfo.Level_Name))
                {
                    errorInfo = "01|[级别名称]该项不能为空!";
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

            #region 执行添加

            try
            {
               
                // New levels always start as enabled, stored as the numeric enum text.
                levelInfo.Status = MemberLevel.Status.Enabled.ToString("d");

                string sqlError = null;
                bool result = level.Add(levelInfo, out sqlError);
                if (result)
                {
                    return true;
                }
                else
                {
                    // The business layer's error text is returned unchanged to the caller.
                    errorInfo = sqlError;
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

        #region 更新
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 有效性验证
            // Editing is limited by the same Free and Basic check as adding.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Free || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == PRINENOR.BizComponents.CommonEntities.Enums.SoftLevel.Basic)
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            #endregion

            // This is the level code that Page_Load put into hfKey, not the disabled code box.
            string key = Request.Form["hfKey"];//主键
            string sourceName = null;

            #region 获取源数据

            try
            {
                levelInfo = level.GetEntity(key);
            }
            catch (Exception ex)
            {
                // A failure while loading is reported with its own message before any field is
                // changed.
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The old name is kept before the form overwrites it, because Update is given both the
            // old and the new name.
            sourceName = levelInfo.Level_Name;

            #endregion

            #region 属性赋值及校验

            try
            {
                #region 自动赋值
                // The code is not reassigned here, so the loaded key is left unchanged.
                levelInfo.Level_Name = StringHelper.HtmlEncode(Request.Form["txtLevelName"]);//级别名称
                
                try
                {
                    // The same rule as in Add applies: bad or out-of-range input is saved as 0.
                    levelInfo.Level_Value = Byte.Parse(Request.Form["txtLevelValue"]);
                }
                catch (Exception)
                {
                    levelInfo.Level_Value = 0;
                }

                // The default flag is set from whether the checkbox was posted, the same way as in
                // Add.
                string is_default = Request.Form["ckbIsDefault"];

                if (!string.IsNullOrEmpty(is_default))
                {
                    levelInfo.Is_Default = MemberLevel.IsDefault.Yes.ToString("d");
                }
                else
                {
                    levelInfo.Is_Default = MemberLevel.IsDefault.No.ToString("d");
                }   

                #endregion

                #region 格式及完整性校验
                               
                // Only the name is checked, because the code comes from the stored record.
                if (string.IsNullOrEmpty(levelInfo.Level_Name))
                {
                    errorInfo = "01|[级别名称]该项不能为空!";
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

            #region 执行更新

            try
            {
                string sqlError = null;
                // The old name is passed together with the changed record, and a false result
                // returns the error text as it is.
                bool result = level.Update(levelInfo, sourceName, out sqlError);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = sqlError;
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

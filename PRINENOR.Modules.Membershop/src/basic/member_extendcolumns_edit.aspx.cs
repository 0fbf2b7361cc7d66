/*
 * Serves one edit page for an entity's extend column in two ways. A request with an act query
 * value is treated as a form submission: it adds or updates a column record and answers through
 * ResponseOk or ResponseError. Any other request renders the form. On first render the data-type
 * list is bound, and when a rid is given the stored record is loaded into the controls with
 * entity, name, data type and length locked. Add and Update read posted fields by control name,
 * validate them, write through BizEntityExtendColumn and then drop the two cached extend-column
 * lists.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class member_extendcolumns_edit : BasePage_Edit
    {
        /// <summary>
        /// Business object used for every read and write of column records in this page.
        /// </summary>
        private BizEntityExtendColumn extendColumn = new BizEntityExtendColumn();
        /// <summary>
        /// Becomes 1 only when the query string carries a rid, switching the form from adding a new
        /// column to editing a stored one.
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// Record key from the rid query value; the code treats -1 as no key given.
        /// </summary>
        private int RID;
        /// <summary>
        /// Record being shown or saved: Page_Load fills it in edit mode, and Add and Update replace
        /// it with the values they build from the form.
        /// </summary>
        public BizEntityExtendColumnInfo colInfo = new BizEntityExtendColumnInfo();

        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A non-empty act marks a submission back to this page; lowering it lets Add, ADD and
            // add all reach the same case.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool IsSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        IsSuccess = this.Add(out errorInfo);
                        break;
                    case "update":
                        IsSuccess = this.Update(out errorInfo);
                        break;
                    // Any other act leaves IsSuccess false and errorInfo null, so the error branch
                    // below runs with no message.
                    default:
                        break;
                }

                if (IsSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    //输出错误信息
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                // Returning here keeps a submission from falling through into the form-rendering
                // code.
                return;
            }

            // With no rid, editMode stays 0 and the form opens empty for a new column.
            RID = context.GetIntFromQueryString("rid");
            if (RID != -1)
            {
                editMode = 1;
            }

            // Controls are filled only on the first request; on postback view state keeps what the
            // user entered.
            if (!Page.IsPostBack)
            {
                //绑定数据类型
                DataTable dtDataType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.BizEntityExtendColumn.ColDataType.GetDataList();
                // The data-type list must be bound before the edit branch sets SelectedValue,
                // otherwise the stored type has no item to select.
                ddlColDataType.DataSource = dtDataType;
                ddlColDataType.DataTextField = "DataTypeText";
                ddlColDataType.DataValueField = "DataTypeValue";
                ddlColDataType.DataBind();

                if (editMode == 1)
                {
                    colInfo = extendColumn.GetEntity(RID);
                    // A record with an empty column name is treated as missing, and Response.End
                    // stops the page here.
                    if (string.IsNullOrEmpty(colInfo.Col_Name))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // The entity item value is name and table joined by a bar; for example, entity
                    // A with table T selects A|T. A value missing from the list throws, and the
                    // empty catch leaves the list unselected instead of failing the page.
                    try
                    {
                        ddlEntity.ClearSelection();
                        ddlEntity.SelectedValue = colInfo.Entity_Name + "|" + colInfo.Entity_Table_Name;
                        // Locking these fields matches Update, which never reads entity, name,
                        // data type or length back from the form, so they cannot change once
                        // stored.
                        ddlEntity.Enabled = false;
                    }
                    catch { }

                    // Add and Update store title, name, description and options HTML-encoded, so
                    // they are decoded here before going into the text boxes.
                    txtColTitle.Text = Server.HtmlDecode(colInfo.Col_Title);
                    txtColName.Text = Server.HtmlDecode(colInfo.Col_Name);
                    txtColName.Enabled = false;
                    txtColDesc.Text = Server.HtmlDecode(colInfo.Col_Desc);
                    try
                    {
                        ddlColDataType.ClearSelection();
                        ddlColDataType.SelectedValue = colInfo.Col_DataType;
                        ddlColDataType.Enabled = false;
                    }
                    catch { }

                    txtColMaxCharacters.Text = colInfo.Col_MaxCharacters.ToString();
                    txtColMaxCharacters.Enabled = false;

                    // The default value and data-source SQL are saved without HTML encoding, so
                    // they are shown as stored.
                    txtColDefaultValue.Text = colInfo.Col_DefaultValue;

                    txtOptions.Text = Server.HtmlDecode(colInfo.Col_Value_Options);
                    txtColDataSourceSQL.Text = colInfo.Col_DataSourceSQL;
                    try
                    {
                        ddlColCanBeNull.ClearSelection();
                        ddlColCanBeNull.SelectedValue = colInfo.Col_CanBeNull;
                    }
                    catch { }
                    try
                    {
                        ddlColShowInList.ClearSelection();
                        ddlColShowInList.SelectedValue = colInfo.Col_ShowInList;
                    }
                    catch { }
                    txtColWidth.Text = colInfo.Col_Width.ToString();
                    try
                    {
                        ddlColDataTextAlign.ClearSelection();
                        ddlColDataTextAlign.SelectedValue = colInfo.Col_DataTextAlign;
                    }
                    catch { }
                    // hfKey carries the record key in the form; Update reads it back to find the
                    // row to change.
                    hfKey.Value = colInfo.RID.ToString();
                }
            }
        }
        #endregion

        #region 添加
        /// <summary>
        /// Builds a new column from the posted form, validates it and inserts it. It returns false
        /// with the reason in errorInfo; field-check messages carry a 01| prefix, while exception
        /// messages do not.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;//初始化
            // At soft levels 1 and 2 no column can be added, and the limit note for the current
            // level name is returned as the error.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" ||
                PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            colInfo = new BizEntityExtendColumnInfo();
            string entityNameAndTableName = string.Empty;
            //从表单获取数据
            try
            {

                // Values come straight from Request.Form by control name rather than through the
                // server controls.
                entityNameAndTableName = Request.Form["ddlEntity"];
                colInfo.Col_Title = StringHelper.HtmlEncode(Request.Form["txtColTitle"]);
                colInfo.Col_Name = StringHelper.HtmlEncode(Request.Form["txtColName"]);
                colInfo.Col_Desc = StringHelper.HtmlEncode(Request.Form["txtColDesc"]);
                colInfo.Col_DataType = Request.Form["ddlColDataType"];
                try
                {
                    // A blank or non-numeric length falls back to 50; for example, abc or an empty
                    // field both store 50.
                    colInfo.Col_MaxCharacters = int.Parse(Request.Form["txtColMaxCharacters"]);
                }
                catch (Exception)
                {
                    colInfo.Col_MaxCharacters = 50;
                }

                // After the filter, quote, comma, equals and bar characters are removed, so an
                // input like a,b=c is stored as abc.
                colInfo.Col_DefaultValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["txtColDefaultValue"]);
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace("'", "");
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace(",", "");
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace("=", "");
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace("|", "");
                colInfo.Col_Value_Options = StringHelper.HtmlEncode(Request.Form["txtOptions"]);
                colInfo.Col_DataSourceSQL = Request.Form["txtColDataSourceSQL"];
                colInfo.Col_CanBeNull = Request.Form["ddlColCanBeNull"];
                colInfo.Col_ShowInList = Request.Form["ddlColShowInList"];
                try
                {
                    // Width is parsed only to check it is an integer and is stored back as text;
                    // for example, " 120 " becomes 120, and invalid input gives 100.
                    colInfo.Col_Width = int.Parse(Request.Form["txtColWidth"]).ToString();
                }
                catch (Exception)
                {
                    colInfo.Col_Width = "100";
                }
                colInfo.Col_DataTextAlign = Request.Form["ddlColDataTextAlign"];

                // Checks run after every field is read and stop at the first failure, so only one
                // message is returned.
                if (string.IsNullOrEmpty(entityNameAndTableName))
                {
                    errorInfo = "01|[归属实体]必须选择一项!";
                    return false;
                }

                if (string.IsNullOrEmpty(colInfo.Col_Title))
                {
                    errorInfo = "01|[列标题]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(colInfo.Col_Name))
                {
                    errorInfo = "01|[列名称]该项不能为空!";
                    return false;
                }
                else
                {
                    // The prefix check ignores case: ex_Age and EX_AGE pass, but Age is refused.
                    if (!colInfo.Col_Name.ToUpper().StartsWith("EX_"))
                    {
                        errorInfo = "01|[列名称]必须以Ex_开头!";
                        return false;
                    }
                }

                if (string.IsNullOrEmpty(colInfo.Col_DataType))
                {
                    errorInfo = "01|[数据类型]必须选择一项!";
                    return false;
                }
                else
                {
                    // An enum-type column needs candidates from either the options list or the
                    // data-source SQL; either one alone is enough.
                    if (colInfo.Col_DataType == ((int)Core.Enums.DictBizEntityExtendColumnDataType.Enum).ToString())
                    {
                        if (string.IsNullOrEmpty(colInfo.Col_Value_Options)
                            && string.IsNullOrEmpty(colInfo.Col_DataSourceSQL))
                        {
                            errorInfo = "01|[候选项]该项不能为空!";
                            return false;
                        }
                    }
                }

                // Splitting on the bar yields entity name and table; a value with no bar makes
                // index 1 throw, which the catch below reports as a validation failure.
                colInfo.Entity_Name = entityNameAndTableName.Split('|')[0];
                colInfo.Entity_Table_Name = entityNameAndTableName.Split('|')[1];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            //添加到数据库
            try
            {
                string extendColumnErrorInfo = null;
                // On failure, extendColumn.Add reports its own reason through its out parameter,
                // which is passed on as errorInfo.
                bool result = extendColumn.Add(colInfo, out extendColumnErrorInfo);
                if (result)
                {
                    #region =清除相关系统级别缓存=
                    // Both cached extend-column lists are dropped after a successful write so they
                    // are rebuilt with the new column. Each removal is guarded on its own, so a
                    // cache error cannot turn a saved record into a reported failure.
                    try
                    {
                        Cache.Remove("MEMBERINFO_EXTENDCOLUMNS");
                    }
                    catch { }
                    try
                    {
                        Cache.Remove("CHARGE_ITEM_EXTENDCOLUMNS");
                    }
                    catch { }
                    #endregion
                    return true;
                }

                errorInfo = extendColumnErrorInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 更新
        /// <summary>
        /// Reloads the record named by the hfKey form value, overwrites only the editable fields
        /// from the form, validates it and saves it. Locked fields keep their stored values.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;//初始化

            string RID = Request.Form["hfKey"];
            //从数据库获取源数据
            try
            {
                // A missing or non-numeric hfKey makes int.Parse throw, which is reported as a
                // failure to load the source record.
                colInfo = extendColumn.GetEntity(int.Parse(RID));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            try
            {
                colInfo.Col_Title = StringHelper.HtmlEncode(Request.Form["txtColTitle"]);
                colInfo.Col_Desc = StringHelper.HtmlEncode(Request.Form["txtColDesc"]);
                colInfo.Col_Value_Options = StringHelper.HtmlEncode(Request.Form["txtOptions"]);
                colInfo.Col_DefaultValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["txtColDefaultValue"]);
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace("'", "");
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace(",", "");
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace("=", "");
                colInfo.Col_DefaultValue = colInfo.Col_DefaultValue.Replace("|", "");
                colInfo.Col_DataSourceSQL = Request.Form["txtColDataSourceSQL"];
                colInfo.Col_CanBeNull = Request.Form["ddlColCanBeNull"];
                colInfo.Col_ShowInList = Request.Form["ddlColShowInList"];
                try
                {
                    colInfo.Col_Width = int.Parse(Request.Form["txtColWidth"]).ToString();
                }
                catch (Exception)
                {
                    colInfo.Col_Width = "100";
                }
                colInfo.Col_DataTextAlign = Request.Form["ddlColDataTextAlign"];

                if (string.IsNullOrEmpty(colInfo.Col_Title))
                {
                    errorInfo = "01|[列标题]该项不能为空!";
                    return false;
                }
                // The data type checked here is the stored one, since the form cannot change it
                // during an edit.
                if (colInfo.Col_DataType == ((int)Core.Enums.DictBizEntityExtendColumnDataType.Enum).ToString())
                {
                    if (string.IsNullOrEmpty(colInfo.Col_Value_Options)
                        && string.IsNullOrEmpty(colInfo.Col_DataSourceSQL))
                    {
                        errorInfo = "01|[候选项]该项不能为空!";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string extendColumnErrorInfo = null;
                // Same pattern as Add: a successful update also clears both cached extend-column
                // lists, and a failure passes on the business object's own message.
                bool result = extendColumn.Update(colInfo, out extendColumnErrorInfo);
                if (result)
                {
                    #region =清除相关系统级别缓存=
                    try
                    {
                        Cache.Remove("MEMBERINFO_EXTENDCOLUMNS");
                    }
                    catch { }
                    try
                    {
                        Cache.Remove("CHARGE_ITEM_EXTENDCOLUMNS");
                    }
                    catch { }
                    #endregion
                    return true;
                }
                errorInfo = extendColumnErrorInfo;
                return false;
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

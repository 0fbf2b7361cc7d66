/*
 * Adds and edits gift categories. A request that carries act is handled entirely in Page_Load: it
 * runs Add or Update on the posted form and answers through ResponseOk or ResponseError, skipping
 * the normal page. Any other request renders the form and switches to edit mode when a
 * categoryCode is given, filling the name box and the hidden key from the stored record. Update
 * reads that hidden key back from the posted form, so the edit form must post hfKey.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 说明：礼品分类-编辑页
    /// 创建时间：2013-4-8
    /// </summary>
    public partial class gift_category_edit : BasePage_Edit
    {
        #region 变量
        /// <summary>
        /// 定义editMode来判断是添加记录调用此页面:0还是编辑记录调用此页面:1
        /// </summary>
        public int editMode = 0;

        /// <summary>
        /// 记录Category_Code
        /// </summary>
        private string categoryCode;

        /// <summary>
        /// 声明一个分类的实体
        /// </summary>
        public GiftCategoryInfo categoryInfo = new GiftCategoryInfo();

        /// <summary>
        /// 声明一个分类的业务逻辑
        /// </summary>
        GiftCategory category = new GiftCategory();
        #endregion

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            //如果带有需要页面执行的动作则执行
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that 'Add' and 'ADD' reach the same case.
                act = act.ToLower();

                bool success = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        success = Add(out errorInfo);
                        break;
                    case "update":
                        success = Update(out errorInfo);
                        break;
                }

                if (success)
                {
                    base.ResponseOk();
                }
                else
                {
                    // An unrecognised act leaves success false and errorInfo null, so a readable
                    // message takes its place before the error response.
                    if (act != "add" && act != "update")
                    {
                        errorInfo="未知的参数值：act=" + act;
                    }
                    base.ResponseError(errorInfo);
                }

                // Action requests end here and never reach the form-loading code below.
                return;
            }


            // A non-empty categoryCode puts the page in edit mode (editMode 1); otherwise it stays
            // in add mode (0).
            categoryCode = context.GetStringFromQueryString("categoryCode");
            //判断是添加记录还是编辑记录
            if (!string.IsNullOrEmpty(categoryCode))
            {
                editMode = 1;
            }

            // The record is loaded only on the first GET, so a postback keeps what the user typed
            // in the box.
            if (!Page.IsPostBack)
            {
                //编辑状态
                if (editMode == 1)
                {
                    //实体化分类的信息
                    categoryInfo = category.GetEntity(categoryCode);
                    // GetEntity signals a missing record with an empty Category_Code, and the
                    // message ends the response before the controls are filled.
                    if (string.IsNullOrEmpty(categoryInfo.Category_Code))
                    {

                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // Add and Update store the name HTML-encoded, so it is decoded here to show
                    // the text in the form it was typed.
                    txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);
                    hfKey.Value = categoryInfo.Category_Code.ToString();
                }
            }
        }
        #endregion

        #region Add
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            //赋值
            categoryInfo = new GiftCategoryInfo();
            try
            {
                // The name is read straight from the posted form and encoded before the check, so
                // an empty field fails validation.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);

                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //执行入库操作
            try
            {
                // New categories always start as Enabled, stored as the enum's number in text
                // form.
                categoryInfo.Status = ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d");

                string identityKey = null;
                string _errorInfo = null;
                // When Add reports failure, its own error text is passed on unchanged.
                bool success = category.Add(categoryInfo, true, out identityKey, out _errorInfo);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = _errorInfo;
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

        #region Update
        /// <summary>
        /// Loads the existing record by the posted hfKey and keeps its old name as
        /// modifyBeforeRecord. It then applies the new encoded name and hands both the entity and
        /// the old value to category.Update.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            //先从httprequest中获取标识值。最好不要直接读取表单域内容，否则非法攻击的内容进入到业务层可能会在文件监控中报错
            string categoryCode = Request.Form["hfKey"];

            string modifyBeforeRecord = null;
            //通过标识值，加载现存的数据进行逐个比对，以确定哪些数据发生了变化。以便针对性地做修改和修改日志
            try
            {
                //先获取旧的数据;
                categoryInfo = category.GetEntity(categoryCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            //抓取旧数据的快照
            //获取修改前的记录
            modifyBeforeRecord = categoryInfo.Category_Name;

            try
            {
                //赋值
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                // Applies the same empty-name rule as Add, checked before any write.
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //执行更新操作
            try
            {
                string _errorInfo = null;
                // modifyBeforeRecord holds only the old Category_Name, the one field this page
                // changes.
                bool success = category.Update(categoryInfo, modifyBeforeRecord, out _errorInfo);

                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = _errorInfo;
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

/*
 * Serves one page for creating or editing a charge item category, and also answers form posts that
 * carry an act query value. When act is present, Page_Load sends "add" to Add and "update" to
 * Update, writes ResponseOk or ResponseError, and returns before any page setup. Otherwise a
 * categoryCode in the query string switches to edit mode, and on first load the text boxes are
 * filled from the stored record. Values are HTML-encoded before saving and decoded when shown, and
 * the record key travels through hfKey because the code box is disabled in edit mode.
 */
using System;
using System.Web.UI;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_category_edit : BasePage_Edit
    {
        /// <summary>
        /// Holds the record being shown or saved; Add replaces it with a fresh object and Update
        /// with the stored one.
        /// </summary>
        public ChargeItemCategoryDictInfo categoryInfo = new ChargeItemCategoryDictInfo();

        private ChargeItemCategoryDict category = new ChargeItemCategoryDict();

        /// <summary>
        /// 0 for a new record; Page_Load sets it to 1 when the query string carries a categoryCode.
        /// </summary>
        public int editMode = 0;

        private string categoryCode = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                //add or update=>replace into
                act = act.ToLower();
                // Stays false when act matches neither case, so an unknown act falls through to
                // the error branch.
                bool actFlag = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        actFlag = this.Add(out errorInfo);
                        break;
                    case "update":
                        actFlag = this.Update(out errorInfo);
                        break;
                }
                if (actFlag)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))   //没有返回任何值？可能是后台程序返回错误值{"act":"unknown"}
                    {
                        // Example: act=Remove is lowercased to "remove", matches no case, leaves
                        // errorInfo null and yields this message ending in act=remove.
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    this.ResponseError(errorInfo);
                }

                // Stops here so a post with act never runs the form-filling code below.
                return;
            }

            categoryCode = context.GetStringFromQueryString("categoryCode");

            if (!string.IsNullOrEmpty(categoryCode))
            {
                //表示编辑
                editMode = 1;
            }

            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    categoryInfo = category.GetEntity(categoryCode);
                    // A missing record is detected by an empty code; Response.End ends the request
                    // so the fields below are not filled.
                    if (string.IsNullOrEmpty(categoryInfo.Category_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    txtCategoryCode.Text = StringHelper.HtmlDecode(categoryInfo.Category_Code);
                    // A disabled input is not posted by the browser, so Update reads the key from
                    // hfKey instead of this box.
                    txtCategoryCode.Enabled = false;
                    txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);
                    hfKey.Value = categoryInfo.Category_Code.ToString();                 
                }
            }
        }

        /// <summary>
        /// 执行添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Starts from an empty object so no values from an earlier load carry into the insert.
            categoryInfo = new ChargeItemCategoryDictInfo();

            #region 获取数据并校验必填属性
            try
            {
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                categoryInfo.Category_Code = StringHelper.HtmlEncode(Request.Form["txtCategoryCode"]);
                // Code is checked before name, so when both are blank only the code error is
                // reported.
                if (string.IsNullOrEmpty(categoryInfo.Category_Code))
                {
                    errorInfo = "01|[分类代码]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }
                //其他数据可能为空，由表默认或触发器赋值
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                // New records are always saved as not system-defined and enabled; ToString("d")
                // writes each enum's integer value as plain digits.
                categoryInfo.Is_SysDefine = ((int)DictDataIsSysDefine.No).ToString("d");
                categoryInfo.Status = ((int)ChargeItemCategoryStatus.Enabled).ToString("d");
                string msg = null;
                bool done = this.category.Add(categoryInfo, out msg);
                if (done)
                {
                    return true;
                }
                else
                {
                    // The business layer's own message is passed up unchanged for ResponseError.
                    errorInfo = msg;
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
        /// 执行更新
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The key comes from the hidden field filled on first load, not from the disabled code
            // box.
            string key = Request.Form["hfKey"];    //主键值
            string oldCategoryName = null;  //原始分类名称

            try
            {
                categoryInfo = this.category.GetEntity(key);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The stored name is kept before the form value overwrites it, since Update receives
            // both the changed record and the old name.
            oldCategoryName = categoryInfo.Category_Name;
            #region 获取数据并校验必填属性
            try
            {
                // Only the name is taken from the form; the code and every other loaded field keep
                // their stored values.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }
                //其他数据可能为空，由表默认或触发器赋值
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion
            try
            {
                string msg = null;
                bool done = this.category.Update(categoryInfo, oldCategoryName, out msg);
                if (done)
                {
                    return true;
                }
                else
                {
                    errorInfo = msg;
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

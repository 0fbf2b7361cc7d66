/*
 * Serves two roles for one gift category. When the query string carries act, it works as an AJAX
 * endpoint: Add or Update reads the posted form, validates the name, and calls GiftCategoryDict.
 * The outcome goes back through the base page's ResponseOk or ResponseError, and the method
 * returns before any form loading. Otherwise it renders the edit form, where a non-empty
 * categoryCode switches to edit mode and pre-fills the name and the hidden key hfKey. Update later
 * reads that key back from the posted form. Category names are stored HTML-encoded and decoded
 * only for display.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_category_edit : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        #region 属性
        /// <summary>
        /// Stays 0 unless a non-empty categoryCode arrives in the query string; it is recomputed on
        /// every non-AJAX request, postbacks included.
        /// </summary>
        public int editMode = 0;  // 0:新建,1:编辑

        /// <summary>
        /// On an edit page load this is replaced by GetEntity; during AJAX calls Add and Update
        /// replace it with the entity they build or reload.
        /// </summary>
        public GiftCategoryDictInfo categoryInfo = new GiftCategoryDictInfo();
        #endregion

        private string categoryCode;

        /// <summary>
        /// Single business object shared by the page load lookup, Add and Update.
        /// </summary>
        private GiftCategoryDict category = new GiftCategoryDict();

        protected void Page_Load(object sender, EventArgs e)
        {
            //判断是否在Ajax调用
            string act = Request.QueryString["act"];//比如: ?act=update&id=1
            // Any non-empty act turns the request into an AJAX call, and the form-loading code
            // below never runs for it.
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that values such as Add and UPDATE reach the same branches.
                act = act.ToLower();
                bool actSuccess = false;
                string errorInfo = null;//操作失败原因

                switch (act)
                {
                    case "add":
                        actSuccess = Add(out errorInfo);
                        break;
                    case "update":
                        actSuccess = Update(out errorInfo);
                        break;
                    // An unknown action leaves actSuccess false, so it falls into the error
                    // branch, where the message is replaced.
                    default:
                        break;
                }
                if (actSuccess)
                {
                    this.ResponseOk(); 
                }
                else
                {
                    // Only unknown actions overwrite errorInfo; for add or update failures, the
                    // reason set by Add or Update is sent unchanged.
                    if (act != "add" && act != "update") errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                }
                // Ends the AJAX request here so the edit form is not also loaded and rendered.
                return;
            }

            this.categoryCode = context.GetStringFromQueryString("categoryCode");
            if (!string.IsNullOrEmpty(this.categoryCode)) { editMode = 1; }//判断该页面对应的是新建还是编辑操作

            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    // Looks up the record by the code from the query string; an empty
                    // Category_Code on the result is treated as not found.
                    this.categoryInfo = this.category.GetEntity(categoryCode);
                    //防止用户自己输入一个不存在这个ID的编辑页面
                    if (string.IsNullOrEmpty(this.categoryInfo.Category_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        // Stops the page so an empty form is never shown for a code that does not
                        // exist.
                        Response.End();
                    }

                    //编辑状态下需要加载的特殊数据
                    txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);

                    // hfKey carries the code back to the server; Update reads it from Request.Form
                    // to reload the same record.
                    hfKey.Value = this.categoryInfo.Category_Code.ToString();
                    
                }

            }
        }

        #region 执行Post请求的方法
        /// <summary>
        /// 处理异步Add操作
        /// </summary>
        /// <returns>返回true时表示成功，返回false时表示失败，【特别注意】出错时，需要返回出错原因</returns>
        private bool Add(out string errorInfo)
        {
            // Set first so that every return path, success included, leaves a defined value.
            errorInfo = string.Empty;

            #region 加载数据并校验-for Add
            // A fresh entity, so no values left over from a page load leak into the new record.
            categoryInfo = new GiftCategoryDictInfo();
            try
            {
                // The value is encoded before the empty check, so validation runs on what will
                // actually be stored.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);             //所有异步提交的数据都在Request.Form中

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
            #endregion

            #region 调用业务逻辑添加数据
            try
            {
                // A new category always starts as Enabled; the status is never taken from the
                // form.
                categoryInfo.Status = ((int)Core.Enums.GiftCategoryStatus.Enabled).ToString();

                string processResult = null;
                // processResult carries the business layer's reason for a refusal and is passed on
                // as errorInfo unchanged.
                bool isSuccess = category.Add(this.categoryInfo, out processResult);  //返回true表示成功；返回false表示失败
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    //失败返回
                    errorInfo = processResult;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become a message so the AJAX caller always receives an error response
                // rather than an error page.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }

        /// <summary>
        /// 处理异步Update操作
        /// </summary>
        /// <returns>返回true时表示成功，返回false时表示失败，【特别注意】出错时，需要返回出错原因</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            //编辑时不可编辑的Hidden及需要校验有效性的必输项等放到数据实体获取后处理
            string _idForEdit = Request.Form["hfKey"];

            #region 获取源数据实体-for Update
            // Captured before the name is overwritten, because the business Update call needs both
            // the old and the new name.
            string oldCategoryName = null;     //修改前的值，在update的日志中需要

            try
            {
                    // Reloads the stored record by the posted key, so every field other than the
                    // name keeps its stored value.
                    this.categoryInfo = this.category.GetEntity(_idForEdit);   //根据ID获取一个实体
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            oldCategoryName = this.categoryInfo.Category_Name;
            #endregion

            #region 加载数据并校验-for Update
            try
            {
                // Only Category_Name is replaced; this is the only field the form can change.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);             //所有异步提交的数据都在Request.Form中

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
            #endregion

            #region 调用业务逻辑更新数据
            try
            {
                string processResult = null;
                // Receives the edited entity together with the name it had before the edit.
                bool isSuccess = this.category.Update(this.categoryInfo, oldCategoryName, out processResult);  //返回true表示成功；返回false表示失败
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    //失败返回
                    errorInfo = processResult;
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

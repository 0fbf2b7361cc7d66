/*
 * Code-behind for a page that adds or edits an SMS phone-book contact category. When the query
 * string carries act, the request is treated as an AJAX post. Page_Load sends it to Add or Update,
 * and each of these reads txtCategoryName from the posted form, HTML-encodes it and hands it to
 * the business object; the reply goes out through ResponseOk or ResponseError. Without act, the
 * page renders the form. A categoryCode in the query string switches it to edit mode: the record
 * is loaded and the name box and hidden hfKey are filled, and the later update post reads hfKey
 * back to find the record.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;

namespace PRINENOR.Modules.ObneVel.sms
{
    public partial class sms_telbookcontactcategory_edit : BasePage_Edit
    {
        /// <summary>
        /// Holds the record being shown or saved. Page_Load fills it for display in edit mode, and
        /// Add or Update replace it on a post.
        /// </summary>
        public SMSTelBookContactCategoryInfo categoryInfo = new SMSTelBookContactCategoryInfo();
        private SMSTelBookContactCategory category = new SMSTelBookContactCategory();

        /// <summary>
        /// Stays 0 for a new category and becomes 1 only when Page_Load finds a non-empty
        /// categoryCode in the query string.
        /// </summary>
        public int editMode = 0;//v1.16 性能优化
        private string categoryCode = null;//v1.16 性能优化 

        #region "Page_Load(object sender, EventArgs e)"
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            // A non-empty act marks an AJAX call. Any other request renders the form.
            if (!string.IsNullOrEmpty(act))
            {
                #region "AJAX 参数送入执行操作"
                // Lower-casing lets act=Add or act=UPDATE match the cases below.
                act = act.ToLower();
                bool isOK = false;
                string retMsg = null;
                #region "分类执行"
                switch (act)
                {
                    case "add":
                        #region "执行操作"
                        isOK = this.Add(out retMsg);
                        #endregion
                        break;
                    case "update":
                        #region "执行操作"
                        isOK = this.Update(out retMsg);
                        #endregion
                        break;
                }
                #endregion

                #region "输出回调结果"
                if (isOK)
                {
                    //输出结果
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        retMsg = "未知的参数值：act=" + act;
                    }
                    //输出错误信息
                    this.ResponseError(retMsg);
                }
                #endregion
                #endregion
            }
            else
            {
                #region "非AJAX执行的运行 [v1.16 性能优化]"
                this.categoryCode = context.GetStringFromQueryString("categoryCode");
                if (!string.IsNullOrEmpty(categoryCode))
                {
                    editMode = 1;
                }
                // The record is loaded only on the first request, because on postbacks the
                // controls keep their values from view state.
                if (!Page.IsPostBack && this.editMode == 1)
                {
                    categoryInfo = category.GetEntity(categoryCode);

                    // A record with an empty Category_Code counts as missing, and the response
                    // ends before the form is filled.
                    if (string.IsNullOrEmpty(categoryInfo.Category_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    
                    // Add and Update store the name HTML-encoded, so it is decoded before it goes
                    // into the text box.
                    this.txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);
                    //隐藏域 hfKey
                    hfKey.Value = categoryInfo.Category_Code.ToString();

                    // Both sides are strings because the enum is cast to int and formatted with
                    // "d" as plain decimal digits. System-defined categories get a read-only name
                    // box.
                    if (categoryInfo.Is_SysDefine == ((int)SysDefineFlag.Yes).ToString("d"))//v1.16 新增 - 系统记录，不能进行修改
                    {
                        this.txtCategoryName.Enabled = false;
                    }
                }
                #endregion
            }
        }
        #endregion

        #region "执行添加 private bool Add(out string errorInfo)"
        /// <summary>
        /// Builds a new category from the posted name and sets its shop, system flag and status. It
        /// returns false with errorInfo set when the name is empty, when an exception is thrown or
        /// when category.Add refuses.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region "初始检查及准备"
            //实例化
            categoryInfo = new SMSTelBookContactCategoryInfo();

            // 对实体属性赋值
            try
            {
                // The value is encoded before the empty check, so the encoded text is what gets
                // checked and stored.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);

                //非空检验
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    // Field errors carry the "01|" prefix, unlike the exception messages further
                    // down.
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception Ex)
            {
                //捕获异常
                if (Ex != null)
                {
                    errorInfo = "数据赋值及校验失败：" + Ex.Message;
                }
                return false;
            }
            #endregion

            #region "执行添加"
            try
            {
                // A new category belongs to the current shop and is marked not system-defined, so
                // the edit page leaves its name editable.
                categoryInfo.Shop_Code = ShopCode;
                categoryInfo.Is_SysDefine = ((int)SysDefineFlag.No).ToString("d");
                categoryInfo.Status = ((int)SMSTelBookContactCategoryStatus.Enabled).ToString("d");//v1.16 调整为启用状态

                //执行添加
                string retInfo = null;
                // On refusal, the business layer's message in retInfo becomes the reply text.
                bool isOk = category.Add(categoryInfo, out retInfo);
                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = retInfo;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #region "执行修改 private bool Update(out string errorInfo)"
        /// <summary>
        /// Reloads the record named by the posted hfKey, replaces only its name, and passes it to
        /// category.Update together with the previous name.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region "初始检查及准备"
            //实例化
            string keyContent = Request.Form["hfKey"];
            string oldName = null;//v1.16 性能优化
            try
            {
                categoryInfo = category.GetEntity(keyContent);
            }
            catch (Exception e)
            {
                errorInfo = "获取源数据失败：" + e.Message;
                return false;
            }
            // The stored name is saved before it is overwritten, so category.Update receives both
            // the old and the new value.
            oldName = categoryInfo.Category_Name;

            // 对实体属性赋值
            try
            {
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);

                //非空检验                
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }
            }
            catch (Exception Ex)
            {
                //捕获异常
                if (Ex != null)
                {
                    errorInfo = "数据赋值及校验失败：" + Ex.Message;
                }
                return false;
            }
            #endregion

            #region "执行编辑"
            try
            {
                //执行更新
                string retInfo = null;
                // oldName is still in its stored HTML-encoded form, the same form as the new name.
                bool isOK = category.Update(categoryInfo, oldName, out retInfo);
                if (isOK)
                {
                    return true;
                }
                else
                {
                    errorInfo = retInfo;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行更新时发生异常：" + e.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}

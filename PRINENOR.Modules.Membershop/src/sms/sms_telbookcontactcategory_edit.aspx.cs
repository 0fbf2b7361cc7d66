/*
 * Serves two kinds of request for a contact category of the phone book. When the query string has
 * act=add or act=update, it reads the posted form, validates the category name and calls the
 * business object, then answers through ResponseOk or ResponseError. Otherwise it renders the
 * form: with a categoryCode in the query string it loads that category on first load, fills the
 * name box and stores the code in hfKey. The Update call later reads that code back from the
 * posted hfKey. Names are HTML-encoded before storage and decoded for display.
 */
using System;
using PRINENOR.FX;
using PRINENOR.Utils;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;


namespace PRINENOR.Modules.Membershop.sms
{
    /// <summary>
    /// 通讯录联系人分类编辑
    /// </summary>
    public class sms_telbookcontactcategory_edit : BasePage_Edit
    {
        #region 变量定义
        /// <summary>
        /// Business object that serves all three data calls on this page: GetEntity, Add and
        /// Update.
        /// </summary>
        private SMSTelBookContactCategory category = new SMSTelBookContactCategory();
        /// <summary>
        /// editMode is 1 when a categoryCode is in the query string (edit mode) and 0 otherwise (add
        /// mode).
        /// </summary>
        public int editMode = 0;//0:添加；1：更新
        /// <summary>
        /// Read from the query string in Page_Load on every non-AJAX request, postbacks included.
        /// An empty value keeps the page in add mode.
        /// </summary>
        private string categoryCode;
        /// <summary>
        /// Replaced by the loaded entity in edit mode, by a fresh instance in Add, and by the
        /// loaded source entity in Update.
        /// </summary>
        public SMSTelBookContactCategoryInfo categoryInfo = new SMSTelBookContactCategoryInfo();
        #endregion

        #region 页面控件
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtCategoryName;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX方法调用及响应
            // A non-empty act marks an AJAX call. That branch ends in a return, so the rendering
            // code below never runs for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that "Add", "ADD" and "add" all match the cases below.
                act = act.ToLower();

                bool responseResult = false;
                string errorInfo = null;

                // An act other than add or update leaves responseResult false and goes to the
                // error branch.
                switch (act)
                {
                    case "add": //添加
                        responseResult = Add(out errorInfo);
                        break;
                    case "update": //更新
                        responseResult = Update(out errorInfo);
                        break;
                    default:
                        break;
                }
                // On failure, errorInfo carries the message that Add or Update set.
                if (responseResult)
                {
                    ResponseOk();
                }
                else
                {
                    // act is already known to be non-empty here, so an unknown act reaches
                    // ResponseError with errorInfo still null.
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }

                // Stops the normal page setup for AJAX calls.
                return;
            }
            #endregion

            // Setting editMode here, before the postback test, keeps it correct on postbacks as
            // well.
            categoryCode = context.GetStringFromQueryString("categoryCode");

            if (!String.IsNullOrEmpty(categoryCode))//是更新
            {
                editMode = 1;
            }


            // The controls are filled only on the first load, so posted values are not overwritten
            // on postback.
            if (!Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    #region 编辑

                    //获取实体
                    categoryInfo = category.GetEntity(categoryCode);

                    //判断code是否存在
                    if (String.IsNullOrEmpty(categoryInfo.Category_Code))
                    {
                        // An empty Category_Code on the loaded entity is taken to mean the record
                        // does not exist.
                        Response.Write("该记录不存在或已经删除!");
                        // Ends the response, so the controls below are not filled for a missing
                        // record.
                        Response.End();
                    }
                    //赋值
                    txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);

                    // Update reads this posted value to find the record, so edit mode depends on
                    // it being set here.
                    hfKey.Value = categoryInfo.Category_Code.ToString();


                    //如果是系统设定的分类，则不允许修改名称
                    if (categoryInfo.Is_SysDefine == PRINENOR.Modules.Membershop.Core.Enums.DictDataIsSysDefine.Yes.ToString("d"))
                    {
                        // The comparison uses the enum's numeric string form ("d"), the same form
                        // that Add writes into Is_SysDefine.
                        txtCategoryName.Enabled = false;
                    }

                    #endregion
                }
            }
        }

        #region 私有函数
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // Set to empty at the start, so a successful call returns an empty string rather than
            // null.
            errorInfo = string.Empty;

            // A fresh entity, so no field from an earlier load carries into the new record.
            categoryInfo = new SMSTelBookContactCategoryInfo();
            try
            {
                // The name is HTML-encoded before it is stored, and the edit page decodes it for
                // display.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);

                // The check runs on the encoded value, so it tests the text that would be stored.
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }
             
            }
            catch (Exception ex)
            {
                // This catch covers reading, encoding and checking the form value, kept apart from
                // failures in the business call.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }


            try
            {
                // The category is tied to the current shop taken from the page base.
                categoryInfo.Shop_Code = this.ShopCode;

                // Categories added here are always user-defined and enabled.
                categoryInfo.Is_SysDefine = PRINENOR.Modules.Membershop.Core.Enums.DictDataIsSysDefine.No.ToString("d");

                categoryInfo.Status = PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSTelBookContactCategoryStatus.Enabled.ToString("d");

                string newCategoryCode = null;
                string errorMessage = null;

                // On false, the business layer's message is passed back unchanged as errorInfo.
                bool responseResult = category.Add(categoryInfo, out newCategoryCode, out errorMessage);
                if (responseResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMessage;
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the business call are reported with their message, and the
                // method returns false.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            // Starts empty so a successful update returns an empty string.
            errorInfo = string.Empty;

            // The record to update is taken from the posted hidden key, which was set when the
            // edit page loaded.
            string oldCode = Request.Form["hfKey"];

            // Filled after the entity loads, before the name is replaced.
            string oldName = null;

            //获取源实体
            try
            {
                // Loading the existing entity keeps every field except the name as stored, so
                // Update writes them back unchanged.
                categoryInfo = category.GetEntity(oldCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The stored (encoded) name is captured before it is overwritten and passed to Update
            // together with the new name.
            oldName = categoryInfo.Category_Name;

            //赋值
            try
            {
                // Encoded the same way as in Add, so stored names stay in one form.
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

            //更新数据库
            try
            {
                string errorMessage = null;

                // The entity now holds the new encoded name. oldName is the previously stored
                // encoded value.
                bool responseResult = category.Update(categoryInfo, oldName, out errorMessage);
                if (responseResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorMessage;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the business update are turned into a message, and the method
                // returns false.
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}

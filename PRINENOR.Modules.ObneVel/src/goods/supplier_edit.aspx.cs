/*
 * Adds and edits supplier records on a page with two paths. With an "act" query parameter,
 * Page_Load runs Add or Update on the posted form fields and answers through ResponseOk or
 * ResponseError, skipping normal page handling. Without it, a "suppliercode" parameter switches to
 * edit mode, and the first GET fills the form from the stored supplier. Names and input codes are
 * HTML-encoded before they are saved and decoded before they are shown. The hidden hfKey field
 * carries the supplier code from the edit form back to Update.
 */
using System;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class supplier_edit : WebBase.BasePage_Edit
    {
        /// <summary>
        /// Set to 1 only when a suppliercode is present in the query string; otherwise it stays 0,
        /// which means add.
        /// </summary>
        public int editMode; //1为编辑操作，其它为添加操作
        public Core.Model.Goods.SupplierInfo supplierInfo = new Core.Model.Goods.SupplierInfo();
        private Core.Business.Goods.Supplier supplier = new Core.Business.Goods.Supplier();
        /// <summary>
        /// Read from the query string on a normal page load; Update does not use it and reads the
        /// key from hfKey instead.
        /// </summary>
        private string supplierCode;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtName;
        protected PRINENOR.Controls.TextBox txtInputCode;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        #region 页面初始操作
        protected void Page_Load(object sender, EventArgs e)
        {
            //---若为AJAX处理，则分解处理---
            string postAction = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(postAction))
            {
                // The act value is lower-cased, so "Add" and "ADD" also match.
                postAction = postAction.ToLower();
                bool result = false;
                string errInfo = null;
                switch (postAction)
                {
                    case "add":
                        result = Add(out errInfo);
                        break;
                    case "update":
                        result = Update(out errInfo);
                        break;
                }
                // An unrecognised act leaves result false and errInfo null, which produces the
                // "未知的参数值" error message.
                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(errInfo))
                    {
                        errInfo = "未知的参数值：act=" + postAction;
                    }
                    this.ResponseError(errInfo);
                }
                // Returning here keeps the AJAX request from running the page-load logic below.
                return;
            }
            //---若非AJAX处理，就为初始加载页面处理---

            supplierCode = context.GetStringFromQueryString("suppliercode");
            if (!string.IsNullOrEmpty(supplierCode))
            {
                editMode = 1;
            }
            // The form is filled only on the first GET, so values typed before a postback are not
            // overwritten.
            if ((!Page.IsPostBack) && editMode == 1)
            {
                supplierInfo = supplier.GetEntity(supplierCode);
                // An empty Supplier_Code on the returned entity is treated as "not found", and the
                // request ends with a message.
                if (string.IsNullOrEmpty(supplierInfo.Supplier_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                
                // Stored values are HTML-encoded, so they are decoded before being put into the
                // text boxes.
                txtName.Text = Utils.StringHelper.HtmlDecode(supplierInfo.Supplier_Name);
                txtInputCode.Text = Utils.StringHelper.HtmlDecode(supplierInfo.Input_Code);
                hfKey.Value = supplierInfo.Supplier_Code.ToString();
            }
        }
        #endregion

        #region Add:AJAX-提交刷新页面操作======================================
        /// <summary>
        /// Add:AJAX-提交刷新页面操作
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Starts from a new entity so that no values left over from a page load are saved.
            supplierInfo = new Core.Model.Goods.SupplierInfo();

            #region 数据赋值及校验
            try
            {
                //字符转化
                supplierInfo.Supplier_Name = Utils.StringHelper.HtmlEncode(Request.Form["txtName"]);
                supplierInfo.Input_Code = Utils.StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                // The input code is stored in upper case, so "abc" is saved as "ABC".
                supplierInfo.Input_Code = supplierInfo.Input_Code.ToUpper();

                //校验
                if (string.IsNullOrEmpty(supplierInfo.Supplier_Name))
                {
                    errorInfo = "01|供应商名称不能为空!";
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
                // New suppliers are always created with the Enabled status.
                supplierInfo.Status = ((int)(Core.Enums.DictDataStatus.Enabled)).ToString("d");
                 
                string result = null;
                // When Add fails, its out message becomes the error returned to the client.
                bool opResult = supplier.Add(supplierInfo, out result);
                if (opResult)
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
        #endregion

        #region Update:AJAX-提交刷新页面操作======================================
        /// <summary>
        /// Update:AJAX-提交刷新页面操作
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The supplier key comes from the hidden hfKey field that the initial load filled.
            string supplierCodeOnUpdate = Request.Form["hfKey"];

            string oldSupplierName = "";
            #region 获取原始数据
            try
            {
                supplierInfo = supplier.GetEntity(supplierCodeOnUpdate);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The name is captured before the form values overwrite it, so Update receives both
            // the old name and the new one.
            oldSupplierName = supplierInfo.Supplier_Name;
            #endregion

            #region 数据赋值及校验
            try
            {
                //字符转化
                supplierInfo.Supplier_Name = Utils.StringHelper.HtmlEncode(Request.Form["txtName"]);
                supplierInfo.Input_Code = Utils.StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                // Mirrors Add: the input code is upper-cased, and an empty name is rejected with
                // "01|".
                supplierInfo.Input_Code = supplierInfo.Input_Code.ToUpper();
                
                //校验
                if (string.IsNullOrEmpty(supplierInfo.Supplier_Name))
                {
                    errorInfo = "01|供应商名称不能为空!";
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
                string result = null;
                // The status and other fields loaded by GetEntity are passed on unchanged; only
                // the name and input code are replaced.
                bool opResult = supplier.Update(supplierInfo, oldSupplierName, out result);
                if (opResult)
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
        #endregion
    }
}

/*
 * Serves one page that both shows the supplier edit form and answers its save calls. When the
 * query string carries act=add or act=update, Page_Load runs Add or Update. These read the posted
 * txtName, txtInputCode and hfKey values, HTML-encode them into the shared supplierInfo field and
 * pass it to the Supplier business object, then the page replies through ResponseOk or
 * ResponseError and stops. Without act, a suppliercode query value switches editMode to 1, and the
 * first load fills the form from the stored record, keeping its key in hfKey for the later update
 * call.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

namespace PRINENOR.Modules.ObneVel.gift
{
    public class supplier_edit : BasePage_Edit
    {
        //0：常规新增修改记录; 1：指定编辑某条记录
        public int editMode = 0;   

        /// <summary>
        /// Shared by Page_Load, Add and Update, and each of them replaces it before use, so a value
        /// loaded for the form is never the one saved.
        /// </summary>
        public SupplierInfo supplierInfo = new SupplierInfo();

        Supplier supplier = new Supplier();
        string supplierCode;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtName;
        protected PRINENOR.Controls.TextBox txtInputCode;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes the match case-insensitive, so act=ADD also runs Add.
                act = act.ToLower();

                bool succeeded = false;
                string errorInfo = null;
                // Any other act value leaves succeeded false and errorInfo null, so ResponseError
                // is called with null.
                switch (act)
                {
                    case "add":
                        succeeded = Add(out errorInfo);
                        break;
                    case "update":
                        succeeded = Update(out errorInfo);
                        break;
                }

                if (succeeded) { ResponseOk(); }
                else
                {
                    if (string.IsNullOrEmpty(act)) { errorInfo = "未知的参数值：act=" + act; }
                    ResponseError(errorInfo);
                }

                // Returning here keeps a save call from also running the form-filling code below.
                return;
            }

            supplierCode = context.GetStringFromQueryString("suppliercode");

            if (!string.IsNullOrEmpty(supplierCode))
            {
                editMode = 1;
            }

            // Filling only on the first load keeps posted-back control values from being
            // overwritten.
            if (!Page.IsPostBack)
            {
                //编辑页面加载时，读取实体信息，填入控件，如果该实体不存在，退出页面
                if (editMode == 1)
                {
                    supplierInfo = supplier.GetEntity(supplierCode);
                    // A blank Supplier_Code on the loaded entity counts as a missing record, and
                    // Response.End stops the page before any control is filled.
                    if (string.IsNullOrEmpty(supplierInfo.Supplier_Code)) { Response.Write("该记录不存在或已经删除!"); Response.End(); }

                    // Values are stored HTML-encoded by Add and Update, so they are decoded before
                    // going into the text boxes.
                    txtName.Text = StringHelper.HtmlDecode(supplierInfo.Supplier_Name);

                    txtInputCode.Text = StringHelper.HtmlDecode(supplierInfo.Input_Code);

                    // hfKey carries the supplier code to Update, which reads it back from
                    // Request.Form.
                    hfKey.Value = supplierInfo.Supplier_Code.ToString();
                }

            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns>返回值是否添加成功</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            supplierInfo = new SupplierInfo();
            #region 为实体赋值并且进行校验
            try
            {
                // Values come straight from Request.Form under the control names txtName and
                // txtInputCode.
                supplierInfo.Supplier_Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                supplierInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                // The input code is stored upper case, e.g. "abc" becomes "ABC".
                supplierInfo.Input_Code = supplierInfo.Input_Code.ToUpper();
                // The name check runs after encoding; the "01|" prefix is part of the message text
                // returned to the caller.
                if (string.IsNullOrEmpty(supplierInfo.Supplier_Name)) { errorInfo = "01|供应商名称不能为空!"; return false; }
            }
            catch (Exception ex) { errorInfo = "数据赋值及校验失败：" + ex.Message; return false; }
            #endregion
            #region 添加记录
            try
            {
                // New suppliers always start Enabled; ToString("d") stores the enum's numeric
                // value as a string.
                supplierInfo.Status = PRINENOR.Modules.ObneVel.Core.Enums.DictDataStatus.Enabled.ToString("d");
                string addError = null;
                // On failure the business layer's message is passed through unchanged as
                // errorInfo.
                bool result = supplier.Add(supplierInfo, out addError);
                if (!result)
                {
                    errorInfo = addError;
                    return false;
                }

                //添加成功返回true
                return true;

            }
            catch (Exception ex) { errorInfo = "执行添加时发生异常：" + ex.Message; return false; }
            #endregion
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns>返回值是否修改成功</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            string strKey = Request.Form["hfKey"];

            #region 为实体赋值并且进行校验
            string oldCode = "";
            #region 获取实体信息

            // Starting from the stored entity keeps every field the form does not post, such as
            // Status and Supplier_Code, at its saved value.
            try { supplierInfo = supplier.GetEntity(strKey); }
            catch (Exception ex) { errorInfo = "获取源数据失败：" + ex.Message; return false; }

            // oldCode receives the supplier name as it was before the edit and is handed to
            // supplier.Update together with the new values.
            oldCode = supplierInfo.Supplier_Name;
            #endregion

            try
            {
                supplierInfo.Supplier_Name = StringHelper.HtmlEncode(Request.Form["txtName"]);
                supplierInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                supplierInfo.Input_Code = supplierInfo.Input_Code.ToUpper();
                if (string.IsNullOrEmpty(supplierInfo.Supplier_Name)) { errorInfo = "01|供应商名称不能为空!"; return false; }
            }
            catch (Exception ex) { errorInfo = "数据赋值及校验失败：" + ex.Message; return false; }
            #endregion

            #region 保存修改并返回执行结果
            try
            {
                string updateError = null;
                bool result = supplier.Update(supplierInfo, oldCode, out updateError, null); ;
                if (!result)
                {
                    errorInfo = updateError;
                    return false;
                }

                return true;
            }
            catch (Exception ex) { errorInfo = "执行更新时发生异常：" + ex.Message; return false; }
            #endregion
        }

    }
}

/*
 * Adds or edits one product-type spec, made of a name and a text of values. A request carrying
 * "act" is a form post: Add or Update reads the posted fields, HTML-encodes the name, trims the
 * values, rejects either when empty, and hands the entity to ProductType, whose result becomes an
 * ok or error reply. Without "act", the query string picks the mode and, on the first load in edit
 * mode, the stored spec fills the form. Hidden fields carry the keys between the two requests:
 * hfProductTypeID holds the owning type for Add, and hfKey holds the spec id for Update.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// producttype_spec_edit 的摘要说明
    /// </summary>
    public partial class producttype_spec_edit : BasePage_Edit
    {
        /// <summary>
        /// One business object serves every spec operation on this page: loading for the form,
        /// adding, and updating.
        /// </summary>
        ProductType productType = new ProductType();

        /// <summary>
        /// editMode is derived from specID; the values are listed beside it.
        /// </summary>
        public int editMode = 0; //是0：代表添加操作   是1：代表编辑操作

        /// <summary>
        /// Reassigned by the edit-mode load, by Add and by Update, so it holds whichever spec the
        /// current request is working on.
        /// </summary>
        public ProductTypeSpecInfo specInfo = new ProductTypeSpecInfo();

        private int specID;  //获取规格编号

        private int productTypeID; //获取商品类型编号

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtSpecName;
        protected PRINENOR.Controls.TextBox txtValues;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfProductTypeID;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];  		//获取当前的操作状态值

            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing lets "Add" or "UPDATE" match the cases below.
                act = act.ToLower();
                bool ifok = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        ifok = Add(out errorInfo);
                        break;

                    case "update":
                        ifok = Update(out errorInfo);
                        break;
                }

                // Any act other than add or update leaves ifok false, so it reaches ResponseError
                // with errorInfo as the switch left it.
                if (ifok)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
            }
            else
            {
                // A value of -1 is treated as "no specID" and keeps add mode; any other value,
                // such as specID=5, sets editMode to 1.
                specID = context.GetIntFromQueryString("specID");
                //如果存在  说明是编辑操作
                if (specID != -1)
                {
                    editMode = 1;
                }

                //如果是 0 说明是添加操作
                if (editMode == 0)
                {
                    // typeID is read only when adding, since editing finds the spec by its own id.
                    productTypeID = context.GetIntFromQueryString("typeID");
                    //如果 取得的值 为-1 那就证明非法访问。
                    if (productTypeID == -1)
                    {
                        // An add request without a usable typeID stops here, before the hidden
                        // field or form is written.
                        Response.Write("参数[productTypeID]的值无效!");
                        Response.End();
                    }
                }

                //判断是否回发  防止重复绑定
                if (!base.IsPostBack)
                {
                    // In edit mode productTypeID remains 0 here, so the hidden field is written as
                    // "0".
                    hfProductTypeID.Value = productTypeID.ToString();

                    //如果为1 说明是编辑操作 
                    if (editMode == 1)
                    {
                        // The spec is looked up by its own id only; the type it belongs to is not
                        // needed to load it.
                        specInfo = productType.GetSpecEntity(specID);

                        // An empty Spec_Name is taken to mean the spec was not found; no null
                        // check is made on specInfo.
                        if (string.IsNullOrEmpty(specInfo.Spec_Name))
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }
                        txtSpecName.Text = Server.HtmlDecode(specInfo.Spec_Name);
                        // Values are shown as stored, without decoding, while the name is
                        // HTML-decoded.
                        txtValues.Text = specInfo.Spec_Values;
                        // The spec id goes into hfKey so that the later update post can reload the
                        // same record.
                        hfKey.Value = specInfo.Spec_ID.ToString();

                    }
                }

            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // This parse sits outside the try, so a missing hfProductTypeID throws instead of
            // returning errorInfo.
            int typeID = int.Parse(Request.Form["hfProductTypeID"]);

            specInfo = new ProductTypeSpecInfo();

            try
            {
                // Encoding happens before the empty check, so a missing or blank name fails the
                // check below.
                specInfo.Spec_Name = StringHelper.HtmlEncode(Request.Form["txtSpecName"]);
                // A missing txtValues field throws here and is reported through the catch below.
                specInfo.Spec_Values = Request.Form["txtValues"].Trim();

                // The name is checked before the values, so with both empty only the name message
                // comes back; the "01|" prefix is shared by both validation messages.
                if (string.IsNullOrEmpty(specInfo.Spec_Name))
                {
                    errorInfo = "01|规格名不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(specInfo.Spec_Values))
                {
                    errorInfo = "01|规格值不能为空!";
                    return false;
                }

                //所属的商品类型
                specInfo.ProductType_ID = typeID;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //执行规格添加
                string _errorInfo = null;
                // On a false return, the message from AddSpec is passed through unchanged as
                // errorInfo.
                bool ifok = productType.AddSpec(specInfo, out _errorInfo);
                if (ifok)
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


        /// <summary>
        /// 更新
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // This is the spec id that the edit-mode load wrote into hfKey.
            string key = Request.Form["hfKey"];


            string oldSpecName = string.Empty;

            #region 获取源数据

            try
            {
                // A missing or non-numeric key makes int.Parse throw, which is reported as a
                // failure to load the source data.
                specInfo = productType.GetSpecEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            #endregion

            // The old name is kept for logging before the posted value replaces it.
            oldSpecName = specInfo.Spec_Name; //记录日志用

            #region 赋值及校验

            try
            {
                specInfo.Spec_Name = StringHelper.HtmlEncode(Request.Form["txtSpecName"]);
                // ProductType_ID is not set here, so the spec stays under the type it was loaded
                // with; only the name and values change.
                specInfo.Spec_Values = Request.Form["txtValues"].Trim();

                if (string.IsNullOrEmpty(specInfo.Spec_Name))
                {
                    errorInfo = "01|规格名不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(specInfo.Spec_Values))
                {
                    errorInfo = "01|规格值不能为空!";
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
                //执行规格属性更新
                string _errorInfo = null;
                // UpdateSpec receives the updated entity together with the name it had before this
                // post.
                bool ifok = productType.UpdateSpec(specInfo, oldSpecName, out _errorInfo);
                if (ifok)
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
                // Exceptions thrown from UpdateSpec are turned into an error reply rather than
                // leaving the page.
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

    }
}

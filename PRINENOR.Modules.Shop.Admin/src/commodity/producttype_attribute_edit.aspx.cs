/*
 * Serves the rename form for an existing product-type attribute in two modes. A request with a
 * non-empty act query value is a form submit. Only "update" is handled, and Page_Load answers it
 * through ResponseOk or ResponseError and stops. Any other request renders the page. An
 * attributeID in the query selects edit mode, which on first load fills the name box and the
 * hidden key hfKey. Update later reads hfKey back from the posted form to reload and save the
 * record.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    /// <summary>
    /// commodity_producttype_attribute_edit 的摘要说明。
    /// </summary>
    public partial class producttype_attribute_edit : BasePage_Edit
    {
        /// <summary>
        /// Business object used for every load and save made by this page instance.
        /// </summary>
        ProductType productType = new ProductType();
        public AttributeInfo attributeInfo = new AttributeInfo();
        /// <summary>
        /// Stays 0 until Page_Load finds an attributeID in the query string, then becomes 1; it
        /// decides whether productTypeID must be present.
        /// </summary>
        public int editMode = 0;
        int attributeID;
        int productTypeID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A non-empty act marks a submit request, which is answered here and never renders the
            // form.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-cased so "Update" and "UPDATE" reach the same case; any other value leaves
                // isSuccess false and goes to ResponseError.
                act = act.ToLower();
                bool isSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "update":
                        {
                            isSuccess = Update(out errorInfo);
                            break;
                        }
                    default:
                        break;
                }

                if (isSuccess)
                    ResponseOk();
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;

                    ResponseError(errorInfo);
                }

                // Returning here keeps submit requests out of the rendering steps below.
                return;
            }

            //==>>处理入参
            attributeID = context.GetIntFromQueryString("attributeID");
            // -1 is the value treated as absent; any other number switches to edit mode, so
            // productTypeID is then never read.
            if (attributeID !=-1)
            {
                editMode = 1;
            }

            if (editMode == 0)
            {
                productTypeID = context.GetIntFromQueryString("productTypeID");
                // In add mode a missing product type ends the response with a message, and
                // Response.End stops the rest of the request.
                if (productTypeID == -1)
                {
                    Response.Write("参数[productTypeID]的值无效!");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                // In edit mode productTypeID was never read, so the hidden field holds "0".
                hfProductTypeID.Value = productTypeID.ToString();
                //编辑状态
                if (editMode == 1)
                {
                    // An empty name is taken to mean the record is missing or deleted, and the
                    // response ends.
                    attributeInfo = productType.GetAttributeEntity(attributeID, true);
                    if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // Decoded because Update stores the name HTML-encoded; hfKey carries the ID
                    // into the later submit request.
                    txtAttributeName.Text = Server.HtmlDecode(attributeInfo.Attribute_Name);
                    hfKey.Value = attributeInfo.Attribute_ID.ToString();
                }
            }
        }

        /// <summary>
        /// Returns true only when UpdateAttribute succeeds; every failure returns false with a
        /// message in errorInfo instead of throwing.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string attributeID = Request.Form["hfKey"];
            //==>>处理用户入参
            try
            {
                // int.Parse is inside the try, so a missing or non-numeric hfKey is reported as a
                // load failure.
                attributeInfo = productType.GetAttributeEntity(int.Parse(attributeID), false);
            }
            catch (Exception ex)
            {
                errorInfo = string.Format("获取源数据失败：{0}", ex.Message);
                return false;
            }

            //==>>数据赋值及校验
            try
            {
                // Only the name comes from the form; every other field keeps the value just
                // reloaded from storage.
                attributeInfo.Attribute_Name = StringHelper.HtmlEncode(Request.Form["txtAttributeName"]);
                if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                {
                    errorInfo = "01|属性名称不能为空!";
                    return false;
                }

                // Value_Type is not posted by this form, so this check fails only when the stored
                // record has none.
                if (string.IsNullOrEmpty(attributeInfo.Value_Type))
                {
                    errorInfo = "01|值类型不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = string.Format("数据赋值及校验失败：{0}", ex.Message);
                return false;
            }

            //==>>执行更新
            try
            {
                string error = null;
                // When the business layer reports failure without throwing, its own error text is
                // passed on unchanged.
                bool forUpdate = productType.UpdateAttribute(attributeInfo, ref error);

                if (forUpdate)
                    return true;
                else
                {
                    errorInfo = error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = string.Format("执行更新时发生异常：{0}", ex.Message);
                return false;
            }
        }
    }
}

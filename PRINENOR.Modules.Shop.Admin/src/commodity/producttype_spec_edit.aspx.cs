/*
 * Renames an existing spec. Requests with act=update are answered from the posted form through
 * Update, ResponseOk or ResponseError, and never render. Other requests render the form. An
 * attributeID in the query loads the spec and fills the name box and the hidden key hfKey, which
 * Update reads back.
 */
using System;
using System.Web.UI;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
namespace PRINENOR.Modules.Shop.Admin.commodity
{
    /// <summary>
    /// producttype_spec_edit 的摘要说明。
    /// </summary>
    public partial class producttype_spec_edit : BasePage_Edit
    {
        ProductType productType = new ProductType();
        public AttributeInfo attributeInfo = new AttributeInfo();
        /// <summary>
        /// Becomes 1 when the query carries an attributeID; productTypeID is required only while
        /// this stays 0.
        /// </summary>
        public int editMode = 0;
        int productTypeID;
        int attributeID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-cased before matching; only "update" is handled, and anything else is
                // answered with ResponseError.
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

                // Submit requests end here and skip the form rendering below.
                return;
            }

            //==>>处理页面入参
            attributeID = context.GetIntFromQueryString("attributeID");
            // -1 is treated as no attributeID, so the page stays in add mode.
            if (attributeID != -1)
            {
                editMode = 1;
            }
            if (editMode == 0)
            {
                productTypeID = context.GetIntFromQueryString("productTypeID");
                // Without an attributeID a product type is required; if it is missing,
                // Response.End stops the request.
                if (productTypeID == -1)
                {
                    Response.Write("参数[productTypeID]的值无效!");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                // Holds "0" in edit mode, because productTypeID is left unread there.
                hfProductTypeID.Value = productTypeID.ToString();

                //编辑状态
                if (editMode == 1)
                {
                    // A record with an empty name is treated as missing, and the response ends.
                    attributeInfo = productType.GetAttributeEntity(attributeID, true);
                    if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // The stored name is HTML-encoded by Update, so it is decoded before being
                    // shown.
                    txtAttributeName.Text = Server.HtmlDecode(attributeInfo.Attribute_Name);
                    hfKey.Value = attributeInfo.Attribute_ID.ToString();
                }
            }
        }

        /// <summary>
        /// Returns true only when UpdateAttribute succeeds; every failure is turned into a message
        /// in errorInfo.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string attributeID = Request.Form["hfKey"];
            //==>>处理用户入参
            try
            {
                // A bad or missing hfKey makes int.Parse throw inside the try, which is reported
                // as a load failure.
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
                // Only the name is overwritten; the other fields keep their reloaded values.
                attributeInfo.Attribute_Name = StringHelper.HtmlEncode(Request.Form["txtAttributeName"]);
                if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                {
                    errorInfo = "01|属性名称不能为空!";
                    return false;
                }

                // This form posts no value type, so the check depends only on the stored record.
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
                // A failure reported without an exception passes the business layer's message
                // through unchanged.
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

/*
 * Adds one value to an attribute. The form request needs attributeID in the query, and on first
 * load that ID is copied into hfAttributeID. The act=add submit reads the ID back, HTML-encodes
 * the posted text and saves it through AddAttributeValue, replying with ResponseOk or
 * ResponseError.
 */
using System;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    /// <summary>
    /// commodity_producttype_specvalue_add 的摘要说明。
    /// </summary>
    public partial class producttype_specvalue_add : BasePage_Edit
    {
        ProductType productType = new ProductType();
        int attributeID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Only "add" is handled; any other act is answered with ResponseError.
                act = act.ToLower();
                bool isSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        {
                            isSuccess = Add(out errorInfo);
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

                // Submit requests stop here and never reach the query checks below.
                return;
            }

            //==>>处理入参
            attributeID = context.GetIntFromQueryString("attributeID");
            // A missing attributeID ends the response, so the form is never shown without one.
            if (attributeID == -1)
            {
                Response.Write("参数[attributeID]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                hfAttributeID.Value = attributeID.ToString();
            }
        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Parsed outside the try blocks, so a missing or non-numeric hfAttributeID throws out
            // of Add instead of setting errorInfo.
            int _attributeID = int.Parse(Request.Form["hfAttributeID"]);
            AttributeValueInfo entityInfo = new AttributeValueInfo();
            //==>>处理用户入参
            try
            {
                // The text is stored HTML-encoded; an empty result is rejected with a
                // "01|"-prefixed message.
                entityInfo.Value_Text = StringHelper.HtmlEncode(Request.Form["txtValueText"]);
                if (string.IsNullOrEmpty(entityInfo.Value_Text))
                {
                    errorInfo = "01|属性值不能为空!";
                    return false;
                }

                // The value is linked to the attribute ID carried through the hidden field.
                entityInfo.Attribute_ID = _attributeID;
            }
            catch (Exception ex)
            {
                errorInfo = string.Format("数据赋值及校验失败：{0}", ex.Message);
                return false;
            }

            //==>>执行添加
            try
            {
                string error = null;
                // When AddAttributeValue fails without throwing, its error text becomes errorInfo
                // as-is.
                bool forAdd = productType.AddAttributeValue(entityInfo, ref error);

                if (forAdd)
                    return true;
                else
                {
                    errorInfo = error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = string.Format("执行添加时发生异常：{0}", ex.Message);
                return false;
            }
        }
    }
}

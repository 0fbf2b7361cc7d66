/*
 * Adds a value to a product attribute. A request with act in its query string is handled as an
 * AJAX call: act=add runs Add and answers through ResponseOk or ResponseError, and any other act
 * gets an error answer. Otherwise the page checks the attributeID query value and, on first load,
 * puts it in the hidden field hfAttributeID, which the AJAX post sends back for Add to read.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_attributevalue_add : BasePage_Edit
    {
        private int attributeID;
      
      
        ProductType productType = new ProductType();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
               if (!string.IsNullOrEmpty(act))
            {
                // AJAX调用传值
                act = act.ToLower();
                bool exec_ret = false;
                string exec_info = null;

                #region 异步调用
                switch (act)
                {
                    case "add":
                        exec_ret = Add(out exec_info);
                        break;
                    default: break;
                }
                #endregion

                if (exec_ret)
                {
                    this.ResponseOk();
                }
                else
                {
                    // When Add fails, its own message is sent; only an act other than add gets the
                    // unknown-value message.
                    if (act != "add")
                    {
                        exec_info = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(exec_info);
                }
                return;
            }

            #region 校验传来的查询参数值
            attributeID = context.GetIntFromQueryString("attributeID");
            if (attributeID == -1)
            {
                Response.Write("参数[attributeID]的值无效！");
                Response.End();
            }
            #endregion

            if (!Page.IsPostBack)
            {
                 this.hfAttributeID.Value = attributeID.ToString();
            }
        }

        #region 事件处理（添加、修改、删除）

        /// <summary>
        /// 添加属性值
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The attribute ID comes from the posted hidden field, not from the query string.
            int current_attributeID = Int32.Parse(Request.Form["hfAttributeID"]);

            //1)装填数据
            AttributeValueInfo attributeValueInfo = new AttributeValueInfo();
            try
            {
                // The text is HTML-encoded before the empty check. An empty value fails with a
                // message prefixed 01|.
                attributeValueInfo.Value_Text = StringHelper.HtmlEncode(Request.Form["txtValueText"]);
                if (string.IsNullOrEmpty(attributeValueInfo.Value_Text))
                {
                    errorInfo = "01|属性值不能为空!";
                    return false;
                }

                attributeValueInfo.Attribute_ID = current_attributeID;

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string _errorInfo = null;
                // AddAttributeValue reports a refused add through the ref string, which becomes
                // errorInfo. Any exception it throws is caught below and reported the same way.
                bool ret = productType.AddAttributeValue(attributeValueInfo, ref _errorInfo);
                if (!ret)
                {
                    errorInfo = _errorInfo;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}

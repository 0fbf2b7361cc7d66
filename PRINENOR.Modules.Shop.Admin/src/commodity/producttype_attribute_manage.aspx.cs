/*
 * Admin page listing the attributes of one product type and deleting single attributes. A plain
 * GET with typeID checks that the type exists and stores the id in the hfProductTypeID hidden
 * field. Later posts read that field back: act=loadData binds the attribute list to the repeater
 * and writes only its rendered HTML, and act=del deletes one attribute and answers through
 * ResponseOk or ResponseError. GetValueString flattens one attribute's values into a single
 * string.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.Log;
using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_attribute_manage : BasePage_Edit
    {
        public int typeID = 0;
        public int rdCnt = 0;

        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region ajax operations

                bool isOk = false;
                string errorInfoWhenOperate = null;

                switch (act)
                {
                    case "loadData":
                        // Only attributes with UsageMode '1' are listed, in Attribute_ID order.
                        // rdCnt is set from the row count after binding.
                        int productTypeID = int.Parse(Request.Form["hfProductTypeID"]);
                        DataTable dt = productType.GetAttributeList(productTypeID, "UsageMode='1'", "Attribute_ID ASC");
                        rpMain.DataSource = dt;
                        rpMain.DataBind();
                        rdCnt = dt.Rows.Count;
                        // The page writes only the repeater's HTML and then ends the response, so
                        // the break and the shared result handling below are never reached for
                        // loadData.
                        Response.Write(new PRINENOR.Utils.Control().RenderControl(this.rpMain));
                        Response.End();
                        break; ;
                    case "del":
                        isOk = Delete(out errorInfoWhenOperate);
                        break;
                }

                //根据操作结果返回
                if (isOk)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfoWhenOperate = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfoWhenOperate);
                }

                #endregion
            }
            else
            {

                // -1 marks a missing or invalid typeID. The request stops with a message.
                typeID = context.GetIntFromQueryString("typeID");
                if (typeID == -1)
                {
                    Response.Write("参数[typeID]的值无效！");
                    Response.End();
                    return;
                }
                if (!Page.IsPostBack)
                {
                    // A null entity or a Type_ID of 0 means the type is gone. Otherwise the id
                    // goes into hfProductTypeID for the later loadData post.
                    productTypeInfo = productType.GetEntity(typeID);
                    if (productTypeInfo == null || productTypeInfo.Type_ID == 0)
                    {
                        Response.Write("商品类型不存在或已经删除!");
                        Response.End();
                    }
                    else
                    {
                        this.hfProductTypeID.Value = typeID.ToString();
                    }
                }
            }
        }
        public ProductTypeInfo productTypeInfo = new ProductTypeInfo();
        ProductType productType = new ProductType();

        /// <summary>
        /// The attribute id comes from the "attributeID" form field. A missing or non-numeric value
        /// is reported as a validation failure rather than thrown. When DeleteAttribute returns
        /// false, the message it puts in its out parameter becomes errorInfo.
        /// </summary>
        private bool Delete(out string errorInfo)
        {
            errorInfo = string.Empty;

            int attributeID = 0;
            try
            {
                attributeID = int.Parse(Request.Form["attributeID"]);
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string deleted = null;
                bool isok = productType.DeleteAttribute(attributeID,out deleted);
                if (isok)
                {
                    return true;
                }
                errorInfo = deleted;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Values are read in ORDER_Index order. Each value is appended as "|value" followed by a
        /// line break, and the single leading '|' is then removed. For example, values Red and Blue
        /// give "Red", line break, "|Blue", line break. No values gives an empty string.
        /// </summary>
        public string GetValueString(int attributeID)
        {
            string valuesText = string.Empty;
            StringBuilder sbValues = new StringBuilder();
            DataTable dtValues = productType.GetAttributeValueDataList(attributeID, "", "ORDER_Index ASC");
            if (dtValues != null && dtValues.Rows.Count > 0)
            {
                foreach (DataRow dr in dtValues.Rows)
                {
                    string value = dr["Value_Text"].ToString();
                    sbValues.AppendLine("|" + value);
                }
            }
            valuesText = sbValues.ToString();
            if (valuesText.StartsWith("|"))
            {
                valuesText = valuesText.Remove(0, "|".Length);
            }
            return valuesText;
        }
    }
}

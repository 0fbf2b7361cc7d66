/*
 * Serves an admin page that adds or edits an attribute of a product type, together with its list
 * of allowed values. Requests with act in the query string are saving posts. For these, Add or
 * Update read the form, HTML-encode the name, split the "|"-separated values into
 * AttributeValueInfo entries and pass the result to the ProductType business object, answering
 * through ResponseOk or ResponseError. Other requests render the form: adding requires a
 * productTypeID, and on the first request the value-type radio list is filled from
 * AttributeValueType before a value is selected in it. In edit mode the stored attribute fills the
 * controls and its ID goes into hfKey, which Update later reads back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PRINENOR.Utils;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Enums.ProductAttribute;
using PRINENOR.Modules.Shop.Core.Enums.ProductAttribute.Converter;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_attribute_add : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        /// <summary>
        /// 0 means adding and 1 means editing; an attributeID in the query string switches it to 1.
        /// </summary>
        public int editMode;

        public AttributeInfo attributeInfo = new AttributeInfo();

        private int attributeID; //商品属性标识符值
        /// <summary>
        /// Read from the query string only in add mode, so it stays 0 when editing.
        /// </summary>
        private int productTypeID; //商品类型标识符值

        private ProductType productType = new ProductType();


        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a saving post, which is answered and finished here before any
            // query-string handling below.
            string strAct = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strAct))
            {
                strAct = strAct.ToLower();
                bool success = false;
                string errorInfo = null;
                switch (strAct)
                {
                    case "add":
                        success = this.Add(out errorInfo);
                        break;
                    case "update":
                        success = this.Update(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (success)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // An unknown act leaves errorInfo null, so it is replaced with a message
                    // naming the value received.
                    if (strAct != "add" && strAct != "update") errorInfo = "未知的参数值：act=" + strAct;

                    ResponseError(errorInfo);
                    return;
                }

            }

            attributeID = context.GetIntFromQueryString("attributeID");
            if (attributeID != -1)
                editMode = 1; //编辑修改

            if (editMode == 0)
            {
                productTypeID = context.GetIntFromQueryString("productTypeID");
                // Adding needs the owning product type; without it the response ends with a
                // message and no form is rendered.
                if (productTypeID == -1)
                {
                    this.Response.Write("参数[productTypeID]的值无效!");
                    this.Response.End();
                }
            }

            
            if (!Page.IsPostBack)
            {
                // The list must be filled before SelectedValue is set, because ASP.NET throws when
                // the value is not among the items; the empty catch blocks then leave nothing
                // selected.
                LoadAttributeValueTypes();
                try
                {
                    this.rblAttributeValueType.ClearSelection();
                    // "1" is the default for a new attribute; in edit mode it is replaced below by
                    // the stored type.
                    this.rblAttributeValueType.SelectedValue = "1";
                }
                catch
                { 
                }

                // In edit mode productTypeID was never read, so this writes "0", and Update
                // ignores values that are not positive.
                this.hfProductTypeID.Value = productTypeID.ToString();


                if (editMode == 1)
                {
                    // A record counts as missing when its name comes back empty, rather than by a
                    // null check.
                    this.attributeInfo = productType.GetAttributeEntity(attributeID, true);
                    if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                    {
                        this.Response.Write("该记录不存在或已经删除!");
                        this.Response.End();
                    }

                    // Names are saved HTML-encoded, so they are decoded for the text box.
                    this.txtAttributeName.Text = Server.HtmlDecode(attributeInfo.Attribute_Name);
                    try
                    {
                        this.rblAttributeValueType.ClearSelection();
                        this.rblAttributeValueType.SelectedValue = attributeInfo.Value_Type;
                    }
                    catch
                    { 
                    }

                    // This rebuilds the "|"-separated text the user typed. Each value gets a
                    // leading "|"; only the first "|" is then removed. For
                    // example, values A and B give "A|B".
                    StringBuilder s = new StringBuilder();
                    foreach (AttributeValueInfo AVI in attributeInfo.Values)
                    {
                        s.Append("|" + AVI.Value_Text);
                    }
                    string valuesText = s.ToString();
                    if (valuesText.StartsWith("|")) valuesText = valuesText.Remove(0, "|".Length);
                    this.txtValues.Text = valuesText;

                    // hfKey carries the ID to the update post, which reads it from the form.
                    hfKey.Value = attributeInfo.Attribute_ID.ToString();
                }
            }
        }

        
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The product type comes from the hidden field written on the first render, since act
            // requests never read the query string.
            int tmpProductTypeID = Int32.Parse(this.Request.Form["hfProductTypeID"]);
            attributeInfo = new AttributeInfo();

            //准备数据以便插入记录
            try
            {
                attributeInfo.Attribute_Name = StringHelper.HtmlEncode(this.Request.Form["txtAttributeName"]);
                attributeInfo.Value_Type = this.Request.Form["rblAttributeValueType"];
                attributeInfo.ProductType_ID = tmpProductTypeID;
                attributeInfo.UsageMode = "1";

                // If the txtValues field is absent, Trim throws, and the catch below reports it as
                // an assignment failure.
                string values = this.Request.Form["txtValues"].Trim();

                if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                {
                    errorInfo = "01|属性名称不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(attributeInfo.Value_Type))
                {
                    errorInfo = "01|值类型不能为空!";
                    return false;
                }
                // Value types 1 and 2 need at least one value, while other types may post an empty
                // box.
                if ((attributeInfo.Value_Type == "1") || (attributeInfo.Value_Type == "2"))
                {
                    if (string.IsNullOrEmpty(values))
                    {
                        errorInfo = "01|属性值不能为空!";
                        return false;
                    }
                }

                // Split keeps empty items, so "a||b" or an empty string produce entries with empty
                // Value_Text. Line breaks typed into the values stay inside each value.
                string[] valueArray = values.Split('|');
                foreach (string value in valueArray)
                {
                    attributeInfo.Values.Add(new AttributeValueInfo() { Value_Text = value });
                }
                // For type 3 any parsed values are dropped, so for example type 3 with "a|b" is
                // still saved with no values.
                if (attributeInfo.Value_Type == "3")
                    attributeInfo.Values.Clear();
                attributeInfo.UsageMode = "1";
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //数据插入
            try
            {
                string dbErrMsg = null;
                // A false return with dbErrMsg filled is passed on as the error text; exceptions
                // are reported with their own message.
                bool success = productType.AddAttribute(attributeInfo, ref dbErrMsg);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = dbErrMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string strKey = this.Request.Form["hfKey"];

            //获取现有数据
            try
            {
                // The stored attribute is loaded first so fields the form does not carry keep
                // their saved values; a non-numeric hfKey throws and is reported as a load
                // failure.
                attributeInfo = productType.GetAttributeEntity(Int32.Parse(strKey), false);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            //准备数据以便更新记录
            try
            {
                attributeInfo.Attribute_Name = StringHelper.HtmlEncode(this.Request.Form["txtAttributeName"]);
                attributeInfo.Value_Type = this.Request.Form["rblAttributeValueType"];
                // productTypeID is only read from the query string on non-act requests, so the
                // stored product type is kept unless the form carries a valid one.
                int formProductTypeID;
                if (Int32.TryParse(this.Request.Form["hfProductTypeID"], out formProductTypeID) && formProductTypeID > 0)
                    attributeInfo.ProductType_ID = formProductTypeID;
                attributeInfo.UsageMode = "1";

                string values = this.Request.Form["txtValues"].Trim();

                if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                {
                    errorInfo = "01|属性名称不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(attributeInfo.Value_Type))
                {
                    errorInfo = "01|值类型不能为空!";
                    return false;
                }
                // These are the same value checks as in Add: types 1 and 2 need text, and type 3
                // ends with no values.
                if ((attributeInfo.Value_Type == "1") || (attributeInfo.Value_Type == "2"))
                {
                    if (string.IsNullOrEmpty(values))
                    {
                        errorInfo = "01|属性值不能为空!";
                        return false;
                    }
                }

                string[] valueArray = values.Split('|');
                foreach (string value in valueArray)
                {
                    attributeInfo.Values.Add(new AttributeValueInfo() { Value_Text = value });
                }
                if (attributeInfo.Value_Type == "3")
                    attributeInfo.Values.Clear();
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //数据更新
            try
            {
                string dbErrMsg = null;
                bool success = false;

                // UpdateAttribute receives the whole entity including its rebuilt value list; as
                // in Add, a false return carries dbErrMsg as the error.
                success = productType.UpdateAttribute(attributeInfo, ref dbErrMsg);

                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = dbErrMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        public void LoadAttributeValueTypes()
        {
            // Clearing first keeps items from doubling if the method runs more than once.
            this.rblAttributeValueType.Items.Clear();

            
            List<string> list = AttributeValueType.GetList();
            foreach (string name in list)
            {
                // Each item shows the converter's text but posts the raw name, which is the string
                // compared with "1", "2" and "3" in Add and Update.
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(AttributeValueTypeConverter.Convert_Value_ToText(name), name);
                this.rblAttributeValueType.Items.Add(item);
            }
        }
    }
}

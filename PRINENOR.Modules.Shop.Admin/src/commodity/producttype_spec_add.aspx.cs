/*
 * Adds a spec to a product type or edits one, including its list of values. Without an act query
 * value the page renders. An attributeID selects edit mode, which fills the name, the value-type
 * radio list and a multi-line value text from the stored record. With act=add or act=update the
 * posted form is read instead: the value text is split on '|' into AttributeValueInfo items, value
 * type "3" keeps none of them, and the entity is saved through ProductType with UsageMode "2".
 * LoadAttributeValueTypes runs before any SelectedValue is set, because a selection can only match
 * items already in the list.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Enums.ProductAttribute;
using PRINENOR.Modules.Shop.Core.Enums.ProductAttribute.Converter;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    /// <summary>
    /// producttype_spec_add 的摘要说明。
    /// </summary>
    public partial class producttype_spec_add : BasePage_Edit
    {
        ProductType productType = new ProductType();
        public AttributeInfo attributeInfo = new AttributeInfo();
        /// <summary>
        /// Stays 0 for add and becomes 1 once an attributeID is found; only add mode requires
        /// productTypeID.
        /// </summary>
        public int editMode = 0;
        int productTypeID;
        int attributeID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // "add" and "update" are the only handled values; any other leaves isSuccess false
                // and is answered with ResponseError.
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

                // Returning here keeps submit requests from running the rendering code below.
                return;
            }

            //==>>处理页面入参
            attributeID = context.GetIntFromQueryString("attributeID");
            // -1 counts as absent, so any other value means an existing spec is being edited.
            if (attributeID != -1)
            {
                editMode = 1;
            }
            if (editMode == 0)
            {
                productTypeID = context.GetIntFromQueryString("productTypeID");
                // In add mode a missing product type ends the response; otherwise its ID reaches
                // Add later through hfProductTypeID.
                if (productTypeID == -1)
                {
                    Response.Write("参数[productTypeID]的值无效!");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                // The items are loaded first so that the selections below have something to match.
                LoadAttributeValueTypes();
                try
                {
                    rblAttributeValueType.ClearSelection();
                    // "1" is the default type for a new spec; assigning a value that is not in the
                    // list throws, and the empty catch then leaves nothing selected.
                    rblAttributeValueType.SelectedValue = "1";
                }
                catch
                {
                }
                // In edit mode this is "0", since productTypeID is not read there.
                hfProductTypeID.Value = productTypeID.ToString();

                //编辑状态
                if (editMode == 1)
                {
                    // An empty name is taken to mean the record is missing or deleted.
                    attributeInfo = productType.GetAttributeEntity(attributeID, true);
                    if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    txtAttributeName.Text = Server.HtmlDecode(attributeInfo.Attribute_Name);

                    try
                    {
                        rblAttributeValueType.ClearSelection();
                        // A stored type that matches no item is swallowed by the empty catch,
                        // leaving no selection.
                        rblAttributeValueType.SelectedValue = attributeInfo.Value_Type;
                    }
                    catch
                    {
                    }

                    System.Text.StringBuilder strValues = new System.Text.StringBuilder();
                    foreach (AttributeValueInfo item in attributeInfo.Values)
                    {
                        // Each value becomes "|" plus its text plus a newline, so values S and M
                        // give "|S⏎|M⏎".
                        strValues.AppendLine("|" + item.Value_Text);
                    }
                    string valuesText = strValues.ToString();
                    if (valuesText.StartsWith("|"))
                    {
                        // Only the leading "|" is dropped, giving "S⏎|M⏎"; Update later splits
                        // this back on '|'.
                        valuesText = valuesText.Remove(0, "|".Length);
                    }

                    txtValues.Text = valuesText;
                    // hfKey carries the spec ID into the update request.
                    hfKey.Value = attributeInfo.Attribute_ID.ToString();
                }
            }
        }

        /// <summary>
        /// Builds a new spec from the posted form and saves it with AddAttribute; returns true only
        /// on success and otherwise puts a message in errorInfo.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Parsed outside the try blocks, so a missing or non-numeric hfProductTypeID throws
            // out of Add instead of setting errorInfo.
            int _productTypeID = int.Parse(Request.Form["hfProductTypeID"]);
            attributeInfo = new AttributeInfo();
            //==>>处理用户入参
            try
            {
                attributeInfo.Attribute_Name = StringHelper.HtmlEncode(Request.Form["txtAttributeName"]);
                attributeInfo.Value_Type = Request.Form["rblAttributeValueType"];
                attributeInfo.ProductType_ID = _productTypeID;
                // This "1" is replaced by "2" at the end of the block, so the saved value is "2".
                attributeInfo.UsageMode = "1";

                // Trim affects only the two ends of the whole text; a missing txtValues field
                // throws here and is reported as an assignment failure.
                string values = Request.Form["txtValues"].Trim();
                if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                {
                    errorInfo = "01|规格名不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(attributeInfo.Value_Type))
                {
                    errorInfo = "01|值类型不能为空!";
                    return false;
                }
                // Types "1" and "2" need non-empty value text; other types may leave it empty.
                if (attributeInfo.Value_Type == "1"
                    || attributeInfo.Value_Type == "2")
                {
                    if (string.IsNullOrEmpty(values))
                    {
                        errorInfo = "01|规格值不能为空!";
                        return false;
                    }
                }

                // For example, "S|M|L" gives three values. Parts are not trimmed, so "S⏎|M" keeps
                // the newline after S. An empty text still yields one empty value, which is
                // removed only for type "3".
                string[] arrTemp = values.Split('|');
                foreach (string str in arrTemp)
                {
                    attributeInfo.Values.Add(new AttributeValueInfo() { Value_Text = str });
                }
                if (attributeInfo.Value_Type == "3")
                {
                    // Type "3" saves no values, whatever was typed.
                    attributeInfo.Values.Clear();
                }
                attributeInfo.UsageMode = "2";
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
                // When AddAttribute fails without throwing, its own error text is returned
                // unchanged.
                bool forAdd = productType.AddAttribute(attributeInfo, ref error);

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

        /// <summary>
        /// Reloads the spec by hfKey, overwrites its name and type from the form, keeps its product
        /// type and sets usage mode "2" (a spec) before saving.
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
                attributeInfo.Attribute_Name = StringHelper.HtmlEncode(Request.Form["txtAttributeName"]);
                attributeInfo.Value_Type = Request.Form["rblAttributeValueType"];
                // The reloaded entity keeps its product type: productTypeID, a field, is not set
                // in a submit request, because Page_Load returns before setting it.
                attributeInfo.UsageMode = "2";

                string values = Request.Form["txtValues"].Trim();
                if (string.IsNullOrEmpty(attributeInfo.Attribute_Name))
                {
                    errorInfo = "01|规格名不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(attributeInfo.Value_Type))
                {
                    errorInfo = "01|值类型不能为空!";
                    return false;
                }
                if (attributeInfo.Value_Type == "1"
                    || attributeInfo.Value_Type == "2")
                {
                    if (string.IsNullOrEmpty(values))
                    {
                        errorInfo = "01|规格值不能为空!";
                        return false;
                    }
                }

                string[] arrTemp = values.Split('|');
                foreach (string str in arrTemp)
                {
                    // Each part is stripped of CR and LF, so the text "S⏎|M" shown by Page_Load
                    // reads back as S and M; the items are appended to the Values of the reloaded
                    // entity.
                    attributeInfo.Values.Add(new AttributeValueInfo() { Value_Text = str.Trim('\r', '\n') });
                }
                if (attributeInfo.Value_Type == "3")
                {
                    // Type "3" again ends with an empty value list.
                    attributeInfo.Values.Clear();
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
                // The business layer's own error text is returned as-is when it fails without
                // throwing.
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

        /// <summary>
        /// Fills the radio list from AttributeValueType.GetList, using each value as the item value
        /// and its converted text as the label; clearing first keeps repeated calls from
        /// duplicating items.
        /// </summary>
        public void LoadAttributeValueTypes()
        {
            rblAttributeValueType.Items.Clear();
            List<string> list = AttributeValueType.GetList();
            foreach (string enumItem in list)
            {
                ListItem _ListItem = new ListItem(AttributeValueTypeConverter.Convert_Value_ToText(enumItem), enumItem);
                rblAttributeValueType.Items.Add(_ListItem);
            }
        }
    }
}

/*
 * Serves an admin form that creates or edits a product type and the brands linked to it. A request
 * carrying "act" is an asynchronous submit. For "add" or "update" it reads the posted fields,
 * calls the ProductType business object, and answers with a short text result instead of rendering
 * the page. Without "act", a typeID other than -1 switches to edit mode, and the first load binds
 * the brand list and fills the form from the stored record. The markup reads editMode and
 * productTypeInfo, and GetCheckState uses the loaded BrandIDs to pre-check brands.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.FX.Log;
using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_edit : BasePage_Edit
    {
        /// <summary>
        /// Public so the markup can read it. Page_Load sets it to 1 only when typeID is not -1.
        /// </summary>
        public int editMode = 0;//0:add 1:edit
        private int typeID = 0;
        /// <summary>
        /// Holds the record being edited. GetCheckState reads its BrandIDs, so it must be loaded
        /// before rpBrands is bound for any box to show as checked.
        /// </summary>
        public ProductTypeInfo productTypeInfo = new ProductTypeInfo();
        ProductType productType = new ProductType();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region ajax operations

                bool isOk = false;
                string errorInfoWhenOperate = null;

                switch (act)
                {
                    case "add":
                        int newID = 0;
                        // On success the client gets "ok|" followed by the new ID, e.g. "ok|42",
                        // rather than the plain answer ResponseOk gives, so it learns the new key.
                        // Response.End stops the page here.
                        isOk = this.Add(out newID,out errorInfoWhenOperate);
                        if (isOk)
                        {
                            Response.Write("ok|" + newID);
                            Response.End();
                            return;
                        }
                        break;
                    case "update":
                        // An "update" and a failed "add" both fall through to the shared reply
                        // below. Any other act value leaves isOk false.
                        isOk = this.Update(out errorInfoWhenOperate);
                        break;
                }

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
                // A value of -1 keeps add mode. Any other value is taken as the key of an existing
                // type.
                typeID = context.GetIntFromQueryString("typeID");
                if (typeID != -1)
                {
                    editMode = 1;
                }
                if (!Page.IsPostBack)
                {
                    // Binds the brands while productTypeInfo is still the empty default, which in
                    // add mode leaves every box unchecked.
                    this.LoadBrands();
                    if (editMode == 1)
                    {
                        productTypeInfo = productType.GetEntity(typeID, true);
                        // A null result or a Type_ID of 0 is treated as a missing or deleted
                        // record, and Response.End stops the page.
                        if (productTypeInfo == null || productTypeInfo.Type_ID == 0)
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }
                        else
                        {
                            // Add and Update store the name HTML-encoded, so it is decoded here
                            // for the text box.
                            this.txtTypeName.Text = StringHelper.HtmlDecode(productTypeInfo.Type_Name);
                            // Binds again now that productTypeInfo holds the record, so
                            // GetCheckState can mark the brands this type already links.
                            this.LoadBrands();
                            // The key round-trips in hfKey, and Update reads it back from the
                            // posted form.
                            this.hfKey.Value = productTypeInfo.Type_ID.ToString();
                            lblFormTitle.Text = "编辑商品类型";
                        }
                    }
                }
            }

        }
        private void LoadBrands()
        {
            Brand brand = new Brand();
            // Lists only brands with Status '1', ordered by Order_Index.
            System.Data.DataTable dt = brand.GetDataList("Status='1'", "Order_Index ASC");
            rpBrands.DataSource = dt;
            rpBrands.DataBind();
        }
        private bool Add(out int typeID,out string errorInfo)
        {
            typeID = 0;
            errorInfo = string.Empty;
            productTypeInfo = new ProductTypeInfo();
            List<string> tempBrandIDs = new List<string>();
            try
            {
                productTypeInfo.Type_Name =StringHelper.HtmlEncode( Request.Form["txtTypeName"]);
                // Checkboxes that share one name post their values joined by commas, so "3,7,9"
                // becomes three entries. The IDs stay strings and are not parsed here.
                string tempBrands = Request.Form["ckbBrands"];
                if (!string.IsNullOrEmpty(tempBrands))
                {
                    string[] brands = tempBrands.Split(',');
                    foreach (string item in brands)
                    {
                        tempBrandIDs.Add(item);
                    }
                }

                // The check runs on the encoded name. The "01|" prefix is part of the error text
                // sent back to the client.
                if (string.IsNullOrEmpty(productTypeInfo.Type_Name))
                {
                    errorInfo = "01|类型名称不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // Every new type is saved with Status "1".
                productTypeInfo.Status = "1";
                string sNewID = null;
                // On success typeID receives the new key. On failure the business layer's message
                // comes back through sNewID and is passed on as the error.
                bool isok = productType.Add(productTypeInfo, tempBrandIDs,out typeID,out sNewID);
                if (isok)
                {
                    return true;
                }
                else
                {
                    errorInfo = sNewID;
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

            // int.Parse below throws on a missing or non-numeric key, and the catch turns that
            // into an error message.
            string key = Request.Form["hfKey"];
            string oldProductTypeName = string.Empty;
            List<string> tempBrandIDs = new List<string>();
            try
            {
                productTypeInfo = productType.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The old name is captured before it is overwritten, because the business Update
            // receives both the old name and the new one.
            oldProductTypeName = productTypeInfo.Type_Name;
            try
            {
                productTypeInfo.Type_Name =StringHelper.HtmlEncode(  Request.Form["txtTypeName"]);
                string tempBrands = Request.Form["ckbBrands"];
                if (!string.IsNullOrEmpty(tempBrands))
                {
                    string[] brands = tempBrands.Split(',');
                    foreach (string item in brands)
                    {
                        tempBrandIDs.Add(item);
                    }
                }

                if (string.IsNullOrEmpty(productTypeInfo.Type_Name))
                {
                    errorInfo = "01|类型名称不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string sNewID = null;
                // The posted brand list is passed in full, whether or not it changed. It is an
                // empty list when no box was checked.
                bool isok = productType.Update(productTypeInfo, tempBrandIDs, oldProductTypeName, out sNewID);
                if (isok)
                {
                    return true;
                }
                else
                {
                    errorInfo = sNewID;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Returns the attribute text a brand checkbox needs. In add mode, or when the brand is not
        /// linked, it returns an empty string so the box renders unchecked.
        /// </summary>
        public string GetCheckState(int brandID)
        {
            if (editMode == 1) 
            {
                if (productTypeInfo.BrandIDs.Contains(brandID))
                {
                    return "checked='checked'";
                }
                else
                {
                    return "";
                }
            }
            return "";
        }
    }
}

/*
 * Add and edit form for product types. When act is in the query string, the posted form is
 * processed instead of rendered. "add" writes "ok|newID" on success, "update" replies through
 * ResponseOk, and failures go through ResponseError. Without act, typeID from the query string
 * decides the mode. On the first request in edit mode, the record is loaded and its name and key
 * fill the form. Names are HTML-encoded before saving and decoded for display.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// producttype_edit 的摘要说明
    /// </summary>
    public partial class producttype_edit : BasePage_Edit
    {
        /// <summary>
        /// Business object used for loading, adding and updating product types.
        /// </summary>
        ProductType productType = new ProductType();

        /// <summary>
        /// 0 means adding a new type and 1 means editing an existing one. It is set from the typeID
        /// query value.
        /// </summary>
        public int editMode = 0;

        //经完整性验证后的数据实体
        public ProductTypeInfo productTypeInfo = new ProductTypeInfo();

        private int typeID;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtTypeName;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];  		//获取当前的操作状态值

            if (!string.IsNullOrEmpty(act))
            {
                bool ifok = false;
                string errorInfo = null;
                int _typeID = 0;
                // Matching is case-sensitive here, so only lowercase "add" and "update" are
                // handled.
                switch (act)
                {
                    case "add":
                        ifok = Add(out _typeID, out errorInfo);
                        if (ifok)
                        {
                            // A successful add writes the new ID and ends the response, so the
                            // generic ResponseOk below is reached only by update.
                            Response.Write("ok|" + _typeID);
                            Response.End();
                        }
                        break;

                    case "update":
                        ifok = Update(out errorInfo);
                        break;
                }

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
                // A value of -1 is treated as no ID, which leaves the page in add mode.
                typeID = context.GetIntFromQueryString("typeID");
                if (typeID != -1)
                {
                    editMode = 1;
                }

                if (!this.Page.IsPostBack && editMode == 1)
                {
                    productTypeInfo = productType.GetEntity(typeID, false);
                    // Both a null result and a Type_ID of 0 are treated as a missing record, and
                    // the response is ended with a message.
                    if (productTypeInfo == null || productTypeInfo.Type_ID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Stored names are HTML-encoded by Add and Update, so they are decoded before
                    // being shown in the text box.
                    txtTypeName.Text = StringHelper.HtmlDecode(productTypeInfo.Type_Name);
                    // The hidden key carries the record ID back to Update on the next post.
                    hfKey.Value = productTypeInfo.Type_ID.ToString();
                    lblFormTitle.Text = "编辑商品类型";
                }
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        private bool Add(out int typeID, out string errorInfo)
        {
            typeID = 0;
            errorInfo = string.Empty;
            // A fresh entity is used, so no loaded values carry into the new record.
            productTypeInfo = new ProductTypeInfo();

            try
            {
                // The emptiness check runs on the encoded value, which the business layer then
                // saves.
                productTypeInfo.Type_Name = StringHelper.HtmlEncode(Request.Form["txtTypeName"]);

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
                // New types always start with the Normal status.
                productTypeInfo.Status = ((int)DictDataStatus.Normal).ToString("d");

                string _errorInfo = null;
                // The ID produced by the business layer goes through typeID to the caller, which
                // writes it in the "ok|" reply.
                bool ifok = productType.Add(productTypeInfo, out typeID, out _errorInfo);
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

            string key = Request.Form["hfKey"];
            string oldTypeName = string.Empty;

            #region 获取源数据

            try
            {
                // A missing or non-numeric hfKey makes int.Parse throw, and the method returns
                // false with the reason.
                productTypeInfo = productType.GetEntity(int.Parse(key), false);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            #endregion

            // The name is captured before it is overwritten and passed to Update alongside the
            // changed entity.
            oldTypeName = productTypeInfo.Type_Name; //记录日志用

            #region 赋值及校验

            try
            {
                // Only Type_Name is replaced. All other fields keep the values loaded from
                // storage.
                productTypeInfo.Type_Name = StringHelper.HtmlEncode(Request.Form["txtTypeName"]);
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

            #endregion

            try
            {
                string _errorInfo = null;
                bool ifok = productType.Update(productTypeInfo, oldTypeName, out _errorInfo);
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
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

/*
 * Adds a child charge-item category under a parent, or renames an existing one. A request carrying
 * "act" (add or update) reads the posted hfParentCode, hfKey and txtCategoryName fields, runs Add
 * or Update, and answers through ResponseOk or ResponseError without rendering the form. A request
 * without "act" renders the form: the presence of categoryCode selects edit mode, and the parent
 * and category are loaded to fill the label and hidden fields. That render must come first,
 * because the later "act" post reads its keys from those hidden fields.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class chargeitem_subcategory_edit : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemCategoryInfo parentInfo;
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemCategoryInfo categoryInfo;
        /// <summary>
        /// Stays 0 unless categoryCode is present in the query string.
        /// </summary>
        public int editMode; // 0(Add)/1(Mod)
        private string categoryCode;
        private string parentCode;

        private PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItemCategory category = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItemCategory();

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                action = action.ToLower();
                bool rs = false;
                string errorInfo = null;
                // An unknown act leaves rs false and errorInfo null. The else branch then replaces
                // errorInfo with an "unknown act" message.
                switch (action)
                {
                    case "add": rs=Add(out errorInfo); break;
                    case "update": rs=Update(out errorInfo); break;
                    default: break;
                }

                if (rs)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    if (action != "add" && action != "update")
                        errorInfo = "未知的参数值：act=" + action;
                    this.ResponseError(errorInfo);
                    return;  
                }
            }
                      
            categoryCode = context.GetStringFromQueryString("categoryCode");
            if (!string.IsNullOrEmpty(categoryCode))
            {
                editMode = 1; // 修改
            }

            // Add mode needs parentCode. Response.End stops the request when parentCode is
            // missing.
            if (editMode==0) //新增
            {
                parentCode = context.GetStringFromQueryString("parentCode");
                if (string.IsNullOrEmpty(parentCode))
                {
                    Response.Write("参数[parentCode]的值无效！");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                if (editMode == 0) //新增
                {
                    parentInfo = category.GetEntity(parentCode);
                    // A record that is not found is detected through an empty Category_Code on the
                    // returned entity.
                    if (string.IsNullOrEmpty(parentInfo.Category_Code))
                    {
                        Response.Write("父分类不存在或已经删除!");
                        Response.End();
                    }
                    this.lblParentCategory.Text = parentInfo.Category_Name;
                    this.hfParentCode.Value = parentInfo.Category_Code;
                    // Add mode needs no more setup. The code below is for edit mode only.
                    return;                       
                }

                if (editMode == 1) //修改
                {
                    categoryInfo = category.GetEntity(categoryCode);
                    if (string.IsNullOrEmpty(categoryInfo.Category_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // In edit mode the parent comes from the stored record, not from the query
                    // string.
                    parentCode = categoryInfo.Parent_Code;

                    parentInfo = category.GetEntity(parentCode);
                    if (string.IsNullOrEmpty(parentInfo.Category_Code))
                    {
                        Response.Write("父分类不存在或已经删除!");
                        Response.End();
                    }
                    this.lblParentCategory.Text = parentInfo.Category_Name;
                    this.hfParentCode.Value = parentInfo.Category_Code;

                    // Names are stored HTML-encoded. The name is decoded here for editing, and Add
                    // and Update encode it again on save.
                    this.txtCategoryName.Text = PRINENOR.Utils.StringHelper.HtmlDecode(categoryInfo.Category_Name);
                    this.hfKey.Value = categoryInfo.Category_Code.ToString();
                }
            }            
        }

        /// <summary>
        /// The parent is reloaded from the posted hfParentCode, and the child inherits its
        /// Item_Type and Category_Code. The name is checked after encoding, and a blank name
        /// returns "01|…". The load, assignment and save steps each report a failure with their own
        /// prefixed message instead of throwing.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string parentCode = Request.Form["hfParentCode"];
                parentInfo = category.GetEntity(parentCode);
            }
            catch (Exception ex)
            {
                errorInfo = "获取父分类信息失败：" + ex.Message; 
                return false;
            }

            categoryInfo = new PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemCategoryInfo();
            try
            {
                categoryInfo.Category_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                categoryInfo.Item_Type = parentInfo.Item_Type;
                categoryInfo.Parent_Code = parentInfo.Category_Code;

                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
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
                // New categories are marked not system-defined and in normal status, both as enum
                // integers written as strings.
                categoryInfo.Is_SysDefine = ((int)PRINENOR.Modules.Membershop.Core.Enums.DictDataIsSysDefine.No).ToString("d");
                categoryInfo.Status = ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("d");

                string _errorInfo = null;
                string _newCode = null;
                bool rs = category.Add(categoryInfo,true, out _newCode,out _errorInfo);

                if (rs)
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
        /// Loads the record by the posted hfKey and changes only its name. The old name, type and
        /// parent code are captured before the overwrite and passed to category.Update with the
        /// changed entity.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string code = Request.Form["hfKey"];
            string old_category_name=null, parent_type=null, parent_code=null;
            try
            {
                categoryInfo = category.GetEntity(code);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message; 
                return false;
            }
            // These values must be read before the name is overwritten below, or Update would
            // receive the new name as the old one.
            old_category_name = categoryInfo.Category_Name;
            parent_type = categoryInfo.Item_Type;
            parent_code = categoryInfo.Parent_Code;

            try
            {
                categoryInfo.Category_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);

                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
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
                string _errorInfo = null;
                bool rs = category.Update(categoryInfo, old_category_name, parent_type, parent_code,out _errorInfo);

                if (rs)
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

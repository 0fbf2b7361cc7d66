/*
 * Serves a page that both creates and edits a charge item category. A request that carries an act
 * query value is handled as an asynchronous submit. For add or update, it reads the posted form
 * fields, validates them, calls the category business object, answers through ResponseOk or
 * ResponseError, and stops. Any other request renders the page itself. The page fills the item
 * type list from the enum. When a categoryCode query value is present, it also loads that record
 * into the form and stores the record's code in the hidden key field, which a later update posts
 * back.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 收费项目分类编辑
    /// </summary>
    public partial class chargeitem_category_edit : BasePage_Edit
    {
        /// <summary>
        /// 标识：0 添加；1 编辑
        /// </summary>
        public int editMode = 0;

        /// <summary>
        /// Holds the record shown on the form or built for saving; Page_Load, Add and Update each
        /// replace it with their own instance.
        /// </summary>
        public ChargeItemCategoryInfo categoryInfo = new ChargeItemCategoryInfo();

        // 分类实体工厂
        ChargeItemCategory category = new ChargeItemCategory();

        /// <summary>
        /// Read from the categoryCode query value on every non-AJAX request; a non-empty value
        /// switches editMode to 1.
        /// </summary>
        private string categoryCode;      // 分类编码（编辑时赋值）

        #region Page_Load
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX提交处理

            // 获取操作
            string act = Request.QueryString["act"];

            // 同时页面使用了AJAX提交的方式，则提交的时候需要传递act参数名称，其他情况则为空
            if (!String.IsNullOrEmpty(act))
            {
                // Lowercased so that act=Add and act=add reach the same case; an unrecognised
                // value leaves doRet false and falls through to ResponseError.
                act = act.ToLower();
                bool doRet = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        doRet = Add(out errorInfo);
                        break;

                    case "update":
                        doRet = Update(out errorInfo);
                        break;

                    default:              // 未知参数
                        break;
                }

                if (doRet)
                {
                    ResponseOk();
                }
                else
                {
                    if (String.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;

                    ResponseError(errorInfo);
                }

                // Returning here keeps an AJAX submit from running the form-loading code below.
                return;
            }

            #endregion AJAX提交处理

            #region 普通处理

            categoryCode = context.GetStringFromQueryString("categoryCode");

            if (!String.IsNullOrEmpty(categoryCode))
                editMode = 1;

            if (!Page.IsPostBack)
            {
                // The list is filled only on the first request; on postbacks its items come back
                // from view state.
                LoadChargeItemTypeItems();

                if (editMode == 1)
                {
                    categoryInfo = category.GetEntity(categoryCode);

                    // A record with an empty Category_Code is treated as not found, and
                    // Response.End stops the page after the message.
                    if (String.IsNullOrEmpty(categoryInfo.Category_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // Name and code are stored HTML-encoded by Add and Update, so they are decoded
                    // here; otherwise a stored "&amp;" would appear literally in the text box.
                    txtCategoryCode.Text = StringHelper.HtmlDecode(categoryInfo.Category_Code);
                    // The code is the record key, so the box is locked while editing; Update
                    // therefore takes the key from hfKey instead of from this box.
                    txtCategoryCode.Enabled = false;
                    txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);

                    try
                    {
                        ddlItemType.ClearSelection();
                        // If the stored type matches no list value, the assignment throws, and the
                        // empty catch lets the page still load with the selection cleared.
                        ddlItemType.SelectedValue = categoryInfo.Item_Type;
                    }
                    catch { }

                    // Carries the original code across the round trip; Update reads it back from
                    // Request.Form to fetch the record it changes.
                    hfKey.Value = categoryInfo.Category_Code.ToString();
                }
            }

            #endregion 普通处理
        }

        #endregion Page_Load

        #region LoadChargeItemTypeItems
        /// <summary>
        /// 加载收费项目类型
        /// </summary>
        public void LoadChargeItemTypeItems()
        {
            Array objValues = Enum.GetValues(typeof(ItemType));

            foreach (int val in objValues)
            {
                // Each enum member becomes an item whose value is its number as text and whose
                // display text comes from ItemTypeConverter; for example, a member with value 2
                // gets the item value "2".
                ListItem objItem = new ListItem(ItemTypeConverter.Convert_Value_ToText(val.ToString()), val.ToString());

                ddlItemType.Items.Add(objItem);
            }
        }

        #endregion LoadChargeItemTypeItems

        #region Add
        /// <summary>
        /// 执行添加操作
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = String.Empty;

            // 实例化实体
            categoryInfo = new ChargeItemCategoryInfo();

            // 赋值及校验
            try
            {
                // Name and code are HTML-encoded before they are stored, which is why Page_Load
                // decodes them; the empty checks below therefore test the encoded text.
                categoryInfo.Category_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                categoryInfo.Category_Code = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtCategoryCode"]);
                categoryInfo.Item_Type = Request.Form["ddlItemType"];
                // An empty Parent_Code makes the new category a top-level one, and the list page
                // starts its tree from rows with an empty parent code.
                categoryInfo.Parent_Code = String.Empty;

                // 项目类型非空验证
                if (String.IsNullOrEmpty(categoryInfo.Item_Type))
                {
                    errorInfo = "01|[项目类型]该项不能为空!";
                    return false;
                }

                // 分类名称非空验证
                if (String.IsNullOrEmpty(categoryInfo.Category_Name))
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

            // 添加记录
            try
            {
                // ToString("d") stores each enum's numeric value as a string, so a new category is
                // saved as not system-defined and enabled.
                categoryInfo.Is_SysDefine = DictDataIsSysDefine.No.ToString("d");
                categoryInfo.Status = PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled.ToString("d");

                string newCategoryCode=null;
                string errorMsg=null;
                // On failure the message comes back in errorMsg; newCategoryCode is not read here.
                bool succeeded = category.Add(categoryInfo, true, out newCategoryCode, out errorMsg);

                if (!succeeded)
                {
                    errorInfo = errorMsg;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion Add

        #region Update
        /// <summary>
        /// 执行更新操作
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = String.Empty;

            string hfKey = Request.Form["hfKey"];
            string oldCategoryName = null;
            string oldItemType = null;
            string oldParentCode = null;

            // 原生记录
            try
            {
                // The key comes from the posted hidden field that Page_Load filled. Category_Code
                // is never taken from the form here, so an update cannot change the key.
                categoryInfo = category.GetEntity(hfKey);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The old name, type and parent are captured before the form values overwrite the
            // entity, because category.Update receives them alongside the changed record.
            oldCategoryName = categoryInfo.Category_Name;
            oldItemType = categoryInfo.Item_Type;
            oldParentCode = categoryInfo.Parent_Code;

            // 赋值及校验
            try
            {
                categoryInfo.Category_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                categoryInfo.Item_Type = Request.Form["ddlItemType"];
                // Parent_Code is reset to empty on every update, so an edited category is also
                // saved as top-level.
                categoryInfo.Parent_Code = String.Empty;

                // 项目类型非空验证
                if (String.IsNullOrEmpty(categoryInfo.Item_Type))
                {
                    errorInfo = "01|[项目类型]该项不能为空!";
                    return false;
                }

                // 分类名称非空验证
                if (String.IsNullOrEmpty(categoryInfo.Category_Name))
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

            // 执行记录更新
            try
            { 
                string errorMsg=null;
                bool succeeded = category.Update(categoryInfo, oldCategoryName, oldItemType, oldParentCode, out errorMsg);

                if (!succeeded)
                {
                    errorInfo = errorMsg;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion Update
    }
}

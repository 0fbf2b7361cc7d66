/*
 * Edits one gift record. When act is present, the page works as an AJAX endpoint: Add or Update
 * copies the posted form into a GiftDictInfo, validates it field by field, and saves it through
 * GiftDict, reporting with ResponseOk or ResponseError. Otherwise it renders the form. A RID in
 * the query string selects edit mode and pre-fills the controls. Without one, new-item mode checks
 * the shopcode parameter, where "000" is the global dictionary and needs the global-data
 * privilege. CheckShopCode repeats the shop rule on the server for both saves. hfShopCode and
 * hfKey carry the shop and the RID from the rendered form back to Add and Update.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;

using Dalrora.UPMS.API;

namespace PRINENOR.Modules.ObneVel.gift
{
public class gift_edit : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
{
    /// <summary>
    /// Becomes 1 only when a RID is present in the query string.
    /// </summary>
    public int editMode = 0; // 0:add;1:update

    /// <summary>
    /// Filled by GetEntity for display, or built from the posted form during Add and Update.
    /// </summary>
    public GiftDictInfo giftInfo = new GiftDictInfo();

    private GiftDict gift = new GiftDict();

    /// <summary>
    /// Read from the query string; the value -1 is taken to mean that no RID was given, so the page
    /// is in new-item mode.
    /// </summary>
    private int RID;

    /// <summary>
    /// Fields bound to the server controls declared in the page markup.
    /// </summary>
    protected HtmlForm Form1;
    protected Label lblFormTitle;
    protected HtmlTableRow trEditResult;
    protected Literal litEditResult;
    protected RadioButtonList rbnItemType;
    protected PRINENOR.Controls.TextBox txtItemCode;
    protected PRINENOR.Controls.TextBox txtItemName;
    protected PRINENOR.Controls.TextBox txtInputCode;
    protected DropDownList ddlCategory;
    protected PRINENOR.Controls.TextBox txtUnit;
    protected HiddenField txtUnit_hiddenValue;
    protected PRINENOR.Controls.TextBox txtCostPoints;
    protected PRINENOR.Controls.TextBox txtItemImage;
    protected DropDownList ddlAutoStockManage;
    protected RequiredFieldValidator RequiredFieldValidator5;
    protected PRINENOR.Controls.TextBox txtRemark;
    protected HiddenField hfKey;
    protected HiddenField hfShopCode;
    protected PRINENOR.Controls.Hint Hint1;
    protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
    protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request.QueryString["act"];
        // The same act dispatch as the category page; the method returns before any form loading.
        if (!string.IsNullOrEmpty(action))
        {
            action = action.ToLower();
            bool success = false; string errorInfo = null;
            switch (action)
            {
                case "add":
                    success = this.Add(out errorInfo);
                    break;
                case "update":
                    success = this.Update(out errorInfo);
                    break;
            }
            //--------
            if (success)
                this.ResponseOk();
            else
            {
                // Only an unknown action replaces the reason supplied by Add or Update.
                if (action != "add" && action != "update")
                    errorInfo = "未知的参数值：act=" + action;
                this.ResponseError(errorInfo);
            }
            return;
        }
        // The presence of RID alone decides between add and update.
        RID = context.GetIntFromQueryString("RID");
        if (RID != -1) 
        {
            editMode = 1;
        }

        if (!this.Page.IsPostBack)
        {
            string sShopCode;
            // Shop checks apply only to new gifts; an edited gift keeps the shop stored with it.
            if (editMode == 0)
            {
                // A missing shopcode falls back to "000", the global dictionary.
                sShopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);
                if (string.IsNullOrEmpty(sShopCode))
                    sShopCode = "000";
                else if (sShopCode != "000" && sShopCode != this.ShopCode)
                {
                    // Any shop other than the user's own, and other than the global one, is
                    // refused.
                    Response.Write("参数shopcode的值无效！");
                    Response.End();
                }

                // Posted back to Add, which checks it again through CheckShopCode.
                hfShopCode.Value = sShopCode;
                if (sShopCode == "000")
                {
                    // Creating global gifts requires the user's global-data privilege.
                    if (!Privilege.HasGlobalDataPrivs(this.UserID))
                    {
                        Response.Write("您没有管理全局礼品字典的权限！");
                        Response.End();
                    }

                    // The scope suffix is added to the title only when SoftType is "2".
                    if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "2")      // 线上
                        lblFormTitle.Text += "(全局)";
                }
                else
                    if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "2")      // 线上
                        lblFormTitle.Text += "(本店)";
            }

            // 读取礼品类别列表
            DataTable dtCategory = new GiftCategoryDict().GetDataList("Status='" 
                                                + ((int)ChargeItemCategoryStatus.Enabled).ToString("d") + "'", 
                                                "Category_Code ASC");

            // Only categories whose Status equals the Enabled value are offered. Each entry shows
            // its name and uses its code as the value.
            ddlCategory.DataSource = dtCategory;
            this.ddlCategory.DataTextField = "Category_Name";
            this.ddlCategory.DataValueField = "Category_Code";
            this.ddlCategory.DataBind();

            //绑定自动编码部分
                txtItemCode.Text = this.gift.GetNewItemCode();
            // In edit mode, the generated code shown first is replaced by the stored one.
            if (editMode == 1)//update
            {
                giftInfo = gift.GetEntity(RID);
                // A RID of 0 on the returned entity is treated as not found.
                if (giftInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                

                try
                {
                    this.rbnItemType.ClearSelection();
                    // FindByValue returns null when no item matches, so setting Selected throws;
                    // the catch then leaves nothing selected.
                    this.rbnItemType.Items.FindByValue(giftInfo.Item_Type).Selected = true;
                }
                catch { this.rbnItemType.SelectedIndex = -1; }
                txtItemCode.Text = StringHelper.HtmlDecode(giftInfo.Item_Code);
                // Locked, and Update never reads txtItemCode, so an item's code cannot change
                // after creation.
                txtItemCode.Enabled = false;
                txtItemName.Text = StringHelper.HtmlDecode(giftInfo.Item_Name);
                txtInputCode.Text = StringHelper.HtmlDecode(giftInfo.Input_Code);
                try
                {
                    this.ddlCategory.ClearSelection();
                    this.ddlCategory.Items.FindByValue(giftInfo.Category_Code).Selected = true;
                }
                catch { this.ddlCategory.SelectedIndex = -1; }
                txtUnit.Text = StringHelper.HtmlDecode(giftInfo.Unit);
                // The hidden field holds a copy of the decoded unit next to the visible text box.
                txtUnit_hiddenValue.Value = StringHelper.HtmlDecode(giftInfo.Unit);
                txtRemark.Text = StringHelper.HtmlDecode(giftInfo.Remark);

                txtCostPoints.Text = giftInfo.Cost_Points.ToString();
                txtItemImage.Text = giftInfo.Item_Pic.ToString();

                try
                {
                    this.ddlAutoStockManage.ClearSelection();
                    this.ddlAutoStockManage.Items.FindByValue(giftInfo.Is_Auto_StockManage).Selected = true;
                }
                catch { this.ddlAutoStockManage.SelectedIndex = -1; }
                

                // hfKey carries the RID back to Update, which parses it to reload the record.
                this.hfKey.Value = giftInfo.RID.ToString();
                // Replaces any scope suffix with the edit title.
                this.lblFormTitle.Text = "修改礼品";
            }
        }
    }

    
    private bool Add(out string errorInfo)
    {
        errorInfo = string.Empty;

        //give it value and validate
        giftInfo = new GiftDictInfo();
        try
        {
            // The posted shop code is checked again on the server; an empty value means the global
            // dictionary.
            string sShopCode = this.Request.Form["hfShopCode"];
            if (string.IsNullOrEmpty(sShopCode))
                sShopCode = "000";
            if (!CheckShopCode(sShopCode, out errorInfo))
                return false;
            giftInfo.Shop_Code = sShopCode;
            giftInfo.Item_Type = this.Request.Form["rbnItemType"];
            giftInfo.Item_Code = StringHelper.HtmlEncode(this.Request.Form["txtItemCode"]);
            giftInfo.Item_Name = StringHelper.HtmlEncode(this.Request.Form["txtItemName"]);
            // Commas in the name are replaced by the full-width comma, and the unit gets the same
            // treatment below; this happens in Add only.
            giftInfo.Item_Name = giftInfo.Item_Name.Replace(",", "，");
            giftInfo.Input_Code = StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
            giftInfo.Unit = StringHelper.HtmlEncode(this.Request.Form["txtUnit"]);
            giftInfo.Unit = giftInfo.Unit.Replace(",", "，");
            giftInfo.Category_Code = StringHelper.HtmlEncode(this.Request.Form["ddlCategory"]);
            giftInfo.Remark = StringHelper.HtmlEncode(this.Request.Form["txtRemark"]);
            
            // int.Parse throws on an empty or non-numeric value, and the catch turns this into the
            // assign-and-validate failure message. A negative number passes parsing but fails the
            // check further on.
            giftInfo.Cost_Points = int.Parse(this.Request.Form["txtCostPoints"]);
            giftInfo.Item_Pic = StringHelper.HtmlEncode(this.Request.Form["txtItemImage"]);
            giftInfo.Is_Auto_StockManage = this.Request.Form["ddlAutoStockManage"];


            // Taken as posted, without the HTML encoding applied to the other text fields.
            giftInfo.Item_Desc = this.Request.Form["txtContent"];
            
            ////////////validation

            if (string.IsNullOrEmpty(giftInfo.Item_Type))
            {
                // Checks run in field order, so only the first missing field is reported.
                errorInfo = "01|[项目类型]该项不能为空!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Item_Code))
            {
                errorInfo = "01|[项目代码]该项不能为空!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Item_Name))
            {
                errorInfo = "01|[项目名称]该项不能为空!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Input_Code))
            {
                errorInfo = "01|[输入码]该项不能为空!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Unit))
            {
                errorInfo = "01|[计量单位]该项不能为空!";
                return false;
            }
            // Zero is accepted; only negative points are rejected.
            if (giftInfo.Cost_Points < 0)
            {
                errorInfo = "01|[店内兑换分值]该项必须为正整数!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Is_Auto_StockManage))
            {
                errorInfo = "01|[自动库存管理]必须选择一项!";
                return false;
            }
        }
        catch (Exception fe)
        {
            errorInfo = "数据赋值及校验失败：" + fe.Message;
            return false;
        }

        //doMath
        try
        {
            // New gifts always start as Enabled and are stamped with the current time and the
            // operator's ID and name.
            giftInfo.Status = ((int)GiftStatus.Enabled).ToString("d");
            giftInfo.Create_Date = DateTime.Now;
            giftInfo.Operator_Code = this.EmployeeID;
            giftInfo.Operator_Name = this.EmployeeName;
            string ErrMsg = null;
            // ErrMsg carries the business layer's reason for a refusal and is passed on as
            // errorInfo.
            bool success = gift.Add(giftInfo, out ErrMsg);
            if (success)
                return true;
            else
            {
                errorInfo = ErrMsg;
                return false;
            }
        }
        catch (Exception e)
        {
            errorInfo = "执行添加时发生异常：" + e.Message;
            return false;
        }
    }

    // A gift belongs to the user's own shop, or to the global dictionary ("000") for a user
    // with global rights.
    private bool CheckShopCode(string sShopCode, out string errorInfo)
    {
        errorInfo = string.Empty;
        // For a user whose shop is "012": "012" passes, "000" passes only with the global
        // privilege, and "013" is refused.
        if (sShopCode != "000" && sShopCode != this.ShopCode)
        {
            errorInfo = "参数shopcode的值无效！";
            return false;
        }
        if (sShopCode == "000" && !Privilege.HasGlobalDataPrivs(this.UserID))
        {
            errorInfo = "您没有管理全局礼品字典的权限！";
            return false;
        }
        return true;
    }

    private bool Update(out string errorInfo)
    {
        errorInfo = string.Empty;

        // hfKey holds the RID; it is parsed inside the try, so a bad value is reported as a
        // failure to load the source record.
        string Flag = this.Request.Form["hfKey"];
        //取出原始数据
        string old_itemName = null;
        string old_itemType = null;
        try
        {
            giftInfo = gift.GetEntity(int.Parse(Flag));
        }
        catch (Exception fe)
        {
            errorInfo = "获取源数据失败：" + fe.Message;
            return false;
        }
        // The name and type before the edit are kept because gift.Update receives them alongside
        // the new entity.
        old_itemName = giftInfo.Item_Name;
        old_itemType = giftInfo.Item_Type;
        // The shop comes from the stored record, not from the form, and is then checked against
        // the current user's rights.
        string sShopCode = giftInfo.Shop_Code;
        if (string.IsNullOrEmpty(sShopCode))
            sShopCode = "000";
        if (!CheckShopCode(sShopCode, out errorInfo))
            return false;
        //give it value and validate
        try
        {
            // Item_Code and Shop_Code are never reassigned, so they keep their stored values.
            giftInfo.Item_Type = this.Request.Form["rbnItemType"];
            giftInfo.Item_Name = StringHelper.HtmlEncode(this.Request.Form["txtItemName"]);
            giftInfo.Input_Code =StringHelper.HtmlEncode(this.Request.Form["txtInputCode"]);
            giftInfo.Unit = StringHelper.HtmlEncode(this.Request.Form["txtUnit"]);
            giftInfo.Category_Code = StringHelper.HtmlEncode(this.Request.Form["ddlCategory"]);
            giftInfo.Remark = StringHelper.HtmlEncode(this.Request.Form["txtRemark"]);
            
            giftInfo.Cost_Points = int.Parse(this.Request.Form["txtCostPoints"]);
            giftInfo.Item_Pic = StringHelper.HtmlEncode(this.Request.Form["txtItemImage"]);
            giftInfo.Is_Auto_StockManage = this.Request.Form["ddlAutoStockManage"];
            giftInfo.Item_Desc = this.Request.Form["txtContent"];
            
            ////////////validation
            if (string.IsNullOrEmpty(giftInfo.Item_Type))
            {
                errorInfo = "01|[项目类型]该项不能为空!";
                return false;
            }
            // This checks the stored code, since the form does not supply one in update mode.
            if (string.IsNullOrEmpty(giftInfo.Item_Code))
            {
                errorInfo = "01|[项目代码]该项不能为空!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Item_Name))
            {
                errorInfo = "01|[项目名称]该项不能为空!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Input_Code))
            {
                errorInfo = "01|[输入码]该项不能为空!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Unit))
            {
                errorInfo = "01|[计量单位]该项不能为空!";
                return false;
            }
            if (giftInfo.Cost_Points < 0)
            {
                errorInfo = "01|[店内兑换分值]该项必须为正整数!";
                return false;
            }
            if (string.IsNullOrEmpty(giftInfo.Is_Auto_StockManage))
            {
                errorInfo = "01|[自动库存管理]必须选择一项!";
                return false;
            }
        }
        catch (Exception fe)
        {
            errorInfo = "数据赋值及校验失败：" + fe.Message;
            return false;
        }

        //doMath
        try
        {
            string ErrMsg = null;
            // Passes the edited entity together with the old name and old type.
            bool success = gift.Update(giftInfo,old_itemName,old_itemType, out ErrMsg);
            if (success)
                return true;
            else
            {
                errorInfo = ErrMsg;
                return false;
            }
        }
        catch (Exception e)
        {
            errorInfo = "执行更新时发生异常：" + e.Message;
            return false;
        }
    }
}
}

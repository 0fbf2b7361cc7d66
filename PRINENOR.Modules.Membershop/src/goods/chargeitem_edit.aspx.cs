/*
 * Serves the add and edit form for a charge item, which can be a product, a material or a service
 * item. A plain request fills the form. With no RID it starts blank with defaults; with an RID it
 * loads the stored record. When the "act" query value is present, the page answers a script call
 * instead: it renders spec rows, adds, updates or deletes an image, and never renders the form.
 * Add and Update copy posted fields into the shared chargeItemInfo field, validate them and check
 * that the chosen category is a leaf. They then pass the entity to ChargeItem and report failure
 * text through an out parameter. The category drop-down packs each option value as "code|type",
 * which Add, Update and the edit-mode selection rely on.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using Dalrora.UPMS.API;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.FX.Core.Config;
using ChargeItemEnums = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using StockManageEnums = PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_edit : BasePage_Edit
    {
        /// <summary>
        /// Entity shared within one request. Page_Load fills it from the database in edit mode, Add
        /// replaces it with a new instance, and Update and DeleteImage reload it by RID before
        /// changing it.
        /// </summary>
        public ChargeItemInfo chargeItemInfo = new ChargeItemInfo();

        /// <summary>
        /// Business object for charge items. It loads and saves entities, generates new item codes,
        /// reads spec rows and clears the stored image name.
        /// </summary>
        public ChargeItem chargeItem = new ChargeItem();

        /// <summary>
        /// 当前操作类型标记，0为添加，1为编辑
        /// </summary>
        public int editMode = 0;

        /// <summary>
        /// Category business object. It supplies the rows for the category drop-down and the
        /// leaf-node check in Add and Update.
        /// </summary>
        ChargeItemCategory category = new ChargeItemCategory();

        /// <summary>
        /// 主键列
        /// </summary>
        int RID;

        /// <summary>
        /// The act branch runs first and always returns or ends the response, so script calls never
        /// reach the form-filling code further down.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 处理ajax请求
            // A missing or empty act means an ordinary page request. Any value not listed in the
            // switch is answered through ResponseError.
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                bool success = false;
                string errorInfo = null;
                switch (action)
                {
                    case "loadSpecs":
                        // int.Parse throws when ddlProductTypes is missing or not numeric, and no
                        // catch here handles it. The parsed integer is what goes into the filter
                        // string.
                        int typeId = int.Parse(Request.Form["ddlProductTypes"]);
                        var spec = new ProductType().GetSpecDataList("ProductType_ID=" + typeId.ToString(), "Order_Index ASC");
                        this.rpSpecs.DataSource = spec;
                        this.rpSpecs.DataBind();
                        // Only the repeater's HTML is written as the response body. Response.End
                        // then stops the request, so the break and the ok/error reply below are
                        // not reached for this action.
                        Response.Write(new PRINENOR.Utils.Control().RenderControl(this.rpSpecs));
                        Response.End();
                        break;
                    case "add":
                        // Add and Update report through errorInfo. A true result is answered with
                        // ResponseOk, and anything else passes errorInfo to ResponseError.
                        success = Add(out errorInfo);
                        break;
                    case "update":
                        success = Update(out errorInfo);
                        break;
                    case "deleteImage":
                        // DeleteImage writes its own response, either a redirect or a message, so
                        // this returns without the ok/error reply.
                        DeleteImage();
                        return;
                    default:
                        // success stays false, so this message goes out through ResponseError.
                        errorInfo = "未知的参数值：act=" + action;
                        break;
                }
                if (success)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    ResponseError(errorInfo);
                    return;
                }
            }
            #endregion

            // The code treats -1 as "no RID supplied". Any other value switches the page to edit
            // mode.
            RID = context.GetIntFromQueryString("RID");
            if (RID != -1)
            {
                editMode = 1;
            }
            // The form is filled only on the first request. Postbacks keep the values the controls
            // already hold.
            if (!Page.IsPostBack)
            {
                // Product types are bound in both add and edit mode, because the spec repeater is
                // loaded from the selected type.
                LoadProductTypes();

                if (editMode == 0)
                {
                    // The shop code is filtered before use. An empty value falls back to "000",
                    // which the code ties to the global dictionary privilege check below.
                    string queryShopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);

                    if (string.IsNullOrEmpty(queryShopCode))
                    {
                        queryShopCode = "000";
                    }
                    else
                    {
                        // Only "000" or the current user's own ShopCode is accepted. Any other
                        // value writes a message and ends the request.
                        if (queryShopCode != "000" && queryShopCode != this.ShopCode)
                        {
                            Response.Write("参数shopcode的值无效！");
                            Response.End();
                        }
                    }
                    // The chosen shop code goes into a hidden field so Add can read it back from
                    // the posted form and check it again.
                    this.hfShopCode.Value = queryShopCode;

                    //总店可以继续添加全局性的数据字典
                    if (queryShopCode == "000")
                    {
                        //判断是否具有管理全局经营项目字典权限
                        if (!Privilege.HasGlobalDataPrivs(UserID))
                        {
                            // Response.End stops the request here, so users without the
                            // global-data privilege never see the form for shop "000".
                            Response.Write("您没有管理全局经营项目字典的权限！");
                            Response.End();
                        }
                    }
                    else
                    {
                        // The "(本店)" title suffix is added only for a shop's own items, and only
                        // when the configured soft type is "2".
                        if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "2")
                        {
                            this.lblFormTitle.Text += "(本店)";
                        }
                    }
                }

                // Enabled categories are bound without a leading blank option, so some category is
                // always selected by default.
                GetDropdownList(this.ddlCategory, "", "", false);

                // The code-creation setting is copied to a hidden field for the page. When it is
                // "2", a new code is generated up front; otherwise the user must type one.
                this.hfItemCodeCreateType.Value = this.SystemConfig.BizConfigInfo.ItemCode_CreateType;
                if (this.SystemConfig.BizConfigInfo.ItemCode_CreateType == "2")
                {
                    this.txtItemCode.Text = chargeItem.GetNewItemCode(SystemConfig);
                }
                else
                {
                    this.txtItemCode.Text = "";
                }            

                // Default commission coefficient of 0 for a new item. Edit mode overwrites it
                // below.
                this.txtCommisionXS.Text = "0";

                // Default member discount of 1. It sits at the upper limit that Add and Update
                // accept.
                this.txtMemberDiscount.Text = "1";

                // Edit mode replaces the defaults above with the stored values.
                if (editMode == 1)
                {
                    //修改
                    chargeItemInfo = chargeItem.GetEntity(RID);
                    // The code treats an entity with RID 0 as "not found" and ends the request
                    // with a message.
                    if (chargeItemInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Stored text is HTML-decoded for display. The code box is locked because
                    // Update never reads txtItemCode, so the item code cannot change on edit.
                    this.txtItemCode.Text = StringHelper.HtmlDecode(chargeItemInfo.Item_Code);
                    this.txtItemCode.Enabled = false;
                    this.txtItemName.Text = StringHelper.HtmlDecode(chargeItemInfo.Item_Name);
                    this.txtInputCode.Text = StringHelper.HtmlDecode(chargeItemInfo.Input_Code);
                    this.txtItemImage.Text = chargeItemInfo.Item_Image.ToString();
                    try
                    {
                        this.ddlCategory.ClearSelection();
                        // The value searched is "code|type", the same format GetDropdownList
                        // builds. If no option matches, FindByValue gives null and the dereference
                        // throws. The catch then leaves nothing selected. The same pattern repeats
                        // for each drop-down below.
                        this.ddlCategory.Items.FindByValue(chargeItemInfo.Category_Code + "|" + chargeItemInfo.Item_Type).Selected = true;
                    }
                    catch
                    {
                        this.ddlCategory.SelectedIndex = -1;
                    }
                    this.txtUnit.Text = StringHelper.HtmlDecode(chargeItemInfo.Unit);
                    // The unit is also kept in a hidden field alongside the visible text box.
                    this.txtUnit_hiddenValue.Value = StringHelper.HtmlDecode(chargeItemInfo.Unit);
                    // Prices are shown with two decimals; for example 12.5 is shown as "12.50".
                    this.txtPrice.Text = chargeItemInfo.Price.ToString("F2");
                    this.txtPurchasePrice.Text = chargeItemInfo.Purchase_Price.ToString("F2");
                    this.txtRemark.Text = StringHelper.HtmlDecode(chargeItemInfo.Remark);

                    try
                    {
                        this.ddlCommisionType.ClearSelection();
                        this.ddlCommisionType.Items.FindByValue(chargeItemInfo.Commision_Type).Selected = true;
                    }
                    catch
                    {
                        this.ddlCommisionType.SelectedIndex = -1;
                    }

                    // The commission coefficient and member discount are shown with default
                    // decimal formatting, not the fixed two places used for prices.
                    this.txtCommisionXS.Text = chargeItemInfo.Commision_XS.ToString();
                    try
                    {
                        this.ddlIsSupportSaleActivity.ClearSelection();
                        this.ddlIsSupportSaleActivity.Items.FindByValue(chargeItemInfo.Is_Support_SaleActivity).Selected = true;
                    }
                    catch
                    {
                        this.ddlIsSupportSaleActivity.SelectedIndex = -1;
                    }

                    this.txtMemberDiscount.Text = chargeItemInfo.Member_Discount.ToString();
                    this.txtMemberPrice.Text = chargeItemInfo.Member_Price.ToString("F2");
                    try
                    {
                        this.ddlStockManage.ClearSelection();
                        this.ddlStockManage.Items.FindByValue(chargeItemInfo.Is_Auto_StockManage).Selected = true;
                    }
                    catch
                    {
                        this.ddlStockManage.SelectedIndex = -1;
                    }
                    this.txtMinLevelNumber.Text = chargeItemInfo.Min_Level_Number.ToString();

                    try
                    {
                        this.ddlIsDeviceIDEnabled.ClearSelection();
                        this.ddlIsDeviceIDEnabled.Items.FindByValue(chargeItemInfo.Is_DeviceID_Enabled).Selected = true;
                    }
                    catch
                    {
                        this.ddlIsDeviceIDEnabled.SelectedIndex = -1;
                    }

                    try
                    {
                        this.ddlIsSupportAppointment.ClearSelection();
                        this.ddlIsSupportAppointment.Items.FindByValue(chargeItemInfo.Is_Support_Appointment).Selected = true;
                    }
                    catch
                    {
                        this.ddlIsSupportAppointment.SelectedIndex = -1;
                    }
                    try
                    {
                        this.ddlIsReleasedToPortal.ClearSelection();
                        this.ddlIsReleasedToPortal.Items.FindByValue(chargeItemInfo.Is_ReleasedToPortal).Selected = true;
                    }
                    catch
                    {
                        this.ddlIsReleasedToPortal.SelectedIndex = -1;
                    }

                    // A stored "1" checks the SKU box. Any other value leaves it unchecked.
                    this.ckbEnableSKU.Checked = chargeItemInfo.Is_Spec_Enabled == "1" ? true : false;

                    // hfKey carries the RID to the posted form, and Update reads it from there
                    // rather than from the query string.
                    this.hfKey.Value = chargeItemInfo.RID.ToString();

                    this.lblFormTitle.Text = "修改经营项目";
                }
            }
        }
        /// <summary>
        /// Binds every product type in Order_Index order. The option value Type_ID is what the
        /// loadSpecs action parses from ddlProductTypes.
        /// </summary>
        private void LoadProductTypes()
        {
            DataTable types = new PRINENOR.Modules.Membershop.Core.Business.Basic.ProductType().GetDataList("", "Order_Index ASC");
            this.ddlProductTypes.DataSource = types;
            this.ddlProductTypes.DataTextField = "Type_Name";
            this.ddlProductTypes.DataValueField = "Type_ID";
            this.ddlProductTypes.DataBind();
        }
        /// <summary>
        /// 执行添加操作
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // errorInfo stays empty on success. Each failure path sets it before returning false.
            errorInfo = string.Empty;
            // A fresh entity is used so nothing loaded during Page_Load carries into the insert.
            this.chargeItemInfo = new ChargeItemInfo();

            //赋值并校验
            try
            {
                // The shop code arrives from a posted hidden field, so the same rules as in
                // Page_Load are applied again here: it must be "000" or the user's own shop, and
                // "000" needs the global-data privilege.
                this.chargeItemInfo.Shop_Code = Request.Form["hfShopCode"];
                if (this.chargeItemInfo.Shop_Code != "000" && this.chargeItemInfo.Shop_Code != this.ShopCode)
                {
                    // Validation messages start with "01|". Messages built from caught exceptions
                    // further down do not carry that prefix.
                    errorInfo = "01|参数shopcode的值无效！";
                    return false;
                }
                if (this.chargeItemInfo.Shop_Code == "000" && !Privilege.HasGlobalDataPrivs(UserID))
                {
                    errorInfo = "01|您没有管理全局经营项目字典的权限！";
                    return false;
                }
                this.chargeItemInfo.Item_Code = Request.Form["txtItemCode"];
                this.chargeItemInfo.Item_Name = Request.Form["txtItemName"];
                // ASCII commas in the name are replaced with full-width commas; for example "A,B"
                // becomes "A，B". The unit gets the same treatment below.
                this.chargeItemInfo.Item_Name = this.chargeItemInfo.Item_Name.Replace(",", "，");
                this.chargeItemInfo.Input_Code = Request.Form["txtInputCode"];
                // The input code is stored in upper case; for example "abc" becomes "ABC".
                this.chargeItemInfo.Input_Code = this.chargeItemInfo.Input_Code.ToUpper();
                this.chargeItemInfo.Item_Image = Request.Form["txtItemImage"];
                this.chargeItemInfo.Unit = Request.Form["txtUnit"];
                this.chargeItemInfo.Unit = this.chargeItemInfo.Unit.Replace(",", "，");
                // The category option value "code|type" is split here. A value without "|" makes
                // index [1] throw, and the outer catch reports it as an assignment failure.
                this.chargeItemInfo.Category_Code = Request.Form["ddlCategory"].Split('|')[0];
                this.chargeItemInfo.Item_Type = Request.Form["ddlCategory"].Split('|')[1];
                // decimal.Parse throws on empty or non-numeric text. Every such parse in this
                // block ends in the catch as "数据赋值及校验失败".
                this.chargeItemInfo.Price = decimal.Parse(Request.Form["txtPrice"]);
                this.chargeItemInfo.Commision_Type = Request.Form["ddlCommisionType"];
                // With commission type None, the coefficient is forced to 0 whatever was typed, so
                // the box is not parsed at all.
                if (this.chargeItemInfo.Commision_Type == ((int)ChargeItemEnums.CommisionType.None).ToString("d"))
                {
                    this.chargeItemInfo.Commision_XS = 0.00M;
                }
                else
                {
                    this.chargeItemInfo.Commision_XS = decimal.Parse(Request.Form["txtCommisionXS"]);
                }
                // Sale-activity support is always set to "1" here; the ddlIsSupportSaleActivity
                // drop-down is not read.
                this.chargeItemInfo.Is_Support_SaleActivity = "1";
                // Products and materials take their stock settings and device-ID flag from the
                // form, with appointments off. Service items get stock management off, a minimum
                // level of 0 and device ID off, with appointments from the form. Any other item
                // type leaves these fields as the new entity holds them.
                if (this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Product).ToString("d") || this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Meterials).ToString("d"))
                {
                    this.chargeItemInfo.Is_Auto_StockManage = Request.Form["ddlStockManage"];
                    this.chargeItemInfo.Min_Level_Number = decimal.Parse(Request.Form["txtMinLevelNumber"]);
                    this.chargeItemInfo.Max_Level_Number = 9999999M;
                    this.chargeItemInfo.Is_Support_Appointment = ((int)YesNo.No).ToString("d");
                    this.chargeItemInfo.Is_DeviceID_Enabled = Request.Form["ddlIsDeviceIDEnabled"];
                }
                else if (this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.ServiceItem).ToString("d"))
                {
                    this.chargeItemInfo.Is_Auto_StockManage = ((int)StockManageEnums.IsAutoStockManage.No).ToString("d");
                    this.chargeItemInfo.Min_Level_Number = 0.00M;
                    this.chargeItemInfo.Max_Level_Number = 9999999M;
                    this.chargeItemInfo.Is_Support_Appointment = Request.Form["ddlIsSupportAppointment"];
                    this.chargeItemInfo.Is_DeviceID_Enabled = ((int)YesNo.No).ToString("d");
                }
                this.chargeItemInfo.Member_Discount = decimal.Parse(Request.Form["txtMemberDiscount"]);
                this.chargeItemInfo.Member_Price = decimal.Parse(Request.Form["txtMemberPrice"]);
                this.chargeItemInfo.Is_ReleasedToPortal = Request.Form["ddlIsReleasedToPortal"];
                // Remark is HTML-encoded on save, which matches the decode done on display.
                // Item_Desc is stored as posted.
                this.chargeItemInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                this.chargeItemInfo.Item_Desc = Request.Form["txtContent"];
                #region 处理商品规格
                if (this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Product).ToString("d") || this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Meterials).ToString("d"))
                {
                    // A checked checkbox posts "on", and an unchecked one posts nothing, so an
                    // absent value means No.
                    this.chargeItemInfo.Is_Spec_Enabled = Request.Form["ckbEnableSKU"] == "on" ? ((int)YesNo.Yes).ToString("d") : ((int)YesNo.No).ToString("d");

                    if (this.chargeItemInfo.Is_Spec_Enabled == ((int)YesNo.Yes).ToString("d"))
                    {
                        // Three parallel comma-separated lists form the specs, one per index. For
                        // example, items "Red,Blue", nos "S1,S2" and prices "10,12" give two
                        // specs: (Red, S1, 10) and (Blue, S2, 12).
                        string specItem = Request.Form["txt_SKU_Items"];
                        string specNo = Request.Form["txt_SKU_No"];
                        string specPrice = Request.Form["txt_SKU_Price"];

                        string[] items = specItem.Split(',');
                        string[] nos = specNo.Split(',');
                        string[] prices = specPrice.Split(',');
                        List<ChargeItemSpecInfo> specs = new List<ChargeItemSpecInfo>();
                        ChargeItemSpecInfo spec = null;
                        // The loop count follows the items list only. If nos or prices is shorter,
                        // indexing throws and is caught below; any extra entries are ignored.
                        for (int i = 0; i < items.Length; i++)
                        {
                            string SKU_no = nos[i];
                            string Sku_price = prices[i];
                            string Sku_items = items[i];

                            spec = new ChargeItemSpecInfo();
                            // RID and ItemID are 0 on every new spec. The page itself never links
                            // them to the item.
                            spec.RID = 0;
                            spec.ItemID = 0;
                            spec.Spec_Code = SKU_no;
                            spec.Spec_Value = Sku_items;
                            spec.Spec_Price = Decimal.Parse(Sku_price);
                            if (spec.Spec_Price < 0)
                            {
                                // A negative spec price throws. The catch below reports it with
                                // the "数据赋值及校验失败" prefix rather than "01|".
                                throw new Exception(spec.Spec_Value + " 的价格不能为负数！");
                            }
                            specs.Add(spec);
                        }
                        this.chargeItemInfo.Specs = specs;
                    }
                }
                else
                {
                    chargeItemInfo.Is_Spec_Enabled = ((int)YesNo.No).ToString("d");
                }
                #endregion

                //校验
                if (string.IsNullOrEmpty(this.chargeItemInfo.Category_Code))
                {
                    errorInfo = "01|[所属分类]该项不能为空!";
                    return false;
                }
                // Required-field checks run in a fixed order, and the first one that fails decides
                // the message returned.
                if (string.IsNullOrEmpty(this.chargeItemInfo.Item_Code))
                {
                    errorInfo = "01|[项目编码]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.chargeItemInfo.Item_Name))
                {
                    errorInfo = "01|[项目名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.chargeItemInfo.Input_Code))
                {
                    errorInfo = "01|[输入码]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.chargeItemInfo.Unit))
                {
                    errorInfo = "01|[单位]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(this.chargeItemInfo.Commision_Type))
                {
                    errorInfo = "01|[提成类型]该项不能为空!";
                    return false;
                }
                // With ByRate, the coefficient may not exceed 1: 0.15 passes and 1.2 is rejected.
                // With ByAmount, it may not exceed the price: at price 50, a coefficient of 60 is
                // rejected. No lower bound is checked in either case.
                if (this.chargeItemInfo.Commision_Type == ((int)ChargeItemEnums.CommisionType.ByRate).ToString("d"))
                {
                    if (this.chargeItemInfo.Commision_XS > 1.00M)
                    {
                        errorInfo = "01|当提成类型为按比例计提时，提成系数不能大于1";
                        return false;
                    }
                }
                else if (this.chargeItemInfo.Commision_Type == ((int)ChargeItemEnums.CommisionType.ByAmount).ToString("d"))
                {
                    if (this.chargeItemInfo.Commision_XS > this.chargeItemInfo.Price)
                    {
                        errorInfo = "01|当提成类型为按金额计提时，提成系数不能大于项目单价";
                        return false;
                    }
                }
                // The member discount must be at most 1 and the member price at most the normal
                // price. At price 80, a member price of 90 is rejected. Negative values are not
                // checked.
                if (this.chargeItemInfo.Member_Discount > 1.00M)
                {
                    errorInfo = "01|会员折扣不能大于1.";
                    return false;
                }
                if (this.chargeItemInfo.Member_Price > this.chargeItemInfo.Price)
                {
                    errorInfo = "01|会员价不能大于非会员价.";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #region [业务校验]

            try
            {
                // The category must be a leaf (IsLastNode equal to Yes). Failures from the lookup
                // itself are reported as "业务校验失败".
                ChargeItemCategoryInfo category_info = this.category.GetEntity(this.chargeItemInfo.Category_Code);
                if (category_info.IsLastNode != ((int)YesNo.Yes).ToString("d"))
                {
                    errorInfo = "01|项目所属分类必须是末级分类！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验失败：" + ex.Message;
                return false;
            }

            #endregion

            //执行添加
            try
            {
                //默认启用状态
                this.chargeItemInfo.Status = ((int)DictDataStatus.Enabled).ToString("d");
                //默认非系统定义
                this.chargeItemInfo.Is_SysDefine = ((int)DictDataIsSysDefine.No).ToString("d");
                // Status Enabled and non-system-defined were set just above. Creation time and
                // operator come from the current request and the page's employee.
                this.chargeItemInfo.Create_Date = DateTime.Now;
                this.chargeItemInfo.Operator_Code = EmployeeID;
                this.chargeItemInfo.Operator_Name = EmployeeName;

                string op_errorInfo = null;

                // ChargeItem.Add decides the final outcome. On false, its own message is passed up
                // unchanged.
                bool resualt = chargeItem.Add(this.chargeItemInfo, out op_errorInfo);

                if (resualt)
                {
                    return true;
                }
                else
                {
                    errorInfo = op_errorInfo;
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
        /// 执行更新操作
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The RID comes from the posted hfKey and is separate from the RID field of the page.
            // A missing or non-numeric value makes int.Parse throw, which is reported as
            // "获取源数据失败".
            string RID = Request.Form["hfKey"];


            string srcItemName = null;
            string srcItemType = null;
            try
            {
                this.chargeItemInfo = this.chargeItem.GetEntity(int.Parse(RID));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The stored name and type are captured before the form values overwrite them, and
            // both are passed to ChargeItem.Update.
            srcItemName = this.chargeItemInfo.Item_Name;
            srcItemType = this.chargeItemInfo.Item_Type;

            //赋值并校验
            try
            {
                // Update does not read the shop code or the item code. Both stay as loaded, so the
                // empty item-code check below fails only when the stored code is empty.
                this.chargeItemInfo.Item_Name = Request.Form["txtItemName"];
                this.chargeItemInfo.Item_Name = this.chargeItemInfo.Item_Name.Replace(",", "，");
                this.chargeItemInfo.Input_Code = Request.Form["txtInputCode"];
                this.chargeItemInfo.Input_Code = this.chargeItemInfo.Input_Code.ToUpper();
                this.chargeItemInfo.Item_Image = Request.Form["txtItemImage"];
                this.chargeItemInfo.Unit = Request.Form["txtUnit"];
                this.chargeItemInfo.Unit = this.chargeItemInfo.Unit.Replace(",", "，");
                this.chargeItemInfo.Category_Code = Request.Form["ddlCategory"].Split('|')[0];
                this.chargeItemInfo.Item_Type = Request.Form["ddlCategory"].Split('|')[1];
                this.chargeItemInfo.Price = decimal.Parse(Request.Form["txtPrice"]);
                this.chargeItemInfo.Commision_Type = Request.Form["ddlCommisionType"];
                if (this.chargeItemInfo.Commision_Type == ((int)ChargeItemEnums.CommisionType.None).ToString("d"))
                {
                    this.chargeItemInfo.Commision_XS = 0.00M;
                }
                else
                {
                    this.chargeItemInfo.Commision_XS = decimal.Parse(Request.Form["txtCommisionXS"]);
                }
                // Apart from the missing shop and code fields, the field mapping and the
                // type-dependent stock and appointment rules match Add.
                this.chargeItemInfo.Is_Support_SaleActivity = "1";
                if (this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Product).ToString("d") || this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Meterials).ToString("d"))
                {
                    this.chargeItemInfo.Is_Auto_StockManage = Request.Form["ddlStockManage"];
                    this.chargeItemInfo.Min_Level_Number = decimal.Parse(Request.Form["txtMinLevelNumber"]);
                    this.chargeItemInfo.Max_Level_Number = 9999999M;
                    this.chargeItemInfo.Is_Support_Appointment = ((int)YesNo.No).ToString("d");
                    this.chargeItemInfo.Is_DeviceID_Enabled = Request.Form["ddlIsDeviceIDEnabled"];
                }
                else if (this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.ServiceItem).ToString("d"))
                {
                    this.chargeItemInfo.Is_Auto_StockManage = ((int)StockManageEnums.IsAutoStockManage.No).ToString("d");
                    this.chargeItemInfo.Min_Level_Number = 0.00M;
                    this.chargeItemInfo.Max_Level_Number = 9999999M;
                    this.chargeItemInfo.Is_Support_Appointment = Request.Form["ddlIsSupportAppointment"];
                    this.chargeItemInfo.Is_DeviceID_Enabled = ((int)YesNo.No).ToString("d");
                }

                this.chargeItemInfo.Member_Discount = decimal.Parse(Request.Form["txtMemberDiscount"]);
                this.chargeItemInfo.Member_Price = decimal.Parse(Request.Form["txtMemberPrice"]);
                this.chargeItemInfo.Is_ReleasedToPortal = Request.Form["ddlIsReleasedToPortal"];
                this.chargeItemInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                this.chargeItemInfo.Item_Desc = Request.Form["txtContent"];
                // Update forces comment support and release-to-shop to No. Add does not set these
                // two fields.
                this.chargeItemInfo.Is_Support_Comment = ((int)YesNo.No).ToString("d");
                this.chargeItemInfo.Is_ReleasedToShop = ((int)YesNo.No).ToString("d");

                #region 处理商品规格
                if (this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Product).ToString("d") || this.chargeItemInfo.Item_Type == ((int)ChargeItemEnums.ItemType.Meterials).ToString("d"))
                {
                    this.chargeItemInfo.Is_Spec_Enabled = Request.Form["ckbEnableSKU"] == "on" ? ((int)YesNo.Yes).ToString("d") : ((int)YesNo.No).ToString("d");

                    bool hasSpec = false;
                    // Existing spec rows are counted, leaving out any whose Spec_Value is "---".
                    // Specs from the form are built only when none are counted.
                    DataTable dts = this.chargeItem.GetSpecDataList(this.chargeItemInfo.RID, "Spec_Value<>'---'");
                    if (dts != null && dts.Rows.Count > 0)
                    {
                        hasSpec = true;
                    }
                    // 如果当前启用规格，之前影藏的虚规格中没有添加规格，而且是展开规格的编辑框中进行添加的，这里注意隐藏模块注释时 script 中的脚本提交规格的时间
                    if (this.chargeItemInfo.Is_Spec_Enabled == ((int)YesNo.Yes).ToString("d") && !hasSpec && Request.Form["txt_SKU_Items"] != null)
                    {
                        // Runs only when SKU is enabled, no counted specs exist and txt_SKU_Items
                        // was posted. The parsing then follows the same parallel-list rules as
                        // Add. Otherwise Specs stays as the loaded entity holds it.
                        string specItem = Request.Form["txt_SKU_Items"];
                        string specNo = Request.Form["txt_SKU_No"];
                        string specPrice = Request.Form["txt_SKU_Price"];

                        string[] items = specItem.Split(',');
                        string[] nos = specNo.Split(',');
                        string[] prices = specPrice.Split(',');
                        List<ChargeItemSpecInfo> specs = new List<ChargeItemSpecInfo>();
                        ChargeItemSpecInfo spec = null;
                        for (int i = 0; i < items.Length; i++)
                        {
                            string SKU_no = nos[i];
                            string Sku_price = prices[i];
                            string Sku_items = items[i];

                            spec = new ChargeItemSpecInfo();
                            spec.RID = 0;
                            spec.ItemID = 0;
                            spec.Spec_Code = SKU_no;
                            spec.Spec_Value = Sku_items;
                            spec.Spec_Price = Decimal.Parse(Sku_price);
                            if (spec.Spec_Price < 0)
                            {
                                throw new Exception(spec.Spec_Value + " 的价格不能为负数！");
                            }
                            specs.Add(spec);
                        }
                        this.chargeItemInfo.Specs = specs;
                    }
                }
                else
                {
                    // For service items and other non-stock types, spec support is switched off.
                    this.chargeItemInfo.Is_Spec_Enabled = ((int)YesNo.No).ToString("d");
                }
                #endregion
                //校验
                if (string.IsNullOrEmpty(this.chargeItemInfo.Category_Code))
                {
                    // The validation below repeats Add's rules and messages exactly, so a change
                    // to one should be mirrored in the other.
                    errorInfo = "01|[所属分类]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.chargeItemInfo.Item_Code))
                {
                    errorInfo = "01|[项目编码]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.chargeItemInfo.Item_Name))
                {
                    errorInfo = "01|[项目名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.chargeItemInfo.Input_Code))
                {
                    errorInfo = "01|[输入码]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.chargeItemInfo.Unit))
                {
                    errorInfo = "01|[单位]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(this.chargeItemInfo.Commision_Type))
                {
                    errorInfo = "01|[提成类型]该项不能为空!";
                    return false;
                }
                if (this.chargeItemInfo.Commision_Type == ((int)ChargeItemEnums.CommisionType.ByRate).ToString("d"))
                {
                    if (this.chargeItemInfo.Commision_XS > 1.00M)
                    {
                        errorInfo = "01|当提成类型为按比例计提时，提成系数不能大于1";
                        return false;
                    }
                }
                else if (this.chargeItemInfo.Commision_Type == ((int)ChargeItemEnums.CommisionType.ByAmount).ToString("d"))
                {
                    if (this.chargeItemInfo.Commision_XS > this.chargeItemInfo.Price)
                    {
                        errorInfo = "01|当提成类型为按金额计提时，提成系数不能大于项目单价";
                        return false;
                    }
                }
                if (this.chargeItemInfo.Member_Discount > 1.00M)
                {
                    errorInfo = "01|会员折扣不能大于1.";
                    return false;
                }
                if (this.chargeItemInfo.Member_Price > this.chargeItemInfo.Price)
                {
                    errorInfo = "01|会员价不能大于非会员价.";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #region [业务校验]

            try
            {
                // The same leaf-category rule as in Add also applies when the category is changed
                // on edit.
                ChargeItemCategoryInfo category_info = this.category.GetEntity(this.chargeItemInfo.Category_Code);
                if (category_info.IsLastNode != ((int)YesNo.Yes).ToString("d"))
                {
                    errorInfo = "01|项目所属分类必须是末级分类！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验失败：" + ex.Message;
                return false;
            }

            #endregion

            //执行编辑
            try
            {
                string op_errorInfo = null;

                // The source name and type let ChargeItem.Update compare old and new values. Its
                // message is passed through unchanged on failure.
                bool resualt = this.chargeItem.Update(this.chargeItemInfo, srcItemName, srcItemType, out op_errorInfo);

                if (resualt)
                {
                    return true;
                }
                else
                {
                    errorInfo = op_errorInfo;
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
        /// 删除图片
        /// </summary>
        private void DeleteImage()
        {
            // Unlike Update, the RID here comes from the query string.
            int RID = 0;
            try
            {
                RID = int.Parse(Request.QueryString["RID"]);
            }
            catch (Exception)
            {
                Response.Write("参数[RID]的值无效！");
                // Response.End stops the request here, so a bad RID never reaches the lookup.
                Response.End();
            }

            try
            {
                this.chargeItemInfo = this.chargeItem.GetEntity(RID);
                // An RID of 0 means not found. Response.End throws ThreadAbortException, which the
                // empty catch below absorbs, so the request still ends without a "删除失败" message.
                if (this.chargeItemInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // The same file name is looked up under four size folders below the configured
                // root: s, m, l and src.
                string imgPath_small = ResourceConfig.GetChargeItemPhyRootFolder() + "\\s\\" + chargeItemInfo.Item_Image;
                string imgPath_medium = ResourceConfig.GetChargeItemPhyRootFolder() + "\\m\\" + chargeItemInfo.Item_Image;
                string imgPath_large = ResourceConfig.GetChargeItemPhyRootFolder() + "\\l\\" + chargeItemInfo.Item_Image;
                string imgPath_source = ResourceConfig.GetChargeItemPhyRootFolder() + "\\src\\" + chargeItemInfo.Item_Image;

                // A file is deleted only when its resolved path stays inside its own size folder
                // and the file exists. For example, an Item_Image of "..\\x.jpg" resolves outside
                // "\\s" and is skipped. Missing files are skipped silently.
                if (IsInsideFolder(ResourceConfig.GetChargeItemPhyRootFolder() + "\\s", imgPath_small) && System.IO.File.Exists(imgPath_small))
                {
                    FSHelper.DeleteFile(imgPath_small);
                }
                if (IsInsideFolder(ResourceConfig.GetChargeItemPhyRootFolder() + "\\m", imgPath_medium) && System.IO.File.Exists(imgPath_medium))
                {
                    FSHelper.DeleteFile(imgPath_medium);
                }
                if (IsInsideFolder(ResourceConfig.GetChargeItemPhyRootFolder() + "\\l", imgPath_large) && System.IO.File.Exists(imgPath_large))
                {
                    FSHelper.DeleteFile(imgPath_large);
                }
                if (IsInsideFolder(ResourceConfig.GetChargeItemPhyRootFolder() + "\\src", imgPath_source) && System.IO.File.Exists(imgPath_source))
                {
                    FSHelper.DeleteFile(imgPath_source);
                }

                // The stored image name is cleared even when no files were found to delete.
                chargeItem.UpdateImage(RID.ToString(), string.Empty);

                // Redirect with endResponse true throws ThreadAbortException. The empty catch lets
                // it through without writing a failure message.
                Response.Redirect(Request.CurrentExecutionFilePath + "?RID=" + RID, true);
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception is shown to the caller as a plain text message.
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        /// <summary>
        /// Both paths are made absolute, and a separator is appended to the folder so that sibling
        /// names do not match. For example, "C:\\img\\s" becomes "C:\\img\\s\\", which
        /// "C:\\img\\s2\\a.jpg" does not start with. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获取下拉列表绑定的数据源
        /// </summary>
        /// <param name="firstItemText"></param>
        /// <param name="firstItemValue"></param>
        /// <param name="showFirstItem"></param>
        /// <returns></returns>
        public void GetDropdownList(DropDownList ddlList, string firstItemText, string firstItemValue, bool showFirstItem)
        {
            // Only categories with Enabled status are offered, ordered by Order_Index. The filter
            // value comes from the enum, not from user input.
            DataTable categoryDataTable = category.GetDataList("Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'", "Order_Index ASC");

            GetDropdownList(ddlList, categoryDataTable, firstItemText, firstItemValue, showFirstItem);
        }


        /// <summary>
        /// 获取下拉列表绑定的数据源
        /// </summary>
        /// <param name="firstItemText"></param>
        /// <param name="firstItemValue"></param>
        /// <param name="showFirstItem"></param>
        /// <returns></returns>
        public void GetDropdownList(DropDownList ddlList,DataTable srcCategoryDataTable, string firstItemText, string firstItemValue, bool showFirstItem)
        {

            // ClearSelection only clears the selected flags. Existing items stay, and the new ones
            // are appended after them.
            if (ddlList.Items != null && ddlList.Items.Count > 0)
            {
                ddlList.ClearSelection();
            }
            if (showFirstItem)
            {
                ListItem firstItem = new ListItem(firstItemText, firstItemValue);
                ddlList.Items.Add(firstItem);
            }

            // Top-level categories are the rows with an empty Parent_Code.
            DataRow[] cateogryRows = srcCategoryDataTable.Select("Parent_Code=''", "Order_Index ASC");
            DataTable sortDt = null;
            // With no top-level rows the list stays as it was, apart from the optional first item.
            if (cateogryRows == null || cateogryRows.Length == 0)
            {
                return;
            }
            else
            {
                sortDt = cateogryRows.CopyToDataTable<DataRow>();
            }
            foreach (DataRow dr in sortDt.Rows)
            {
                string categoryCode = dr["Category_Code"].ToString();
                string isLastNode = dr["IsLastNode"].ToString();
                string itemText = dr["Category_Name"].ToString();

                string itemType = dr["Item_Type"].ToString();

                // The option value "code|type" is what Add and Update split, and what Page_Load
                // matches to select the stored category.
                ListItem item = new ListItem(itemText, categoryCode + "|" + itemType);
                ddlList.Items.Add(item);

                // Non-leaf nodes are expanded at once, depth first, so each parent's children come
                // straight after it in the list.
                if (isLastNode != "1")//如果不是最低级节点，递归绑定
                {
                    this.GetDropdownItems(ddlList,srcCategoryDataTable, categoryCode);
                }
            }
        }

        /// <summary>
        /// Appends the children of parentCode, found by the same Parent_Code filter, and recurses
        /// into each non-leaf child. Recursion stops at leaves or at nodes with no children.
        /// </summary>
        private void GetDropdownItems(DropDownList ddlList,DataTable srcCategoryDataTable, string parentCode)
        {
            DataRow[] cateogryRows = srcCategoryDataTable.Select("Parent_Code='" + parentCode.ToString() + "'", "Order_Index ASC");
            DataTable sortDt = null;
            if (cateogryRows == null || cateogryRows.Length == 0)
            {
                return;
            }
            else
            {
                sortDt = cateogryRows.CopyToDataTable<DataRow>();
            }
            foreach (DataRow dr in sortDt.Rows)
            {
                string categoryCode = dr["Category_Code"].ToString();
                string isLastNode = dr["IsLastNode"].ToString();
                int categoryLevel = Convert.ToInt32(dr["Category_Level"]);
                string itemText = dr["Category_Name"].ToString();
                itemText = "├" + itemText;

                string itemType = dr["Item_Type"].ToString();

                for (int i = 0; i < categoryLevel; i++)
                {
                    itemText = "　" + itemText;
                }

                ListItem item = new ListItem(itemText, categoryCode + "|" + itemType);
                ddlList.Items.Add(item);

                if (isLastNode != "1")//如果不是最低级节点，递归绑定
                {
                    // Recursing here keeps the whole subtree contiguous under its parent, which
                    // matches the order of the top-level pass.
                    this.GetDropdownItems(ddlList,srcCategoryDataTable, categoryCode);
                }
            }
        }

    }
}

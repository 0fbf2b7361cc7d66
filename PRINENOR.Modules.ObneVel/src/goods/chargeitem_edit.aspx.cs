/*
 * Adds and edits entries in the product and service item dictionary. With act=add or act=update in
 * the query string, it reads the posted form, checks it, and calls ChargeItemDict.Add or Update,
 * then replies through ResponseOk or ResponseError. Otherwise it builds the form. An RID in the
 * query string switches to edit mode. Add mode checks the shopcode parameter and the global-data
 * privilege. The form then gets the enabled categories and defaults, and in edit mode the stored
 * record. Update reloads the record by the hidden key, checks its shop through the shared
 * CheckShopCode, and passes the previous name and type on to the business layer.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Controls;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using Dalrora.UPMS.API;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_edit : BasePage_Edit
    {
        /// <summary>
        /// Holds the record being shown or saved. Add replaces it with a new instance, and Update
        /// reloads it from the database.
        /// </summary>
        public ChargeItemDictInfo chargeItemInfo = new ChargeItemDictInfo();
        /// <summary>
        /// Business object used to generate item codes and to load, add and update records.
        /// </summary>
        ChargeItemDict chargeItem = new ChargeItemDict();
        // flag为0是添加，1为编辑
        public int editMode;
        /// <summary>
        /// Read from the query string each request. Any value other than -1 switches the page into
        /// edit mode.
        /// </summary>
        int RID;

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 对于非浏览器表单提交方式的处理
            string act = Request.QueryString["act"];
            // A non-empty act makes this a command call that replies in plain text and returns
            // before any form setup.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool _Result = false;
                string _ErrorInfo = null;

                switch (act)
                {
                    case "add":
                        _Result = this.Add(out _ErrorInfo);
                        break;
                    case "update":
                        _Result = this.Update(out _ErrorInfo);
                        break;
                    // An unknown act leaves _Result false and _ErrorInfo null; the branch below
                    // replaces that with a message naming the act.
                    default:
                        break;
                }

                if (_Result == true)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Failures of a known act keep the message produced by Add or Update.
                    if (act != "add" && act != "update")
                    {
                        _ErrorInfo = "未知的参数值：act=" + act;
                    }

                    this.ResponseError(_ErrorInfo);
                }

                return;
            }
            #endregion

            RID = this.context.GetIntFromQueryString("RID");
            if (RID != -1)
            {
                editMode = 1;
            }

            if (!Page.IsPostBack)
            {
                #region 添加时校验店铺代码及权限
                // In add mode the shopcode parameter decides whether the new item is global
                // ("000") or belongs to the user's shop.
                if (editMode == 0)
                {
                    // The parameter is passed through the SQL-injection filter before it is
                    // compared or stored.
                    string _doShopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);
                    if (string.IsNullOrEmpty(_doShopCode))
                    {
                        _doShopCode = "000";    // 默认是全局
                    }
                    else if (_doShopCode != "000" && _doShopCode != this.ShopCode)
                    {
                        // Any code other than "000" or the user's own shop ends the page with an
                        // error.
                        Response.Write("参数shopcode的值无效！");
                        Response.End();
                        return;
                    }

                    // The chosen code reaches Add in hfShopCode. Add checks it again through
                    // CheckShopCode because the hidden field comes back from the client.
                    hfShopCode.Value = _doShopCode;
                    if (_doShopCode == "000")
                    {
                        // Creating a global item needs the global-data privilege for the current
                        // user.
                        if (!Privilege.HasGlobalDataPrivs(this.UserID))
                        {
                            Response.Write("您没有管理全局商品/项目字典的权限！");
                            Response.End();
                            return;
                        }

                        // The scope suffix is added to the title only when SoftType is "2".
                        if (SoftInfo.SoftType == "2")//非JD系统
                        {
                            lblFormTitle.Text += "(全局)";
                        }
                    }
                    else
                    {
                        if (SoftInfo.SoftType == "2")//非JD系统
                        {
                            lblFormTitle.Text += "(本店)";
                        }
                    }
                }
                #endregion
                // Only enabled categories are listed, ordered by code. The filter is built from
                // the enum's numeric value, not from request input.
                DataTable _dt = new ChargeItemCategoryDict().GetDataList("Status='" + ChargeItemCategoryStatus.Enabled.ToString("d") + "'", "Category_Code ASC");
                ddlCategory.DataSource = _dt;
                ddlCategory.DataTextField = "Category_Name";
                ddlCategory.DataValueField = "Category_Code";
                ddlCategory.DataBind();

                #region 默认初使化
                // A new item code is generated on every fresh load. In edit mode the stored code
                // overwrites it below.
                this.txtItemCode.Text = chargeItem.GetNewItemCode();
                // Defaults for a new item: commission factor 0 and member discount 1.
                this.txtCommisionXS.Text = "0";
                this.txtMemberDiscount.Text = "1";
                #endregion

                if (editMode == 1)
                {

                    #region 进行编辑前的数据加载
                    // A record that is not found comes back with RID 0, which ends the page.
                    chargeItemInfo = chargeItem.GetEntity(RID);
                    if (chargeItemInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                        return;
                    }

                    // Items with code "00000" are refused here and again in Update.
                    if (chargeItemInfo.Item_Code == "00000")
                    {
                        Response.Write("不允许在此处编辑快速收银项目!");
                        Response.End();
                        return;
                    }

                    // FindByValue returns null when the stored value has no option, and setting
                    // Selected on null throws. The catch then leaves the list with nothing
                    // selected.
                    try
                    {
                        this.rbnItemType.ClearSelection();
                        this.rbnItemType.Items.FindByValue(chargeItemInfo.Item_Type).Selected = true;
                    }
                    catch
                    {
                        this.rbnItemType.SelectedIndex = -1;
                    }

                    // Add and Update store HTML-encoded text, so stored values are decoded for
                    // display.
                    this.txtItemCode.Text = PRINENOR.Utils.StringHelper.HtmlDecode(chargeItemInfo.Item_Code);
                    // The code is locked in edit mode, and Update never reads txtItemCode, so an
                    // item's code cannot change.
                    this.txtItemCode.Enabled = false;

                    this.txtItemName.Text = PRINENOR.Utils.StringHelper.HtmlDecode(chargeItemInfo.Item_Name);

                    this.txtInputCode.Text = PRINENOR.Utils.StringHelper.HtmlDecode(chargeItemInfo.Input_Code);
                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(chargeItemInfo.Category_Code).Selected = true;
                    }
                    catch
                    {
                        this.ddlCategory.SelectedIndex = -1;
                    }
                    this.txtUnit.Text = PRINENOR.Utils.StringHelper.HtmlDecode(chargeItemInfo.Unit);
                    // The unit is also copied into its hidden companion field.
                    this.txtUnit_hiddenValue.Value = PRINENOR.Utils.StringHelper.HtmlDecode(chargeItemInfo.Unit);
                    // Prices are shown with two decimals, so 12.5 becomes "12.50".
                    this.txtPrice.Text = chargeItemInfo.Price.ToString("F2");
                    this.txtPurchasePrice.Text = chargeItemInfo.Purchase_Price.ToString("F2");
                    this.txtRemark.Text = PRINENOR.Utils.StringHelper.HtmlDecode(chargeItemInfo.Remark);

                    try
                    {
                        this.ddlCommisionType.ClearSelection();
                        this.ddlCommisionType.Items.FindByValue(chargeItemInfo.Commision_Type).Selected = true;
                    }
                    catch
                    {
                        this.ddlCommisionType.SelectedIndex = -1;
                    }
                    this.txtCommisionXS.Text = chargeItemInfo.Commision_XS.ToString();

                    try
                    {
                        this.ddlIsSupportSaleStrategy.ClearSelection();
                        this.ddlIsSupportSaleStrategy.Items.FindByValue(chargeItemInfo.Is_Support_SaleStrategy).Selected = true;
                    }
                    catch
                    {
                        this.ddlIsSupportSaleStrategy.SelectedIndex = -1;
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

                    // hfKey carries the RID back to Update, which reloads the record by it.
                    this.hfKey.Value = chargeItemInfo.RID.ToString();
                    this.lblFormTitle.Text = "修改商品/服务项目";

                    #endregion
                }
            }
        }

        /// <summary>
        /// 新增操作
        /// </summary>
        /// <param name="errorInfo"></param>
        private bool Add(out string errorInfo)
        {
            // Defined up front so every early return carries a value.
            errorInfo = string.Empty;

            // 1 - 赋值和数据校验
            chargeItemInfo = new ChargeItemDictInfo();
            try
            {
                // The shop code comes from the hidden field set at page load. An empty value falls
                // back to "000".
                chargeItemInfo.Shop_Code = Request.Form["hfShopCode"];
                if (string.IsNullOrEmpty(chargeItemInfo.Shop_Code))
                {
                    chargeItemInfo.Shop_Code = "000";    // 默认是全局
                }
                chargeItemInfo.Item_Type = Request.Form["rbnItemType"];
                chargeItemInfo.Item_Code = StringHelper.HtmlEncode(Request.Form["txtItemCode"]);
                chargeItemInfo.Item_Name = StringHelper.HtmlEncode(Request.Form["txtItemName"]);
                // A comma becomes a full-width comma, so the stored name never holds ','. Item
                // lists that are posted comma-joined, as on the donate page, would otherwise split
                // one name into two entries.
                chargeItemInfo.Item_Name = chargeItemInfo.Item_Name.Replace(",", "，");
                chargeItemInfo.Input_Code = StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                // The input code is stored in upper case.
                chargeItemInfo.Input_Code = chargeItemInfo.Input_Code.ToUpper();
                chargeItemInfo.Unit = StringHelper.HtmlEncode(Request.Form["txtUnit"]);
                chargeItemInfo.Unit = chargeItemInfo.Unit.Replace(",", "，");
                chargeItemInfo.Category_Code = StringHelper.HtmlEncode(Request.Form["ddlCategory"]);
                // Decimal.Parse throws on empty or invalid text, and the catch below reports it.
                chargeItemInfo.Price = Decimal.Parse(Request.Form["txtPrice"]);

                chargeItemInfo.Commision_Type = StringHelper.HtmlEncode(Request.Form["ddlCommisionType"]);
                // When the commission type is None, the factor is forced to 0 whatever the text
                // box holds.
                if (chargeItemInfo.Commision_Type == ChargeItemCommisionType.None.ToString("d"))
                {
                    chargeItemInfo.Commision_XS = 0;
                }
                else
                {
                    chargeItemInfo.Commision_XS = Decimal.Parse(Request.Form["txtCommisionXS"]);
                }
                // Sale-strategy support is always set to "1"; the dropdown is not read.
                chargeItemInfo.Is_Support_SaleStrategy = "1";

                // Only products take stock management and the minimum level from the form. Other
                // types get no stock management and a minimum of 0.
                if (chargeItemInfo.Item_Type == ChargeItemType.Product.ToString("d"))
                {
                    chargeItemInfo.Is_Auto_StockManage = Request.Form["ddlStockManage"];
                    chargeItemInfo.Min_Level_Number = Decimal.Parse(Request.Form["txtMinLevelNumber"]);
                    chargeItemInfo.Max_Level_Number = 9999999;// 这个值暂时不用，给个默认值
                }
                else
                {
                    chargeItemInfo.Is_Auto_StockManage = ChargeItemStockManage.No.ToString("d");
                    chargeItemInfo.Min_Level_Number = 0;// 这个值暂时不用，给个默认值
                    chargeItemInfo.Max_Level_Number = 9999999;// 这个值暂时不用，给个默认值
                }
                chargeItemInfo.Member_Discount = Decimal.Parse(Request.Form["txtMemberDiscount"]);
                chargeItemInfo.Member_Price = Decimal.Parse(Request.Form["txtMemberPrice"]);
                chargeItemInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                #region 执行合法性校验
                // The shop check runs after all parsing, so a parse error is reported before a
                // shop error.
                if (!CheckShopCode(chargeItemInfo.Shop_Code, out errorInfo))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Item_Type))
                {
                    errorInfo = "01|[项目类型]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Item_Code))
                {
                    errorInfo = "01|[项目代码]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Item_Name))
                {
                    errorInfo = "01|[项目名称]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Input_Code))
                {
                    errorInfo = "01|[输入码]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Unit))
                {
                    errorInfo = "01|[单位]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Commision_Type))
                {
                    errorInfo = "01|[提成类型]该项不能为空!";
                    return false;
                }

                // By rate, the factor is a fraction of at most 1, e.g. 0.1. By amount, it may not
                // exceed the price: with a price of 100, a factor of 120 is rejected.
                if (chargeItemInfo.Commision_Type == ChargeItemCommisionType.ByRate.ToString("d") && chargeItemInfo.Commision_XS > 1)
                {
                    errorInfo = "01|当提成类型为按比例计提时，提成系数不能大于1";
                    return false;
                }

                if (chargeItemInfo.Commision_Type == ChargeItemCommisionType.ByAmount.ToString("d") && chargeItemInfo.Commision_XS > chargeItemInfo.Price)
                {
                    errorInfo = "01|当提成类型为按金额计提时，提成系数不能大于项目单价";
                    return false;
                }

                // A discount of exactly 1 is accepted.
                if (chargeItemInfo.Member_Discount > 1)
                {
                    errorInfo = "01|会员折扣不能大于1.";
                    return false;
                }

                // A member price equal to the regular price is accepted.
                if (chargeItemInfo.Member_Price > chargeItemInfo.Price)
                {
                    errorInfo = "01|会员价不能大于非会员价.";
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // 2 - 执行相应操作
            try
            {
                // New items always start enabled and not system-defined.
                chargeItemInfo.Status = ChargeItemStatus.Enabled.ToString("d");
                chargeItemInfo.Is_SysDefine = SysDefineFlag.No.ToString("d");

                chargeItemInfo.Create_Date = DateTime.Now;

                // One employee is recorded as both the creator and the last editor.
                chargeItemInfo.Operator_Code = this.EmployeeID;//添加人和修改人是一个人
                chargeItemInfo.Operator_Name = this.EmployeeName;

                string _errorInfo = null;
                // ChargeItemDict.Add's own error text is passed through unchanged.
                bool _result = chargeItem.Add(chargeItemInfo, out _errorInfo);//调用对应的添加方法
                if (_result == true)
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

        // An item belongs to the user's own shop, or to the global dictionary ("000") for a user
        // with global rights.
        private bool CheckShopCode(string shopCode, out string errorInfo)
        {
            // These messages carry no "01|" prefix, unlike the field checks in Add and Update.
            errorInfo = string.Empty;
            if (shopCode != "000" && shopCode != this.ShopCode)
            {
                errorInfo = "参数shopcode的值无效！";
                return false;
            }

            // For example, "000" without the privilege fails, while the user's own shop code
            // passes with no privilege check.
            if (shopCode == "000" && !Privilege.HasGlobalDataPrivs(this.UserID))
            {
                errorInfo = "您没有管理全局商品/项目字典的权限！";
                return false;
            }

            return true;
        }

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The key posted from the edit form. int.Parse throws on empty or non-numeric text,
            // and the catch returns a load error.
            string _Key = Request.Form["hfKey"];

            string pre_itemName = null;
            string pre_itemType = null;//商品或项目的修改，引发库存项目的更改。
            // 修改时的特殊操作
            try
            {
                chargeItemInfo = chargeItem.GetEntity(int.Parse(_Key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // A missing record is treated the same whether GetEntity returns null or a record with
            // RID 0.
            if (chargeItemInfo == null || chargeItemInfo.RID == 0)
            {
                errorInfo = "该记录不存在或已经删除!";
                return false;
            }

            if (chargeItemInfo.Item_Code == "00000")
            {
                errorInfo = "不允许在此处编辑快速收银项目!";
                return false;
            }

            // The check uses the stored Shop_Code, which Update never reassigns, so an item stays
            // in its shop.
            if (!CheckShopCode(chargeItemInfo.Shop_Code, out errorInfo))
            {
                return false;
            }

            // Name and type are saved before the form overwrites them, so ChargeItemDict.Update
            // receives both the old and new values.
            pre_itemName = chargeItemInfo.Item_Name;
            pre_itemType = chargeItemInfo.Item_Type;

            // 赋值和数据校验
            try
            {
                // Fields are read from the form in the same way as Add, but the code and shop are
                // not read.
                chargeItemInfo.Item_Type = Request.Form["rbnItemType"];
                chargeItemInfo.Item_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtItemName"]);
                chargeItemInfo.Input_Code = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtInputCode"]);
                chargeItemInfo.Input_Code = chargeItemInfo.Input_Code.ToUpper();
                chargeItemInfo.Unit = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtUnit"]);
                chargeItemInfo.Category_Code = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["ddlCategory"]);
                chargeItemInfo.Price = Decimal.Parse(Request.Form["txtPrice"]);

                chargeItemInfo.Commision_Type = StringHelper.HtmlEncode(Request.Form["ddlCommisionType"]);
                if (chargeItemInfo.Commision_Type == ChargeItemCommisionType.None.ToString("d"))
                {
                    chargeItemInfo.Commision_XS = 0;
                }
                else
                {
                    chargeItemInfo.Commision_XS = Decimal.Parse(Request.Form["txtCommisionXS"]);
                }

                chargeItemInfo.Is_Support_SaleStrategy = "1";

                if (chargeItemInfo.Item_Type == ChargeItemType.Product.ToString("d"))
                {
                    chargeItemInfo.Is_Auto_StockManage = Request.Form["ddlStockManage"];
                    chargeItemInfo.Min_Level_Number = Decimal.Parse(Request.Form["txtMinLevelNumber"]);
                    chargeItemInfo.Max_Level_Number = 9999999;// 这个值暂时不用，给个默认值
                }
                else
                {
                    chargeItemInfo.Is_Auto_StockManage = ChargeItemStockManage.No.ToString("d");
                    chargeItemInfo.Min_Level_Number = 0;// 这个值暂时不用，给个默认值
                    chargeItemInfo.Max_Level_Number = 9999999;// 这个值暂时不用，给个默认值
                }
                chargeItemInfo.Member_Discount = Decimal.Parse(Request.Form["txtMemberDiscount"]);
                chargeItemInfo.Member_Price = Decimal.Parse(Request.Form["txtMemberPrice"]);
                chargeItemInfo.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                #region "执行合法性校验"
                if (string.IsNullOrEmpty(chargeItemInfo.Item_Type))
                {
                    errorInfo = "01|[项目类型]该项不能为空!";
                    return false;
                }

                // The code here is the stored one, since Update does not read it from the form.
                if (string.IsNullOrEmpty(chargeItemInfo.Item_Code))
                {
                    errorInfo = "01|[项目代码]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Item_Name))
                {
                    errorInfo = "01|[项目名称]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Input_Code))
                {
                    errorInfo = "01|[输入码]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Unit))
                {
                    errorInfo = "01|[单位]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeItemInfo.Commision_Type))
                {
                    errorInfo = "01|[提成类型]该项不能为空!";
                    return false;
                }

                if (chargeItemInfo.Commision_Type == ChargeItemCommisionType.ByRate.ToString("d") && chargeItemInfo.Commision_XS > 1)
                {
                    errorInfo = "01|当提成类型为按比例计提时，提成系数不能大于1";
                    return false;
                }

                if (chargeItemInfo.Commision_Type == ChargeItemCommisionType.ByAmount.ToString("d") && chargeItemInfo.Commision_XS > chargeItemInfo.Price)
                {
                    errorInfo = "01|当提成类型为按金额计提时，提成系数不能大于项目单价";
                    return false;
                }

                if (chargeItemInfo.Member_Discount > 1)
                {
                    errorInfo = "01|会员折扣不能大于1.";
                    return false;
                }

                if (chargeItemInfo.Member_Price > chargeItemInfo.Price)
                {
                    errorInfo = "01|会员价不能大于非会员价.";
                    return false;
                }

                if (chargeItemInfo.Commision_Type == ChargeItemCommisionType.None.ToString("d"))
                {
                    chargeItemInfo.Commision_XS = 0;
                }
                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // 执行相应操作
            try
            {
                string _errorInfo = null;

                // The business layer gets the edited record plus the previous name and type
                // captured above. Its error text is passed through on failure.
                bool _result = chargeItem.Update(chargeItemInfo, pre_itemName, pre_itemType, out _errorInfo);
                if (_result == true)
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
                // An exception from the save step gets its own prefix, separate from the
                // validation failures.
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

    }
}

/*
 * Serves both the add/edit form for a sale strategy and the asynchronous save calls that this form
 * makes. A request that carries "act" is handled as a save. For "add" or "update", the posted
 * field values are read and validated, then passed to SaleStrategy.Add or Update, and the reply is
 * plain text: "ok|" plus the new code, ResponseOk, or ResponseError with a message that mostly
 * starts with "01|". Any other request renders the form: a "strategycode" query value switches it
 * to edit mode, the drop-downs and member-level repeater are filled, and on first load the stored
 * record is copied into the controls. The stored member levels go through ViewState so that
 * SetChecked can tick the matching repeater checkboxes during data binding.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Log;
using Dalrora.UPMS.API;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Model;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_edit : BasePage_Edit
    {
        /// <summary>
        /// Set on every non-save load from the presence of strategycode; SetChecked reads it while
        /// the repeater binds, so it must already be set when LoadMemberLevels runs.
        /// </summary>
        public int editMode = 0;//用于标识是添加（0）还是编辑（1）
        /// <summary>
        /// Holds the record being shown or saved; Add replaces it with a fresh instance and Update
        /// reloads it by key, so nothing loaded in Page_Load is reused by a save.
        /// </summary>
        private SaleStrategyInfo strategyInfo = new SaleStrategyInfo();
        SaleStrategy strategy = new SaleStrategy();
        private string strategyCode;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 如果是异步提交的请求
            // The save branch runs before any control binding and always returns, so a save call
            // never rebuilds or binds the form.
            string act = Request.QueryString["act"];//要执行的操作
            if (!string.IsNullOrEmpty(act))//异步请求
            {
                act = act.ToLower();
                bool result = false;
                string actName = null;
                string errorInfo = null;
                // act was lower-cased first, so "Add" or "UPDATE" also match these cases.
                switch (act)
                {
                    case "add":
                        result = Add(out actName, out errorInfo);//执行添加操作
                        break;
                    case "update":
                        result = Update(out errorInfo);//执行更新操作
                        break;
                    default:
                        break;
                }

                if (result)//成功
                {
                    // Only add returns data: the reply is "ok|" followed by the code that
                    // strategy.Add produced, so the client can address the new record.
                    if (act == "add")
                    {
                        Response.Write("ok|" + actName);//返回被添加记录的code
                        Response.End();
                    }
                    else
                    {
                        ResponseOk();
                    }
                }
                else//失败
                {
                    // An unknown act falls through the switch default with result false and
                    // errorInfo still null, so a message naming the received value is supplied
                    // here.
                    if (act != "add" && act != "update")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }

                return;
            }
            #endregion

            #region 绑定控件数据
            //获取QueryString值，确定是添加还是更新操作
            strategyCode = context.GetStringFromQueryString("strategycode");
            // Edit mode depends only on whether strategycode is present; whether that record
            // exists is checked further down.
            if (!string.IsNullOrEmpty(strategyCode))//若不为空，则是更新操作
            {
                editMode = 1;
            }

            //若是Post回调，则不再绑定以下内容
            if (!Page.IsPostBack)
            {
                //若不是编辑，检查shopCode参数
                if (editMode == 0)
                {
                    // Only a new strategy takes its shop scope from the query; an edit keeps the
                    // stored Shop_Code. The value must be "000" or the user's own ShopCode, and
                    // anything else, including an empty value, ends the response.
                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);
                    if (string.IsNullOrEmpty(shopCode) || (shopCode != "000" && shopCode != this.ShopCode))
                    {
                        Response.Write("参数shopcode的值无效！");
                        Response.End();
                    }

                    // Kept in a hidden field so that Add reads the scope back from the posted
                    // form, where it is checked again because the posted value may differ from the
                    // one checked here.
                    hfShopCode.Value = shopCode;

                    // The value "000" also needs HasGlobalDataPrivs for the current user, or the
                    // page stops here.
                    if (shopCode == "000" && !Privilege.HasGlobalDataPrivs(this.UserID))
                    {
                        Response.Write("您没有管理全局营销策略的权限！");
                        Response.End();
                    }

                    if (shopCode == "000")
                    {
                        lblFormTitle.Text = lblFormTitle.Text + "(全局策略)";
                    }
                    else
                    {
                        lblFormTitle.Text = lblFormTitle.Text + "(本店策略)";
                    }
                }

                // The lists are filled before the stored values are selected in them below; in the
                // other order FindByValue would search empty lists.
                LoadBizTypeItems();
                LoadLimitCustomTypeItems();

                //初始缺省值
                this.txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                this.txtEndDate.Text = "9999-12-31";

                //如果是更新，那么显示原始数据；添加则不显示
                if (!string.IsNullOrEmpty(strategyCode))
                {
                    strategyInfo = strategy.GetEntity(strategyCode);

                    if (string.IsNullOrEmpty(strategyInfo.Strategy_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    try
                    {
                        this.ddlBizType.ClearSelection();
                        // FindByValue returns null when the stored Biz_Type is not in the list,
                        // for example Consume, which LoadBizTypeItems leaves out; setting Selected
                        // then throws and the catch clears the selection instead. The business
                        // type is locked in edit mode, and Update takes it from the stored record.
                        this.ddlBizType.Items.FindByValue(strategyInfo.Biz_Type).Selected = true;
                        this.ddlBizType.Enabled = false;
                    }
                    catch
                    {
                        this.ddlBizType.SelectedIndex = -1;
                    }
                    // Names are HTML-encoded when saved, so decoding here shows the typed text in
                    // the box, and saving again encodes it once more.
                    this.txtStrategyName.Text = Server.HtmlDecode(strategyInfo.Strategy_Name);
                    try
                    {
                        this.ddlLimitCustomerType.ClearSelection();
                        this.ddlLimitCustomerType.Items.FindByValue(strategyInfo.Limit_Customer_Type).Selected = true;
                    }
                    catch
                    {
                        this.ddlLimitCustomerType.SelectedIndex = -1;
                    }
                    // The comma-separated level codes are kept in ViewState because SetChecked
                    // runs later, inside LoadMemberLevels' DataBind.
                    ViewState["Limit_Member_Level"] = strategyInfo.Limit_Member_Level;
                    this.txtBeginDate.Text = strategyInfo.Begin_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.txtEndDate.Text = strategyInfo.End_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    // hfKey carries the code into the update post, and Update reloads the record
                    // by it instead of trusting other posted values.
                    this.hfKey.Value = strategyInfo.Strategy_Code;
                }

                //加载品牌级别
                LoadMemberLevels();
            }
            #endregion
        }

        #region LoadBizTypeItems LoadLimitCustomTypeItems LoadMemberLevels
        /// <summary>
        /// Fills the business-type list from the enum, using each member's number as the item
        /// value, which is the form that Add compares against with ToString("d").
        /// </summary>
        public void LoadBizTypeItems()
        {
            this.ddlBizType.Items.Clear();
            Array statusArr = System.Enum.GetValues(typeof(Core.Enums.SaleStrategy.BizType));
            ListItem li;
            foreach (int i in statusArr)
            {
                // Consume is skipped, so a new strategy can never be created with that type from
                // this form.
                if (i.ToString("d") != Core.Enums.SaleStrategy.BizType.Consume.ToString("d"))//去掉直接折扣
                {
                    li = new ListItem(Core.Enums.SaleStrategyConverter.BizTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                    this.ddlBizType.Items.Add(li);
                }
            }
        }
        /// <summary>
        /// Lists every LimitCustomerType with its number as the item value; Add and Update compare
        /// the posted value against these numbers.
        /// </summary>
        public void LoadLimitCustomTypeItems()
        {
            this.ddlLimitCustomerType.Items.Clear();
            Array statusArr = System.Enum.GetValues(typeof(Core.Enums.SaleStrategy.LimitCustomerType));
            ListItem li;
            foreach (int i in statusArr)
            {
                li = new ListItem(Core.Enums.SaleStrategyConverter.LimitCustomerTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlLimitCustomerType.Items.Add(li);
            }
        }
        public void LoadMemberLevels()
        {
            // Loads all member levels with an empty filter, sorted by Level_Value ascending; the
            // repeater shows them in that order and calls SetChecked for each.
            DataTable dt = new Core.Business.Basic.MemberLevelDict().GetDataList("", "Level_Value ASC");
            this.rpMemberLevel.DataSource = dt;
            this.rpMemberLevel.DataBind();
        }
        #endregion

        #region SetChecked 决定是否选中用户类型
        /// <summary>
        /// Returns markup text for the repeater to place in each level's checkbox, and only in edit
        /// mode. For example, stored "L1,L3" and levelCode "L3" give checked='checked', while "L2"
        /// gives an empty string; the codes are compared whole after the split, so they never match
        /// on a substring.
        /// </summary>
        protected string SetChecked(string levelCode)
        {
            if (editMode == 1)
            {
                string[] this_memberLevelCode_Range = this.ViewState["Limit_Member_Level"].ToString().Split(',');
                if (this_memberLevelCode_Range.Contains(levelCode))
                {
                    return "checked='checked'";
                }
            }
            return "";
        }
        #endregion


        #region Add 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="strategyCode"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string strategyCode, out string errorInfo)
        {
            strategyCode = string.Empty;
            errorInfo = string.Empty;

            // Soft levels "1", "2" and "3" are refused with the message from
            // GetSoftFunctionLimitNoteMsg before any form value is read; Update has the same gate.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "3")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            // A fresh entity, so no field from an earlier load can leak into the new record.
            strategyInfo = new SaleStrategyInfo();

            try
            {
                // Shop code, name and description are HTML-encoded before they are checked and
                // stored; the drop-down values and dates are used as posted.
                string shopCode = Server.HtmlEncode(Request.Form["hfShopCode"]);
                string strategyName = Server.HtmlEncode(Request.Form["txtStrategyName"]);
                string strategyDesc = Server.HtmlEncode(Request.Form["txtStrategyDesc"]);
                string bizType = Request.Form["ddlBizType"];
                // Category, age range, sex and discount range type are not on this form and are
                // always stored empty.
                string categoryCode = string.Empty;
                string limitAgeRange = string.Empty;
                string limitSex = string.Empty;
                string limitCustomerType = Request.Form["ddlLimitCustomerType"];
                // Checkboxes that share the name ckbMemberLevel post their ticked values as one
                // comma-joined string, the same shape SetChecked splits. The value is cleared
                // below when the customer type is FreeCustomer or All.
                string limitMemberLevel = Request.Form["ckbMemberLevel"];
                string discountRangeType = string.Empty;
                string beginDate = Request.Form["txtBeginDate"];
                string endDate = Request.Form["txtEndDate"];

                #region 赋值
                // Every benefit flag starts as "0" on a new strategy; the config navigation page
                // only displays these flags.
                string sIs_Donate_Amount = "0";
                string sIs_Donate_Gift = "0";
                string sIs_Donate_Point = "0";
                string sIs_Donate_Voucher = "0";
                string sIs_Discount_Amount = "0";
                string sIs_Discount_Rate = "0";
                #endregion


                //begin 数据验证
                if (limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.FreeCustomer.ToString("d") ||
                    limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.All.ToString("d"))
                    limitMemberLevel = "";//不是全部会员，则置空
                // The posted scope goes through the same rule as in Page_Load, but this failure
                // writes its reply directly and ends the response instead of returning errorInfo.
                if (string.IsNullOrEmpty(shopCode) || (shopCode != "000" && shopCode != this.ShopCode))
                {
                    Response.Write("01|shopCode的值(" + shopCode + ")无效！");
                    Response.End();
                }
                // The global privilege is checked again at save time because the hidden field
                // value comes from the client.
                if (shopCode == "000" && !Privilege.HasGlobalDataPrivs(this.UserID))
                {
                    errorInfo = "01|您没有管理全局营销策略的权限！";
                    return false;
                }

                // The checks run in order and the first failure is returned, so the user sees only
                // one message at a time.
                if (string.IsNullOrEmpty(bizType))
                {
                    errorInfo = "01|[策略类型]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(strategyName))
                {
                    errorInfo = "01|[策略名称]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(limitCustomerType))
                {
                    errorInfo = "01|[限定人群]该项不能为空!";
                    return false;
                }

                if (bizType == Core.Enums.SaleStrategy.BizType.Charge.ToString("d")
                    && limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.FreeCustomer.ToString("d"))
                {
                    errorInfo = "01|对于充值业务，“限定人群”不能为散客!";//否则会出现0元充值这种情况
                    return false;
                }

                //必须选择允许会员品牌级别
                if (limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.Member.ToString("d")
                    && string.IsNullOrEmpty(limitMemberLevel))
                {
                    // For the Member customer type, at least one level must have been ticked.
                    errorInfo = "01|[限定人群]该项不能为空!";
                    return false;
                }


                if (string.IsNullOrEmpty(beginDate))
                {
                    errorInfo = "01|[有效日期-起始日期]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(endDate))
                {
                    errorInfo = "01|[有效日期-截止日期]该项不能为空!";
                    return false;
                }

                // Each date is parsed separately so that the message names the one that is
                // malformed; no culture is passed, so parsing follows the current culture.
                try { DateTime.Parse(beginDate); }
                catch { errorInfo = "01|[有效日期-起始日期]格式错误!"; return false; }

                try { DateTime.Parse(endDate); }
                catch { errorInfo = "01|[有效日期-截止日期]格式错误!"; return false; }

                // Equal begin and end dates pass; only a begin date later than the end date fails.
                if (DateTime.Parse(beginDate) > DateTime.Parse(endDate))
                {
                    errorInfo = "01|截止日期不能晚于开始日期!";
                    return false;
                }
                //end 数据验证


                //赋值
                this.strategyInfo.Shop_Code = shopCode;
                this.strategyInfo.Strategy_Name = strategyName;
                this.strategyInfo.Strategy_Desc = strategyDesc;
                this.strategyInfo.Biz_Type = bizType;
                this.strategyInfo.Category_Code = categoryCode;
                this.strategyInfo.Limit_Age_Range = limitAgeRange;
                this.strategyInfo.Limit_Sex = limitSex;
                this.strategyInfo.Limit_Customer_Type = limitCustomerType;
                this.strategyInfo.Limit_Member_Level = limitMemberLevel;
                this.strategyInfo.Discount_Range_Type = discountRangeType;
                this.strategyInfo.Begin_Date = DateTime.Parse(beginDate);
                this.strategyInfo.End_Date = DateTime.Parse(endDate);
                this.strategyInfo.Is_Donate_Amount = sIs_Donate_Amount;
                this.strategyInfo.Is_Donate_Gift = sIs_Donate_Gift;
                this.strategyInfo.Is_Donate_Point = sIs_Donate_Point;
                this.strategyInfo.Is_Donate_Voucher = sIs_Donate_Voucher;
                this.strategyInfo.Is_Discount_Amount = sIs_Discount_Amount;
                this.strategyInfo.Is_Discount_Rate = sIs_Discount_Rate;
                // A new strategy always starts Enabled, stamped with the current time and the
                // session's employee.
                this.strategyInfo.Status = Core.Enums.SaleStrategy.StrategyStatus.Enabled.ToString("d");
                this.strategyInfo.Create_Date = DateTime.Now;
                this.strategyInfo.Create_Operator_Code = this.EmployeeID;
                this.strategyInfo.Create_Operator_Name = this.EmployeeName;
            }
            catch (Exception ex)
            {
                // An unexpected exception while reading or assigning values becomes a message
                // without the "01|" prefix.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string failInfo = null;
                // Add sets strategyCode through its out parameter, and Page_Load sends it after
                // "ok|"; its failure text is passed on unchanged.
                bool success = strategy.Add(this.strategyInfo, out strategyCode, out failInfo);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = failInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "3")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            // The key comes from the posted hidden field that Page_Load filled, not from the query
            // string.
            string key = Request.Form["hfKey"];

            string oldStrategyName = null;
            try
            {
                strategyInfo = strategy.GetEntity(key);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // Both a null entity and an empty code count as a missing record.
            if (strategyInfo == null || string.IsNullOrEmpty(strategyInfo.Strategy_Code))
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            // Permission follows the stored scope, never the posted one: "000" needs the global
            // privilege, and any other value must equal the user's ShopCode.
            if (strategyInfo.Shop_Code == "000" ? !Privilege.HasGlobalDataPrivs(this.UserID) : strategyInfo.Shop_Code != this.ShopCode)
            {
                errorInfo = "01|您没有管理该营销策略的权限！";
                return false;
            }
            // The old name is captured before the form overwrites Strategy_Name, because
            // strategy.Update takes both the old name and the new one.
            oldStrategyName = strategyInfo.Strategy_Name;

            try
            {
                // Only the name, description, customer type, member levels and dates come from the
                // form; Biz_Type, Shop_Code, status and the benefit flags keep their stored
                // values.
                string strategyName = Server.HtmlEncode(Request.Form["txtStrategyName"]);
                string strategyDesc = Server.HtmlEncode(Request.Form["txtStrategyDesc"]);
                string limitCustomerType = Request.Form["ddlLimitCustomerType"];
                string limitMemberLevel = Request.Form["ckbMemberLevel"];
                string beginDate = Request.Form["txtBeginDate"];
                string endDate = Request.Form["txtEndDate"];

                //begin 数据正确性校验
                if (limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.FreeCustomer.ToString("d") ||
                    limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.All.ToString("d"))
                    limitMemberLevel = "";//不是全部会员，则置空
                if (string.IsNullOrEmpty(strategyName))
                {
                    errorInfo = "01|[策略名称]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(limitCustomerType))
                {
                    errorInfo = "01|[限定人群]该项不能为空!";
                    return false;
                }

                // The stored Biz_Type is used here because it cannot change on edit.
                if (strategyInfo.Biz_Type == Core.Enums.SaleStrategy.BizType.Charge.ToString("d")
                    && limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.FreeCustomer.ToString("d"))
                {
                    errorInfo = "01|对于充值业务，“限定人群”不能为散客!";//否则会出现0元充值这种情况
                    return false;
                }

                //必须选择允许会员品牌级别
                if (limitCustomerType == Core.Enums.SaleStrategy.LimitCustomerType.Member.ToString("d")
                    && string.IsNullOrEmpty(limitMemberLevel))
                {
                    errorInfo = "01|[限定会员]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(beginDate))
                {
                    errorInfo = "01|[有效日期-起始日期]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(endDate))
                {
                    errorInfo = "01|[有效日期-截止日期]该项不能为空!";
                    return false;
                }

                try { DateTime.Parse(beginDate); }
                catch { errorInfo = "01|[有效日期-起始日期]格式错误!"; return false; }

                try { DateTime.Parse(endDate); }
                catch { errorInfo = "01|[有效日期-截止日期]格式错误!"; return false; }

                // The same date-order rule as in Add: equal dates pass.
                if (DateTime.Parse(beginDate) > DateTime.Parse(endDate))
                {
                    errorInfo = "01|截止日期不能晚于开始日期!";
                    return false;
                }
                //end 数据正确性校验


                //赋值
                strategyInfo.Strategy_Name = strategyName;
                strategyInfo.Strategy_Desc = strategyDesc;
                strategyInfo.Limit_Customer_Type = limitCustomerType;
                strategyInfo.Limit_Member_Level = limitMemberLevel;
                strategyInfo.Begin_Date = DateTime.Parse(beginDate);
                strategyInfo.End_Date = DateTime.Parse(endDate);
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string failInfo = null;
                // Saves the reloaded entity with only the edited fields replaced; its failure text
                // is passed on unchanged.
                bool success = strategy.Update(this.strategyInfo, oldStrategyName, out failInfo);
                if (success)
                {
                    return true;
                }
                else
                {
                    errorInfo = failInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

    }
}

/*
 * Lists one member's consumption records page by page, with a nested list of item lines under each
 * record, plus totals. The first GET checks memberid and builds SqlCondition and OrderBy, either
 * from search query values or a default six-month window. It then stores the record count in RdCnt
 * and the charge and discount totals in ViewState. Later page requests arrive through
 * Act("PageTo"), which calls LoadMainData to fetch one page and all of its item rows in a single
 * query. rpMain_ItemDataBound then splits those rows per record. Searching redirects back to the
 * page with the filters in the query string, so every filter is rebuilt from the URL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member.memberinfo
{
    public class member_consume_list : BasePage_EditList_Pager_NoFresh
    {        
        #region 页面属性值 ---------------------------

        protected decimal TotalCharges
        {
            // Convert.ToDecimal of a missing ViewState entry yields 0, so the total reads as zero
            // before it is computed.
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"]=value; }
        }

        protected decimal TotalDiscountAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalDiscountAmount"]); }
            set { this.ViewState["TotalDiscountAmount"] = value; }
        }

        /// <summary>
        /// 系统应用模式
        /// </summary>
        protected string SystemApplyMode
        {
            // Set on the first load and carried across postbacks in ViewState; reading it before
            // it is set throws because the entry is null.
            get { return this.ViewState["SystemApplyMode"].ToString(); }
            set { this.ViewState["SystemApplyMode"] = value; }
        }

        #endregion

        #region 页面级控件声明
        /// <summary>
        /// Holds every item row for the current page's records. It is filled in LoadMainData before
        /// binding and read row by row in rpMain_ItemDataBound.
        /// </summary>
        private DataTable dtbItemsAll = null;
        private string memberID = "";  //当前管理的会员Id

        private PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlConsumeTypes;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion       

        #region 【1】优先加载----------------------------------
        /// <summary>
        /// 页面第一次加载时执行！
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, including postbacks and Act calls, so memberID is always
            // available to the later methods; without it the request ends with an error text.
            memberID = context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            if (Page.IsPostBack == false)
            {
                SystemApplyMode = SystemConfig.BizConfigInfo.System_Apply_Mode;
                LoadConsumeTypeItems(); //绑定消费类别类型

                base.SaveCurrentPageIndex(this.hfCurrPage);

                this.IfSearch = false;

                //构建查询条件！
                //◎特殊情况：只显示当前会员的消费记录
                this.SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "' AND Consume_Type='" + ((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop).ToString("d") + "'";

                //构建排序表达式！
                this.OrderBy = "RID DESC";

                // Without issearch the list starts from today minus six months. AddMonths clamps
                // to the last valid day, so the window always starts on a real calendar date. The
                // start date is also shown in txtBeginDate.
                if (Request.QueryString["issearch"] == null)//如果不是搜索操作，则默认显示前6月的数据
                {
                    this.txtBeginDate.Text = DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    //构建查询条件！
                    this.SqlCondition = this.SqlCondition + " AND Consume_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else //如果是搜索操作！
                {
                    int consumeType = context.GetIntFromQueryString("consumetype");
                    // -1 stands for no consume type in the query; any other value adds a type
                    // filter and selects the matching dropdown item.
                    if (consumeType != -1)
                    {
                        //---------------------【开始构建SQL检索条件】----------------------------  
                        this.SqlCondition = this.SqlCondition + " AND Consume_Type='" + consumeType.ToString() + "'";

                        this.IfSearch = true;

                        try
                        {
                            //尝试设置当前页面下拉框的可见选项
                            this.ddlConsumeTypes.ClearSelection();
                            // FindByValue returns null for an unknown value; the resulting
                            // exception is swallowed, which leaves the dropdown with nothing
                            // selected.
                            this.ddlConsumeTypes.Items.FindByValue(consumeType.ToString()).Selected = true;
                        }
                        catch
                        {
                            //不处理！
                        }
                    }

                    //keywords
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchfield))
                    {
                        // Both keywords and searchfield are required. searchfield codes 1 to 8 map
                        // to fixed columns, ex_ names are used as bracketed extension columns, and
                        // any other code throws.
                        this.SqlCondition = this.SqlCondition + " AND";

                        //---------【searchField】--------------                       
                        string fieldSQL = "";
                        if (!string.IsNullOrEmpty(searchfield))
                        {
                            if (searchfield == "1")//物品编码
                            {
                                fieldSQL = "Item_Code";
                            }
                            else if (searchfield == "2")//物品名称
                            {
                                fieldSQL = "Item_Name";
                            }
                            else if (searchfield == "3")//会员姓名
                            {
                                fieldSQL = "[Name]";
                            }
                            else if (searchfield == "4")//卡号
                            {
                                fieldSQL = "CardNo";
                            }
                            else if (searchfield == "5")//操作员名称
                            {
                                fieldSQL = "Operator_Name";
                            }
                            else if (searchfield == "6")//业务号
                            {
                                fieldSQL = "BizNo";
                            }                            
                            else if (searchfield == "7")//服务人员编码
                            {
                                fieldSQL = "Waiter_Code";
                            }
                            else if (searchfield == "8")//服务人员姓名
                            {
                                fieldSQL = "Waiter_Name";
                            }
                            else if (searchfield.ToLower().StartsWith("ex_"))
                            {
                                // Any ] inside the name is doubled so the bracketed identifier
                                // cannot be closed early.
                                fieldSQL = "[" + searchfield.Replace("]", "]]") + "]";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + fieldSQL);
                            }
                        }
                        this.SqlCondition = this.SqlCondition + " " + fieldSQL;

                        //---------【searchType】--------------
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1 or an empty value gives a contains match (LIKE
                        // '%keywords%'), and 2 gives an exact match.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//LIKE
                            {
                                this.SqlCondition = this.SqlCondition + " LIKE '%" + keywords + "%'";
                            }
                            else if (searchType == "2")//=
                            {
                                this.SqlCondition = this.SqlCondition + " ='" + keywords + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition = this.SqlCondition + " LIKE '%" + keywords + "%'";
                        }

                        this.IfSearch = true;
                    }                    

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is compared inclusively (>=) and is applied only when it
                    // parses as a date.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Consume_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;

                        this.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is made exclusive by adding one day. An end date D becomes
                        // Consume_Date < D+1, so records at any time on day D are included.
                        DateTime tmpDate = DateTime.Parse(endDate);
                        string tmpEndDate = tmpDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition = this.SqlCondition + " AND Consume_Date<'" + tmpEndDate + "'";
                        this.txtEndDate.Text = endDate;

                        this.IfSearch = true;
                    }
                    //(2)特殊处理---注意区分1年前、全部数据和正常的时间区间运算逻辑
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection; it does not change
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            //尝试设置当前页面下拉框的可见选项
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                            //不处理！
                        }
                    }
                }

                //加载数据 - (1)首次加载数据
                this.RdCnt = this.member.GetConsumeDataListCnt(this.SqlCondition, this.memberID);

                //统计记录数汇总信息
                decimal totalCharges = 0.0M, totalDiscountAmount=0.0M;
                this.member.GetConsumeItemTotalCharges(this.SqlCondition, this.memberID, out totalCharges, out totalDiscountAmount);

                this.TotalCharges = totalCharges;
                this.TotalDiscountAmount = totalDiscountAmount;
            }
        }

        /// <summary>
        /// 加载和绑定列表数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy; //排序表达式

                if (this.OrderBy == "RID ASC")
                {
                    // On SQL2000 the RID sort goes through cast(RID as int) so it orders
                    // numerically; other orderings pass through unchanged.
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC");
                }
                else if (this.OrderBy == "RID DESC")
                {
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC");
                }

                DataTable currDataTable = member.GetConsumeDataList(currPage, this.PageSize, this.memberID, this.SqlCondition, orderBy);

                //获取会员消费主数据RID--------用于检索消费项DataTable
                List<string> itemIDList = new List<string>();
                if (currDataTable != null && currDataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in currDataTable.Rows)
                    {
                        string rid = dr["RID"].ToString();
                        itemIDList.Add(rid);
                    }
                }
                //加载当前页数据记录的全部附表数据项
                if (itemIDList.Count > 0)
                {
                    string extraCondition = "MasterID IN (" + string.Join(",", itemIDList.ToArray()) + ")";
                    // Page 1 with int.MaxValue as the page size returns every matching item row in
                    // one call.
                    DataTable dtbItems = this.member.GetConsumeItemDataList(1, int.MaxValue, this.memberID, extraCondition, "RID ASC");
                    this.dtbItemsAll = dtbItems;
                }

                this.BindDataAndPager(currPage, currDataTable);//第一页

                return true;
            }
            catch (Exception exp)
            {
                this.result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        #endregion

        #region 【3】repeater 控件事件---------------------------
        
        protected void rpMain_ItemDataBound(Object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");
                DataRowView drv = (DataRowView)e.Item.DataItem;
                string storeID = drv["RID"].ToString();

                //根据主数据项ID，在附表数据表dtbItemsAll中获取其所有关联的附表项。
                DataRow[] drArray = this.dtbItemsAll.Select("MasterID=" + storeID, "RID ASC");
                if (drArray != null && drArray.Length > 0)
                {
                    DataTable dtbItems = drArray.CopyToDataTable();
                    rpItems.DataSource = dtbItems;
                    rpItems.DataBind();
                }
            }
        }
        #endregion

        #region Common

        /// <summary>
        /// 数据操作函数
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo rebinds the requested page and renders rpMain into result as markup.
            // int.Parse throws if pageIndex is not a number.
            if (actName == "PageTo")
            {
                if (this.LoadMainData(int.Parse(pageIndex)))
                {
                    result = (new PRINENOR.Utils.Control()).RenderControl(this.rpMain);
                }
                return;
            }
            //-----以下用于其他数据操作类型的识别-------------
            string strValue = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] strIDs = ids.Split(',');
        }        

        #endregion        

        #region 【4】页面控件事件处理函数

        /// <summary>
        /// Turns the current filters into query values and redirects with issearch=1. Page_Load
        /// then rebuilds SqlCondition from the URL, and the pagesize value is carried over when
        /// present.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //(1)消费类型
            //(2)特殊处理
            string consumeType = this.ddlConsumeTypes.SelectedValue;
            string seachtype = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            string args = "memberid=" + this.memberID
                        + "&consumetype=" + consumeType                        
                        + "&seachtype=" + seachtype
                        + "&begindate=" + beginDate
                        + "&enddate=" + endDate
                        + "&daterule=" + dateRule
                        + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                args = args + "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }

        protected void ddlConsumeTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// The first entry has an empty value and acts as the "all types" choice. Each enum value
        /// follows, with its numeric value as the item value and its converted text as the label.
        /// This runs only on the first load; the items persist across postbacks.
        /// </summary>
        public void LoadConsumeTypeItems()
        {
            //绑定下拉菜单数据
            this.ddlConsumeTypes.Items.Add(new ListItem("消费类型", ""));
            var arrValues = System.Enum.GetValues(typeof(PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.ConsumeType));
            foreach (int val in arrValues)
            {
                ListItem li = new ListItem(PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.Converter.ConsumeTypeConverter.Convert_Value_ToText(val.ToString(), false), val.ToString());
                this.ddlConsumeTypes.Items.Add(li);
            }
        }

        #endregion

        #region 【5】重写虚拟成员（用于初始化-ABS模板方法中调用）

        /// <summary>
        /// Gives the paging base class the main repeater to bind and render.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}

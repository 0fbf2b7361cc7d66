/*
 * Shows the item lines of one charge record given by masterid, with a configurable set of extra
 * columns. On the first load the extra-column definitions are fetched and cached for twenty
 * minutes of inactivity. ShowExtendColumnHeaders writes header cells from the field, while
 * rpMain_ItemDataBound writes row cells from the cache, fetching afresh if the entry has expired.
 * Both apply the same show-in-list filter in list order, so headers and cells line up when they
 * read the same list. A "PageTo" action reloads the whole list, since no paging is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business;
using System.Text;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public class member_chargebookitem_list : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected Repeater rpMain;

        private PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge consumeCharge = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
        /// <summary>
        /// Set only on the first load; on postbacks it stays null, so ShowExtendColumnHeaders then
        /// writes no header cells.
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns = null;//扩展列
        private int masterID;//充值明细ID
        private ChargeMaster chargeBookItemObj = new ChargeMaster();

        private void Page_Load(object sender, EventArgs e)
        {
            //获取充值明细ID
            masterID = context.GetIntFromQueryString("masterid");
            // A masterid of -1 is taken as invalid, and the request ends there.
            if (masterID == -1)
            {
                Response.Write("参数bookid的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                //将扩展列数据缓存，供后续遍历调用
                extendColumns = consumeCharge.GetChargeItemExtendColumns();
                // NoAbsoluteExpiration together with a TimeSpan gives sliding expiration, so the
                // entry stays while it is read at least every 20 minutes. The key is
                // application-wide and shared by all masters.
                Cache.Insert("CHARGE_ITEM_EXTENDCOLUMNS", extendColumns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));

                // No filter is kept in SqlCondition; the rows are selected only by masterID in
                // LoadMainData.
                SqlCondition = "";
                IfSearch = true;
            }
        }

        private bool LoadMainData()
        {
            try
            {
                // Fetches every item of the master at once and binds it with BindData, not as a
                // page slice.
                DataTable dt = chargeBookItemObj.GetChargeItemDataList(masterID);
                BindData(dt);

                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//切换到指定页码并重新绑定表格
            {
                // pageIndex is ignored; the whole list is rebound each time.
                if (!LoadMainData())
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg must contain a '$', or reading the second part throws.
                string ids = customArg.Split('$')[1];
                string returnValue = customArg.Split('$')[0];

                if (returnValue.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 显示扩展列的表头
        /// </summary>
        /// <returns></returns>
        public string ShowExtendColumnHeaders()
        {
            StringBuilder sbHeaders = new StringBuilder();
            if (extendColumns != null)
            {
                //显示数据列的中文名称
                foreach (BizEntityExtendColumnInfo eInfo in extendColumns)
                {
                    // Col_ShowInList holds the YesNo value as a number string, so only entries
                    // equal to the Yes code produce a header.
                    if (eInfo.Col_ShowInList == ((int)YesNo.Yes).ToString("d"))//如果该扩展列需要在列表上显示
                    {
                        sbHeaders.Append("<td style=\"width:" + eInfo.Col_Width + "px;text-align:center;\">" + eInfo.Col_Title + "</td>");
                    }
                }
            }

            return sbHeaders.ToString();
        }

        /// <summary>
        /// 绑定Row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView dr = (DataRowView)e.Item.DataItem;
                Literal ltExtendColumns = (Literal)e.Item.FindControl("ltExtendColumns");
                // The fallback fetch is not put back into the cache, so each row repeats the fetch
                // until a first load stores the list again.
                List<BizEntityExtendColumnInfo> extendColumns = (List<BizEntityExtendColumnInfo>)Cache["CHARGE_ITEM_EXTENDCOLUMNS"];
                if (extendColumns == null)
                {
                    extendColumns = consumeCharge.GetChargeItemExtendColumns();
                }
                if (extendColumns != null)
                {
                    StringBuilder sbColumns = new StringBuilder();
                    foreach (BizEntityExtendColumnInfo eInfo in extendColumns)
                    {
                        if (eInfo.Col_ShowInList == ((int)YesNo.Yes).ToString("d"))//如果该扩展列需要在列表上显示
                        {
                            // Each cell reads the row column named by Col_Name, so the table must
                            // contain a column for every shown extension. The value is
                            // HTML-encoded before output.
                            sbColumns.Append("<td style=\"text-align:" + eInfo.Col_DataTextAlign + ";\">" + HttpUtility.HtmlEncode(dr[eInfo.Col_Name].ToString()) + "</td>");
                        }
                    }
                    ltExtendColumns.Text = sbColumns.ToString();
                }
            }
        }

        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}

/*
 * Lists the specs of one charge item, chosen by the itemID query value, and deletes one spec at a
 * time. Page_Load ends the request when itemID reads as -1 and keeps the id in hfItemID on the
 * first load. Act reloads the full spec list for that item with no paging and renders rpMain into
 * result. On Del it passes a single numeric id to DeleteSpec and reports either its error text or
 * any exception.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 计量单规格
    /// </summary>
    public partial class chargeitem_spec_editlist : BasePage_EditList_NoFresh
    {
        private ChargeItem chargeItem = new ChargeItem();
        private int itemID;
        private void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, postbacks included, because LoadMainData and Act both rely on
            // it; -1 is treated as invalid below.
            itemID = context.GetIntFromQueryString("itemID");

            if (itemID == -1)
            {
                Response.Write("参数itemID的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                // 1>0 matches every row; the spec list is narrowed by itemID, not by this
                // condition.
                SqlCondition = "1>0";
                IfSearch = false;
                this.hfItemID.Value = itemID.ToString();
            }
        }

        #region 取得主列表数据
        /// <summary>
        /// 取得主列表数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                DataTable dtbData = this.chargeItem.GetSpecDataList(itemID);
                this.BindData(dtbData);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 列表功能
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //CompletePageTo：全量换页--需更新分页总条数，PageTo换页不需更新
                if (actName == "CompletePageTo")
                {
                    // The count is the row count of the full spec list, the same query
                    // LoadMainData binds.
                    RdCnt = this.chargeItem.GetSpecDataList(itemID).Rows.Count;
                }
                //加载数据
                if (!LoadMainData())
                {
                    return;
                }

                //成功
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }

            // customArg is split on $: for 12$Spec, idField is 12 and entityName is Spec. If there
            // is no $, the [1] index throws.
            string entityName = customArg.Split('$')[1]; //操作的实体类型
            string idField = customArg.Split('$')[0];

            //判断ID是否为空
            if (idField.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arr_ids = idField.Split(',');

            if (actName == "Del")
            {
                // Only one spec can be deleted per request; a list such as 12,15 is refused with a
                // message in result.
                if (arr_ids.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;
                    // DeleteSpec gives its reason through errorInfo, which is shown after the
                    // failure prefix. A non-numeric id makes int.Parse throw into the catch below.
                    bool deleteFlag = this.chargeItem.DeleteSpec(int.Parse(idField), out errorInfo);
                    if (!deleteFlag)
                    {
                        result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
        }

        #endregion

        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
    }
}

/*
 * Lists the payment interfaces of one factory inside a repeater that the base page refreshes by
 * calling Act. Page_Load requires a factoryCode query value. On first load it turns that value
 * into the SQL condition the list uses and turns search off. Paging actions reload the whole
 * matching list ordered by RID and return the repeater's rendered HTML in result. Enable and
 * Disable set the status of each selected id and report how many updates succeeded and how many
 * failed.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BaseRoot = PRINENOR.FX.WebBase.BaseRoot;
using Control = PRINENOR.Utils.Control;
using SecurityHelper = PRINENOR.Utils.SecurityHelper;
using PaymentInterface = PRINENOR.Modules.Payonline.Core.Business.PaymentInterface;
using Enums = PRINENOR.BizComponents.CommonEntities.Enums;
namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 表体编辑列表界面：支付接口列表
    /// </summary>
	public partial class payment_interface_editlist : WebBase.BasePage_EditList_NoFresh
    {
        PaymentInterface paymentInterface = new PaymentInterface();


        private void Page_Load(object sender, System.EventArgs e)
        {
            // The factory code is filtered here and, when placed in SqlCondition on first load,
            // has its single quotes doubled, giving for example Factory_Code='F01'.
            string factoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("factoryCode"));
            if (string.IsNullOrEmpty(factoryCode))
            {
                // Without a factory code the request ends here, before any condition is set.
                this.Response.Write("参数[factoryCode]的值无效！"); Response.End();
            }

            //如果是第一次加载数据
            if (!Page.IsPostBack)
            {
                // 父级页面的条件，这里搜索无效
                this.SqlCondition = "Factory_Code='" + factoryCode.Replace("'", "''") + "'";
                this.IfSearch = false;
            }
        }

        /// <summary>
        /// Binds every row matching SqlCondition at once. On an exception it stores the message in
        /// result and returns false, and Act then returns with that text.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                //排序规则,每一行的值依次对应下面的每个字段
                string order = "RID ASC";

                DataTable dt = paymentInterface.GetDataList(this.SqlCondition, order);

                this.BindData(dt);

                return true;
            }
            catch (Exception e)
            {
                this.result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }

        #region 函数

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 基本操作

            // CompletePageTo also recounts RdCnt before reloading, while PageTo reloads with the
            // count already held.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //完整的重新加载操作
                if (actName == "CompletePageTo")
                {
                    //重载记录数
                    this.RdCnt = paymentInterface.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData())
                {
                    return;
                }

                // The repeater's rendered HTML is handed back as result for the page to swap in.
                this.result = new Control().RenderControl(this.rpMain);

                return;
            }
            #endregion


            #region 定制操作

            //获取需要处理的数据ID
            string viewUrl = customArg.Split('$')[1];
            // customArg has the form ids$viewUrl; for example, 3,7$view.aspx gives ids 3,7.
            // Without a $, the index [1] on the line above throws.
            string ids = customArg.Split('$')[0];

            //抽取各项ID
            if (ids.Length == 0)
            {
                // An empty id list ends the response with an ERROR| message.
                this.Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
            }

            string[] idArr = ids.Split(',');

            //根据操作名称对每一条记录进行更新处理
            if (actName == "Del")
            {                
                //删除【支付接口】
                if (idArr.Length > 1)
                {
                    //批量请求未授权处理
                    result = "每次只能选中一项进行删除！"; return;
                }
            }
            else if (actName == "Enable")
            {
                //启用【支付接口】
                int iRight = 0, iError = 0;
                // Each id is updated on its own, so one failure does not stop the rest. With three
                // ids where one update throws, the result reads 共选中 3 条记录，更新成功 2 条，失败 1 条.
                foreach (string id in idArr)
                {
                    try
                    {
                        bool succeeded = paymentInterface.UpdateStatus(id, ((int)Enums.DictDataStatus.Normal).ToString("d"));
                        // Both a false return and an exception count as a failure.
                        if (!succeeded)
                        {
                            iError++;
                            continue;
                        }
                        else
                        {                            
                            iRight++;
                        }
                    }
                    catch (Exception)
                    {
                        iError++;
                    }
                }
                result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + iRight.ToString() + " 条，失败 " + iError.ToString() + " 条！";
            }
            else if(actName == "Disable")
            {
                //禁用【支付接口】
                int iRight = 0, iError = 0;
                foreach (string id in idArr)
                {
                    try
                    {
                        // Same loop as Enable, but it sets the Disabled status.
                        bool succeeded = paymentInterface.UpdateStatus(id, ((int)Enums.DictDataStatus.Disabled).ToString("d"));
                        if (!succeeded)
                        {
                            iError++;
                            continue;
                        }
                        else
                        {
                            iRight++;
                        }
                    }
                    catch (Exception)
                    {
                        iError++;
                    }
                }
                result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + iRight.ToString() + " 条，失败 " + iError.ToString() + " 条！";
            }

            #endregion
        }

        #region 内部属性
        /// <summary>
        /// Gives the base page the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
        #endregion


        #endregion
    }

}

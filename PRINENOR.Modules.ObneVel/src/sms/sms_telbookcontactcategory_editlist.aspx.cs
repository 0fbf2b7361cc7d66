/*
 * Lists the SMS phone-book contact categories of the current shop and of shop code '000', and
 * handles the list's AJAX actions. On the first request Page_Load fixes the SQL condition in the
 * base class and binds the first page. Later callbacks arrive through Act, which either re-renders
 * the repeater for paging or deletes, enables or disables the categories whose codes are sent in
 * customArg. Messages for the caller go into the base class's result field, and system-defined
 * categories get no edit or delete links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;

namespace PRINENOR.Modules.ObneVel.sms
{
    public partial class sms_telbookcontactcategory_editlist : BasePage_EditList_NoFresh
    {
        private SMSTelBookContactCategory categoryObj = new SMSTelBookContactCategory();

        #region "页面加载事件 Page_Load(object sender, EventArgs e)"
        /// <summary>
        /// 页面加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Stored in the base class so later callbacks reuse the same shop filter for both
                // the data query and the record count.
                base.SqlCondition = "(Shop_Code='000' OR Shop_Code='" + this.ShopCode + "')";//v1.16 新增店铺代码000代表总公司的多租户情形
                base.IfSearch = false;

                LoadMainData(); //加载主记录
            }
        }
        #endregion

        #region "执行列表数据绑定 private bool LoadMainData()"
        /// <summary>
        /// Returns false after putting the exception message in result, so a caller can stop there
        /// and pass that message on instead of rendering.
        /// </summary>
        private bool LoadMainData()
        {
            #region "绑定数据"
            try
            {
                //配置排序情形
                string orderString = "Category_Code ASC";//v1.16 性能优化

                System.Data.DataTable dt = categoryObj.GetDataList(base.SqlCondition, orderString);

                //绑定数据
                base.BindData(dt);
                return true;
            }
            catch (Exception e)
            {
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #region "执行操作 Act(string actName, string customArg, string pageIndex)"
        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region "输出翻页数据"
            // PageTo and CompletePageTo re-query with the stored condition and send back the
            // rendered repeater as the result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")//只有当完全翻页方式才进行本项数据的显示
                {
                    // Only a complete page change recounts the records; a plain PageTo keeps the
                    // earlier RdCnt.
                    RdCnt = categoryObj.GetDataListCnt(base.SqlCondition);
                }
                if (!LoadMainData())
                {
                    return;
                }
                //改为用控件的方式呈现
                result = new PRINENOR.Utils.Control().RenderControl(RpMainData);
                return;
            }
            #endregion

            //AJAX回调时所提交的数据
            //CustomArg的第一部分：记录标识创列表，用逗号【,】作分割符
            //CustomArg的第二部分：确认信息
            string[] customArgArr = customArg.Split('$');
            // customArg must hold at least one '$'. The text before it is the comma-separated list
            // of category codes, and the text after it is the confirmation text.
            string strCondition_ID = customArgArr[1];//确认信息

            //获取欲操作的记录ID值
            string strCondition = customArgArr[0];
            if (strCondition.Length == 0)
            {
                // An empty code list writes an ERROR reply directly, and Response.End ends the
                // request without going through result.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            // For example, "A01,A02" gives two codes.
            string[] orgcodes = strCondition.Split(',');

            #region "执行操作"
            if (actName == "Del")
            {
                //删除时，只能选中一个进行操作
                if (orgcodes.Length > 1)
                {
                    // Delete works on one code only, so "A01,A02" is refused with this message and
                    // nothing is deleted.
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string retInfo = null;
                    // With a single code, strCondition is that code itself, so it is passed to
                    // Delete unchanged.
                    if (!categoryObj.Delete(strCondition, out retInfo))
                    {
                        result = "删除失败：" + retInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception e)
                {
                    result = "删除失败：" + e.Message;
                }
            }
            else if (actName == "Enable")
            {
                int okCount = 0;
                int errCount = 0;
                foreach (string categoryCode in orgcodes)
                {
                    try
                    {
                        // Each code is updated on its own. A false return or an exception counts
                        // as a failure, and the loop goes on with the next code.
                        if (!categoryObj.UpdateStatus(categoryCode, ((int)SMSTelBookContactCategoryStatus.Enabled).ToString("d")))
                        {
                            errCount++;
                        }
                        else
                        {
                            okCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errCount++;
                    }
                }
                // For example, three codes with two successful updates report a total of 3,
                // success 2 and failure 1.
                result = "操作完毕！共选中 " + orgcodes.Length + " 条记录，更新成功 " + okCount + " 条，失败 " + errCount + " 条！";
            }
            else if (actName == "Disable")
            {
                int okCount = 0;
                int errCount = 0;
                foreach (string categoryCode in orgcodes)
                {
                    try
                    {
                        // Same loop as Enable, but it writes the Disabled status value.
                        if (!categoryObj.UpdateStatus(categoryCode, ((int)SMSTelBookContactCategoryStatus.Disabled).ToString("d")))
                        {
                            errCount++;
                        }
                        else
                        {
                            okCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errCount++;
                    }
                }
                result = "操作完毕！共选中 " + orgcodes.Length + " 条记录，更新成功 " + okCount + " 条，失败 " + errCount + " 条！";
            }
            #endregion
        }

        /// <summary>
        /// 显示编辑链接
        /// </summary>
        /// <param name="categoryCode"></param>
        /// <param name="sysDefineFlag"></param>
        /// <returns></returns>
        protected virtual string ShowEditLink(string categoryCode, string sysDefineFlag)
        {
            // Only categories whose flag equals SysDefineFlag.No get a link that calls the
            // client-side smodify with the code; all others get an empty string and cannot be
            // edited from the list.
            if (sysDefineFlag == ((int)SysDefineFlag.No).ToString("d"))
            {
                return "<a href=\"#\" onclick=\"javascript:smodify('" + categoryCode + "');\"><img src=\"/admin/icons/edit.png\" alt=\"修改\"/></a>";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 显示删除链接
        /// </summary>
        /// <param name="categoryCode"></param>
        /// <param name="sysDefineFlag"></param>
        /// <returns></returns>
        protected virtual string ShowDelLink(string categoryCode, string sysDefineFlag)
        {
            // Same rule as ShowEditLink, with sdel as the client function.
            if (sysDefineFlag == ((int)SysDefineFlag.No).ToString("d"))
            {
                return "<a href=\"#\" onclick=\"javascript:sdel('" + categoryCode + "');\"><img src=\"/admin/icons/delete.png\" alt=\"删除\"/></a>";
            }
            else
            {
                return "";
            }
        }

        #endregion

        /// <summary>
        /// 当前页数据显示控件
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // The repeater that the base class binds data to and that Act renders for paging.
            get { return this.myRepeater; }
        }
    }
}

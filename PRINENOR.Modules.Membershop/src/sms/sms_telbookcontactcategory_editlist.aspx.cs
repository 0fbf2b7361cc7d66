/*
 * Lists the phone-book contact categories visible to the current shop and runs bulk actions on
 * them through the base page's Act callback. On first load, Page_Load puts a condition covering
 * shop code '000' and the current shop into SqlCondition. It then binds the whole unpaged result
 * to rpMain through LoadMainData. Later calls arrive in Act: page moves rebind the list and return
 * the rendered repeater as result. Del, Enable and Disable take a customArg shaped like ids$value
 * and report their outcome through result. ShowEditLink and ShowDelLink build each row's action
 * icons and return an empty string for system-defined rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Enums.SMS;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.sms
{
    /// <summary>
    /// 短信-通讯簿-联系人分组-列表页
    /// </summary>
    public partial class sms_telbookcontactcategory_editlist : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// 联系人分组业务对象
        /// </summary>
        readonly SMSTelBookContactCategory categoryObj = new SMSTelBookContactCategory();
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Act reads SqlCondition again on later calls, so this condition decides which
                // rows both the first bind and later page moves show.
                SqlCondition = "(Shop_Code='000' OR Shop_Code='" + ShopCode + "')";//默认绑定000的数据

                // Marks the list as showing no user search.
                IfSearch = false;

                LoadMainData();
            }
        }

        #region 加载数据
        /// <summary>
        /// 加载主数据表格
        /// </summary>
        bool LoadMainData()
        {
            // Binds all matching rows at once with no page index. On an exception it leaves the
            // message in result and returns false, and Act then skips rendering.
            try
            {
                string orderBy = "Category_Code ASC";

                DataTable dtData = categoryObj.GetDataList(SqlCondition, orderBy);

                BindData(dtData);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 业务逻辑方法
        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">回调参数</param>
        /// <param name="pageIndex">页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //切换页码
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // Only CompletePageTo recounts RdCnt, for when the total may have changed; PageTo
                // keeps the earlier count.
                if (actName == "CompletePageTo")
                {
                    //总页码发生改变
                    RdCnt = categoryObj.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData())
                {
                    //有异常错误信息
                    return;
                }

                // The repeater is rendered to an HTML string and returned as the callback result.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }
            else
            {
                // customArg must contain a '$'; the part before it is the comma-separated id list.
                // For example, "12,15$0" gives the ids "12,15".
                string searchFieldValue = customArg.Split('$')[1];

                //需要操作的选项ID列表 转化成sql字段in的参数值
                string strIds = customArg.Split('$')[0];
                // An empty id list writes an error text, and Response.End stops the request.
                if (strIds.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] ids = strIds.Split(',');

                #region 删除操作
                if (actName == "Del")
                {
                    // Delete takes one id only; for example "12,15" splits into two ids and is
                    // refused before anything is deleted.
                    if (ids.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                        return;
                    }
                    try
                    {
                        //调用删除操作
                        string sret = null;
                        // strIds is passed whole, which after the check above is a single id.
                        if (!categoryObj.Delete(strIds, out sret))
                        {
                            result = "删除失败：" + sret;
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
                #endregion

                #region 开启
                else if (actName == "Enable")
                {
                    // Each id is updated on its own, so a failure or exception does not stop the
                    // rest. For example, three ids with one failing report 3 selected, 2 updated
                    // and 1 failed.
                    int iSuccess = 0, iFail = 0;
                    foreach (string id in ids)
                    {
                        try
                        {
                            //更改信息
                            if (!categoryObj.UpdateStatus(id, SMSTelBookContactCategoryStatus.Enabled.ToString("d")))
                            {
                                iFail++;
                            }
                            else
                            {
                                iSuccess++;
                            }
                        }
                        catch (Exception)
                        {
                            iFail++;
                        }
                    }
                    //返回ajax消息                        
                    result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + iSuccess + " 条，失败 " + iFail + " 条！";
                }
                #endregion

                #region 关闭
                else if (actName == "Disable")
                {
                    // Counts in the same way as Enable but sets the Disabled status value.
                    int iSuccess = 0, iFail = 0;
                    foreach (string id in ids)
                    {
                        try
                        {
                            //更改状态
                            if (!categoryObj.UpdateStatus(id, SMSTelBookContactCategoryStatus.Disabled.ToString("d")))
                            {
                                iFail++;
                            }
                            else
                            {
                                iSuccess++;
                            }
                        }
                        catch (Exception)
                        {
                            iFail++;
                        }
                    }
                    //返回ajax消息                        
                    result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + iSuccess + " 条，失败 " + iFail + " 条！";
                }
                #endregion

            }
        }

        /// <summary>
        /// 显示编辑功能按钮
        /// </summary>
        protected virtual string ShowEditLink(string categoryCode, string sysDefineFlag)
        {
            // Only rows whose system-defined flag equals the No value get an edit icon;
            // system-defined rows get an empty string.
            if (sysDefineFlag == DictDataIsSysDefine.No.ToString("d"))
            {
                return "<a href=\"#\" onclick=\"javascript:smodify('" + categoryCode + "');\"><img src=\"/admin/icons/edit.png\" alt=\"修改\"/></a>";
            }

            return "";
        }
        protected virtual string ShowDelLink(string categoryCode, string sysDefineFlag)
        {
            // Follows the same rule as ShowEditLink, so system-defined categories get no delete
            // icon.
            if (sysDefineFlag == DictDataIsSysDefine.No.ToString("d"))
            {
                return "<a href=\"#\" onclick=\"javascript:sdel('" + categoryCode + "');\"><img src=\"/admin/icons/delete.png\" alt=\"删除\"/></a>";
            }

            return "";
        }

        #endregion

        #region 属性

        /// <summary>
        /// 绑定数据的Repeater控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                // The base page binds and renders this repeater.
                return rpMain;
            }
        }
        #endregion
    }
}

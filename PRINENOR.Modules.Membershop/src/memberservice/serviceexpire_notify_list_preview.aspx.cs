/*
 * Previews service records due for an expiry notice and lets users remove entries from the notice
 * list or export them. The base condition keeps rows whose Status is Normal and whose
 * Renew_Intention is NotSure or NotRenew. Optional expirebegindate/expireenddate query values
 * narrow this by Service_EndDate. Act pages through ProductService results with PageTo and
 * CompletePageTo. Act's "Remove" action sets each selected record's renew intention to NotRenew
 * and reports how many succeeded. The Excel export reuses the same condition and order without
 * paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.memberservice
{
    /// <summary>
    /// 查询-服务信息表
    /// </summary>
    public class serviceexpire_notify_list_preview : BasePage_EditList_Pager_NoFresh
    {
        #region 显式定义页面控件

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        #endregion

        private ProductService productService = new ProductService();

        #region 页面初始值
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The enum values are converted to int and written as decimal digits inside
                // quotes, so the comparison is against their numeric text.
                SqlCondition = "Status='" + ((int)Core.Enums.MemberService.ProductService.Status.Normal).ToString("d") + "' AND (Renew_Intention='" + ((int)Core.Enums.MemberService.ProductService.RenewIntention.NotSure).ToString("d") + "' OR Renew_Intention='" + ((int)Core.Enums.MemberService.ProductService.RenewIntention.NotRenew).ToString("d") + "')";
                OrderBy = "RID ASC";
                
                // This page has no search form, so the expiry range comes only from the query
                // string. Each bound is optional and is applied only when it is a valid date.
                string expireBeginDate = Request.QueryString["expirebegindate"];
                if (!string.IsNullOrEmpty(expireBeginDate) && DataValidator.IsDateTime(expireBeginDate))
                {
                    SqlCondition += " AND Service_EndDate>='" + expireBeginDate + "'";
                    IfSearch = true;
                }

                string expireEndDate = Request.QueryString["expireenddate"];
                if (!string.IsNullOrEmpty(expireEndDate) && DataValidator.IsDateTime(expireEndDate))
                {
                    // The end bound moves to the next day with a strict less-than, so services
                    // ending at any time on the end date are included.
                    DateTime edate = DateTime.Parse(expireEndDate);
                    string EndDate = edate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Service_EndDate<'" + EndDate + "'";
                    IfSearch = true;
                }

                // The count is taken once here. Only CompletePageTo refreshes it later.
                RdCnt = productService.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string strOrder = OrderBy;

                DataTable dt = productService.GetDataList(currPage, PageSize, SqlCondition, strOrder);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo recounts against the same condition before loading, so a
                    // total that changed since Page_Load is picked up. Plain PageTo keeps the
                    // earlier count.
                    RdCnt = productService.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);  //返回结果
            }
            else
            {
                // customArg must be in the form "ids$validate". A missing '$' makes key[1] throw.
                string[] key = customArg.Split(new char[] { '$' });
                string ids = key[0];
                string validate = key[1];

                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idsAry = ids.Split(new char[] { ',' });
                
                if (actName == "Remove")
                {
                    // Each id is handled on its own. A false return, or any exception such as a
                    // non-numeric id, counts as a failure and the loop moves on. For example, with
                    // five ids where one update returns false and one id is not a number, the
                    // result is three removed and two failed.
                    int success = 0;
                    int failure = 0;
                    foreach (string id in idsAry)
                    {
                        try
                        {
                            if (!productService.UpdateRenewIntention(int.Parse(id), ((int)Core.Enums.MemberService.ProductService.RenewIntention.NotRenew).ToString("d")))
                            {
                                failure++;
                                continue;
                            }
                            
                            success++;
                            continue;
                        }
                        catch (Exception)
                        {
                            failure++;
                            continue;
                        }
                    }
                    // The summary reports the number of selected ids together with the success and
                    // failure counts.
                    result = "操作完毕！共选中 " + idsAry.Length.ToString() + " 条记录，移除 " + success.ToString() + " 条，失败 " + failure.ToString() + " 条！";
                    return;
                }
            }
        }
        #endregion

        #region 导出Excel
        /// <summary>
        /// 导出Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string strOrder = OrderBy;

            // Exports all matching rows, not just the current page, in the same RID ASC order.
            DataTable dtb = productService.GetDataList(SqlCondition, strOrder);

            DataTable dtbExcel = new DataTable();
            dtbExcel.TableName = "服务到期通知对象明细";
            // Fourteen columns with display captions. Each source row must contain all of these
            // names, or the copy below throws.
            foreach (DataColumn c in new List<DataColumn> { 
                new DataColumn { ColumnName="RID",          Caption="服务卡ID" },
                new DataColumn { ColumnName="MemberID",     Caption="会员ID" },
                new DataColumn { ColumnName="CardNo",       Caption="会员卡号" },
                new DataColumn { ColumnName="Name",         Caption="会员姓名" },
                new DataColumn { ColumnName="MobileNo",     Caption="手机号" },
                new DataColumn { ColumnName="Item_Name",    Caption="商品名称" },
                new DataColumn { ColumnName="UID",          Caption="商品唯一识别码" },
                new DataColumn { ColumnName="Service_BeginDate",    Caption="服务期-起始日期" },
                new DataColumn { ColumnName="Service_EndDate",      Caption="服务期-截止日期" },
                new DataColumn { ColumnName="Service_Desc",         Caption="服务说明" },
                new DataColumn { ColumnName="Register_Date",        Caption="服务卡创建日期" },
                new DataColumn { ColumnName="Operator_Name",        Caption="操作员" },
                new DataColumn { ColumnName="Remark",       Caption="备注" },
                new DataColumn { ColumnName="Renew_Times",  Caption="续期次数" } })
            {
                DataColumn cln = new DataColumn();
                cln.ColumnName = c.ColumnName;
                cln.DataType = c.DataType;
                cln.Caption = c.Caption;
                dtbExcel.Columns.Add(cln);
            }

            foreach (DataRow row in dtb.Rows)
            {
                DataRow newRow = dtbExcel.NewRow();
                foreach (DataColumn col in dtbExcel.Columns)
                {
                    newRow[col.ColumnName] = row[col.ColumnName];
                }

                dtbExcel.Rows.Add(newRow);
            }

            List<DataTable> dtbList = new List<DataTable>();
            dtbList.Add(dtbExcel);

            // The single table is passed in a list, with its TableName as the first argument.
            ExcelHelper.ExportToExcel_AspNet(dtbExcel.TableName, dtbList, "");
        }
        #endregion

        /// <summary>
        /// Hands the list repeater to the base page.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}

/*
 * Lists the folders waiting in /shop/temptemplates, and handles AJAX requests, chosen by the "act"
 * query value, that check or import the ones the user ticked. A "check" request confirms that each
 * posted code names a direct child of /shop/templates that exists neither on disk nor in the
 * SiteTemplate store, and it stops at the first problem. An "import" request moves each folder
 * from the staging directory into /shop/templates and adds a record for it, carrying on past
 * failures. The per-template results go into session under SHOP_SITETEMPLATE_IMPORTLOG, where the
 * import log page reads them back. Every path built from a posted code first goes through
 * IsChildDirectory.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using PRINENOR.Modules.Shop.Core.Business.Basic;
using PRINENOR.Modules.Shop.Core.Models.Basic;

namespace PRINENOR.Modules.Shop.Admin.basic
{
    /// <summary>
    /// sitetemplate_import 的摘要说明。
    /// </summary>
    public partial class sitetemplate_import : WebBase.BasePage_Edit
    {
        #region Page_Load
        /// <summary>
        /// A non-empty "act" value makes this an AJAX call that writes its own reply and returns
        /// before any listing; only a first, non-postback load without it lists the staging
        /// folders.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //AJAX异步执行的操作
            string actType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actType))
            {
                // Starting from false means an act value that matches no case falls through to
                // ResponseError.
                bool result = false;
                string resultInfo = null;
                #region 异步处理
                switch (actType)
                {
                    case "check":
                        result = CheckTemplates(out resultInfo);
                        break;
                    case "import":
                        int suc_cnt = 0;
                        result = ImportTemplates(out resultInfo, out suc_cnt);
                        // A successful import writes "ok|" plus the count and ends the response
                        // here, so ResponseOk below is only reached by "check"; two imported
                        // templates give "ok|2". A failed import leaves result false and goes on
                        // to ResponseError.
                        if (result)
                        {
                            Response.Write("ok|" + suc_cnt.ToString());
                            Response.End();
                        }
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    // An empty message is replaced by one naming the act value, so the client
                    // always gets some text.
                    if (string.IsNullOrEmpty(resultInfo))
                    {
                        resultInfo = "未知的参数值：act=" + actType;
                    }
                    ResponseError(resultInfo);
                }
                return;
                #endregion
            }

            //第一次读页面
            if (!Page.IsPostBack)
            {
                // The root-relative path is mapped to a physical folder under the application
                // root.
                string phyDirPath = Server.MapPath("/shop/temptemplates");
                ListTemplates(phyDirPath);
            }
        }
        #endregion

        #region 导入模板

        #region ListTemplates
        /// <summary>
        /// ListTemplates
        /// </summary>
        /// <param name="phyDirPath"></param>
        private void ListTemplates(string phyDirPath)
        {
            DirectoryInfo dir = null;
            try
            {
                dir = new DirectoryInfo(phyDirPath);
            }
            catch (ArgumentException)
            {
                // Response.End ends the request, so dir is never used null after this message; the
                // same holds for fsinfos below.
                Response.Write("路径中具有非法字符!");
                Response.End();
            }
            FileSystemInfo[] fsinfos = null;
            try
            {
                fsinfos = dir.GetFileSystemInfos();
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                Response.Write("该路径不存在，请检查输入是否正确!");
                Response.End();
            }

            // The one-column table is bound to rpMain; every entry adds a row, but only
            // directories set Template_Code.
            DataTable dtbTemp = new DataTable();
            dtbTemp.Columns.Add("Template_Code");
            string curr_Item_FullName;
            string curr_Item_Name;
            DataRow dr;
            foreach (FileSystemInfo fsinfo in fsinfos)
            {
                curr_Item_FullName = fsinfo.FullName;
                curr_Item_Name = fsinfo.Name;

                dr = dtbTemp.NewRow();
                if (fsinfo is DirectoryInfo)     //判断是否为文件夹     
                {
                    DirectoryInfo subdir = (DirectoryInfo)fsinfo;
                    dr["Template_Code"] = curr_Item_Name;
                }
                dtbTemp.Rows.Add(dr);
            }
            rpMain.DataSource = dtbTemp;
            rpMain.DataBind();

            // The empty-state text shows only when the staging folder holds no entries at all.
            if (dtbTemp.Rows.Count == 0)
            {
                lblHidden.Text = "<div class='nodata'>暂无可导入的模板.</a>";
            }
        }
        #endregion

        #region CheckTemplates
        /// <summary>
        /// CheckTemplates
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool CheckTemplates(out string errorInfo)
        {
            // Posted checkbox values share the name ckb_dataItem, so the form value is a comma
            // list such as "blue,red"; each code is checked in turn, and the first failure is
            // returned with a "01|" prefix.
            errorInfo = string.Empty;

            try
            {
                string template_Codes = Request.Form["ckb_dataItem"];
                if (string.IsNullOrEmpty(template_Codes))
                {
                    errorInfo = "01|请选择要校验的模板！";
                    return false;
                }

                SiteTemplate bll = new SiteTemplate();
                string[] template_arr = template_Codes.Split(',');
                foreach (string template_Code in template_arr)
                {
                    string dPath = Server.MapPath("/shop/templates/" + template_Code);
                    // A code that is empty or resolves elsewhere, such as "a/b" whose parent is
                    // templates\a, is rejected before the disk or the store is consulted.
                    if (!IsChildDirectory(Server.MapPath("/shop/templates"), dPath))
                    {
                        errorInfo = "01|模板名称无效：" + template_Code;
                        return false;
                    }
                    // A code counts as taken if either its folder or its store record exists,
                    // because the import would collide with either one.
                    if (Directory.Exists(dPath))
                    {
                        errorInfo = "01|系统中已存在模板：" + template_Code;
                        return false;
                    }
                    if (bll.ExistsByID(template_Code))
                    {
                        errorInfo = "01|系统中已存在模板：" + template_Code;
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exception text carries no "01|" prefix, unlike the validation messages.
                errorInfo = "校验模板时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region ImportTemplates
        /// <summary>
        /// ImportTemplates
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <param name="suc_cnt"></param>
        /// <returns></returns>
        private bool ImportTemplates(out string errorInfo, out int suc_cnt)
        {
            // Returns true only when at least one template was imported; per-template failures go
            // to the session log instead of failing the call, and suc_cnt counts the successes.
            errorInfo = string.Empty;
            suc_cnt = 0;

            try
            {
                #region 获取并检查数据
                string template_Codes = Request.Form["ckb_dataItem"];
                if (string.IsNullOrEmpty(template_Codes))
                {
                    errorInfo = "01|请选择要校验的模板！";
                    return false;
                }
                string[] template_arr = template_Codes.Split(',');

                //模板源目录下是否有可供导入的模板
                bool exist_template = false;
                // The pre-scan needs only one selected code that names an existing staging folder;
                // when none does, the call fails before a log is built, so the session keeps any
                // earlier log.
                foreach (string template_Code in template_arr)
                {
                    string Src_Dir_Path = Server.MapPath("/shop/temptemplates/" + template_Code);
                    if (IsChildDirectory(Server.MapPath("/shop/temptemplates"), Src_Dir_Path) && Directory.Exists(Src_Dir_Path))
                    {
                        exist_template = true;
                        break;
                    }
                }
                if (!exist_template)
                {
                    errorInfo = "01|没有可供导入的模板！";
                    return false;
                }
                #endregion

                //导入日志
                DataTable dtbLog = new DataTable();
                // These column names are the keys that AddImportLog fills.
                dtbLog.Columns.Add(new DataColumn("模板"));
                dtbLog.Columns.Add(new DataColumn("导入结果"));
                dtbLog.Columns.Add(new DataColumn("导入日志"));

                SiteTemplate bll = new SiteTemplate();
                // One model instance is reused for every template; all its fields are reset inside
                // the loop so nothing carries over from the previous one.
                SiteTemplateInfo site_tempModel = new SiteTemplateInfo();

                #region Site_tempModelInit
                site_tempModel.Template_Code = string.Empty;
                site_tempModel.Template_Name = string.Empty;
                site_tempModel.Category_ID = 1;
                site_tempModel.Template_Image = String.Empty;
                site_tempModel.Template_Author = string.Empty;
                site_tempModel.Template_Intro = String.Empty;
                site_tempModel.Add_Date = PRINENOR.Utils.DateHelper.NULL_DATE;
                #endregion

                foreach (string template_Code in template_arr)
                {
                    string Src_Dir_Path = Server.MapPath("/shop/temptemplates/" + template_Code);
                    string dPath = Server.MapPath("/shop/templates/" + template_Code);

                    // Both the staging source and the destination must be direct children of their
                    // base folders; a code that fails either test is logged and skipped.
                    if (!IsChildDirectory(Server.MapPath("/shop/temptemplates"), Src_Dir_Path)
                        || !IsChildDirectory(Server.MapPath("/shop/templates"), dPath))
                    {
                        AddImportLog(dtbLog, template_Code, "失败", "模板名称无效：" + template_Code);
                        continue;
                    }

                    //检查要导入的模板是否已经存在
                    if (Directory.Exists(dPath))
                    {
                        // An existing destination folder is logged as a failure, and nothing is
                        // moved.
                        AddImportLog(dtbLog, template_Code, "失败", "系统中已存在模板：" + template_Code);
                        continue;
                    }

                    // Errors from here on are caught per template, so a failing move or insert is
                    // logged and the loop goes on to the next code.
                    try
                    {
                        //检查要导入的模板是否已经存在
                        if (bll.ExistsByID(template_Code))
                        {
                            AddImportLog(dtbLog, template_Code, "失败", "系统中已经存在模板："+template_Code);
                            continue;
                        }

                        //移动模板文件夹
                        PRINENOR.Utils.FSHelper.MoveDirectory(Src_Dir_Path, dPath);
                        //更新到站点模板表
                        site_tempModel.Template_Code = template_Code;
                        site_tempModel.Template_Name = string.Empty;
                        site_tempModel.Category_ID = 1;
                        site_tempModel.Template_Image = String.Empty;
                        site_tempModel.Template_Author = string.Empty;
                        site_tempModel.Template_Intro = String.Empty;
                        site_tempModel.Add_Date = PRINENOR.Utils.DateHelper.NULL_DATE;
                        // The folder has already been moved when Add runs, so a failed Add leaves
                        // it in /shop/templates without a record, and a later check on that code
                        // reports it as existing.
                        if (bll.Add(site_tempModel, out errorInfo))
                        {
                            suc_cnt++;
                            AddImportLog(dtbLog, template_Code, "成功", string.Empty);
                        }
                        else
                        {
                            AddImportLog(dtbLog, template_Code, "失败", errorInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        AddImportLog(dtbLog, template_Code, "失败", ex.Message);
                    }
                }

                //添加导入日志
                Session["SHOP_SITETEMPLATE_IMPORTLOG"] = dtbLog;

                // The session log is stored before this point whatever the outcome; one success
                // and two failures still return true.
                if (suc_cnt > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Reached only by errors outside the per-template try, such as those from reading
                // the form or from the pre-scan.
                errorInfo = "导入模板时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region AddImportLog
        /// <summary>
        /// AddImportLog
        /// </summary>
        /// <param name="dtbLog"></param>
        /// <param name="templateCode"></param>
        /// <param name="importResult"></param>
        /// <param name="importDesc"></param>
        private void AddImportLog(DataTable dtbLog, string templateCode, string importResult, string importDesc)
        {
            // Column names must match those added to dtbLog in ImportTemplates.
            DataRow dr = dtbLog.NewRow();
            dr["模板"] = templateCode;
            dr["导入结果"] = importResult;
            dr["导入日志"] = importDesc;
            dtbLog.Rows.Add(dr);
        }
        #endregion

        #region IsChildDirectory
        /// <summary>
        /// 判断路径是否为指定目录的直接子目录
        /// </summary>
        private static bool IsChildDirectory(string baseDir, string path)
        {
            // Both paths are made absolute, which resolves ".." segments, and trailing separators
            // are stripped so that "x\" and "x" compare alike; the path's parent must then equal
            // the base, ignoring case. With base C:\site\shop\templates, "templates\blue" passes,
            // "templates\blue\red" fails with parent templates\blue, "templates\..\bin" fails with
            // parent C:\site\shop, and an empty code fails because the path equals the base.
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string parent = Path.GetDirectoryName(fullPath);
            return parent != null && string.Equals(parent, fullBase, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #endregion
    }
}

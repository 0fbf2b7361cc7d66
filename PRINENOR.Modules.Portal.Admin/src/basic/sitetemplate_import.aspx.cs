/*
 * Imports site templates from folders placed under /portal/temptemplates. On a normal first load
 * it lists those folders in rpMain. Requests with act=check or act=import take the comma-separated
 * template codes posted in ckb_dataItem. Check only validates the codes. Import moves each
 * accepted folder into /portal/templates and adds a SiteTemplate record for it. Both actions
 * refuse a code when its target folder or its database record already exists. Import stores a
 * per-template result table in session key PORTAL_SITETEMPLATE_IMPORTLOG, which the import log
 * page binds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class sitetemplate_import : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        /// <summary>
        /// An act value makes this an action request: it writes a reply and returns before any
        /// listing is done. A successful import replies "ok|&lt;count&gt;" and ends the response,
        /// so ResponseOk is reached only by a successful check. Errors keep the "01|" prefix set by
        /// the handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string  act= Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool resultOk = false;
                string errInfo=null;
                switch (act)
                {
                    case "check":
                        resultOk = CheckTemplates(out errInfo);
                        break;
                    case "import":
                        int suc_cnt = 0;
                        resultOk = ImportTemplates(out errInfo, out suc_cnt);
                        if (resultOk)
                        {
                            this.Response.Write("ok|" + suc_cnt.ToString());
                            this.Response.End();
                        }
                        break; 		
                }

                if (resultOk)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errInfo);
                }

                return;
            }

            if (!this.Page.IsPostBack)
            {
                string phyDirPath = this.Server.MapPath("/portal/temptemplates");
                ListTemplates(phyDirPath);
            }
        }

        /// <summary>
        /// Response.End in either catch stops the request, so execution never reaches
        /// GetFileSystemInfos or the loop with dir or fs still null.
        /// </summary>
        private void ListTemplates(string phyDirPath)
        {
            System.IO.DirectoryInfo dir = null;
            try
            {
                dir = new System.IO.DirectoryInfo(phyDirPath);
            }
            catch (ArgumentException)
            {
                this.Response.Write("路径中具有非法字符!");
                this.Response.End();
            }
            System.IO.FileSystemInfo[] fs = null;
            try
            {
                fs = dir.GetFileSystemInfos();
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                this.Response.Write("该路径不存在，请检查输入是否正确!");
                this.Response.End();
            }

            System.Data.DataTable dtbTemps = new System.Data.DataTable();
            dtbTemps.Columns.Add("Template_Code");

            foreach (System.IO.FileSystemInfo info in fs)
            {
                string fullname = info.FullName;
                string name = info.Name;
                System.Data.DataRow row = dtbTemps.NewRow();
                // Every entry adds a row, but only subdirectories fill Template_Code. A plain file
                // in the folder therefore yields a row with no code.
                if (info is System.IO.DirectoryInfo)
                {
                    System.IO.DirectoryInfo pDir = (System.IO.DirectoryInfo)info;
                    row["Template_Code"] = name;
                }
                dtbTemps.Rows.Add(row);
            }

            this.rpMain.DataSource = dtbTemps;
            this.rpMain.DataBind();

            // An empty source folder binds an empty repeater and shows the no-data message in
            // lblHidden instead.
            if (dtbTemps.Rows.Count == 0)
            {
                this.lblHidden.Text = "<div class='nodata'>暂无可导入的模板.</div>";
            }
        }

        /// <summary>
        /// Returns true only when every selected code passes all three tests. It stops at the first
        /// failing code and reports that code behind the "01|" prefix.
        /// </summary>
        private bool CheckTemplates(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string ckbValues = Request.Form["ckb_dataItem"];
                if (string.IsNullOrEmpty(ckbValues))
                {
                    errorInfo = "01|请选择要校验的模板！";
                    return false;
                }

                PRINENOR.Modules.Portal.Core.Business.Basic.SiteTemplate bllTemplate = new Core.Business.Basic.SiteTemplate();
                string[] templates = ckbValues.Split(',');

                foreach (string templateCode in templates)
                {
                    // The code is validated before it reaches MapPath, so a posted value such as
                    // "..\x" or ".." cannot point outside the templates folder.
                    if (!IsTemplateCodeValid(templateCode))
                    {
                        errorInfo = "01|模板名称无效：" + templateCode;
                        return false;
                    }

                    string phyTempDir_abs = this.Server.MapPath("/portal/templates/" + templateCode);
                    if (System.IO.Directory.Exists(phyTempDir_abs))
                    {
                        errorInfo = "01|系统中已存在模板：" + templateCode;
                        return false;
                    }

                    // A template can exist in the database without a folder. Both the folder and
                    // the record are checked, and either one blocks the code.
                    if (bllTemplate.ExistsByID(templateCode))
                    {
                        errorInfo = "01|系统中已存在模板：" + templateCode;
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "校验模板时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Works in two passes. The first pass only confirms that at least one valid selected code
        /// has a folder under temptemplates; if none does, it fails with "01|" and writes no log.
        /// The second pass handles each code independently and records success or failure in
        /// dtbLog. It returns true when at least one template was added.
        /// </summary>
        private bool ImportTemplates(out string errorInfo,out int suc_cnt)
        {
            errorInfo = string.Empty;
            suc_cnt = 0;
            try
            {
                string ckbValues = Request.Form["ckb_dataItem"];
                if (string.IsNullOrEmpty(ckbValues))
                {
                    errorInfo = "01|请选择要校验的模板！";
                    return false;
                }

                string[] templates = ckbValues.Split(',');

                bool newTempExisted = false;
                foreach (string templateCode in templates)
                {
                    if (!IsTemplateCodeValid(templateCode))
                    {
                        continue;
                    }

                    string newTempPath = this.Server.MapPath("/portal/temptemplates/" + templateCode);
                    if (System.IO.Directory.Exists(newTempPath))
                    {
                        newTempExisted = true;
                        break;
                    }
                }
                if (!newTempExisted)
                {
                    errorInfo = "01|没有可供导入的模板！";
                    return false;
                }

                System.Data.DataTable dtbLog = new DataTable();
                dtbLog.Columns.Add(new DataColumn("模板"));
                dtbLog.Columns.Add(new DataColumn("导入结果"));
                dtbLog.Columns.Add(new DataColumn("导入日志"));

                PRINENOR.Modules.Portal.Core.Business.Basic.SiteTemplate bllTemplate = new Core.Business.Basic.SiteTemplate();
                // A single model object is reused for every template. Its fields are reset inside
                // the loop so values from one Add do not carry over to the next code.
                PRINENOR.Modules.Portal.Core.Models.Basic.SiteTemplateInfo templateInfo = new PRINENOR.Modules.Portal.Core.Models.Basic.SiteTemplateInfo();

                templateInfo.Template_Code = string.Empty;
                templateInfo.Template_Name = string.Empty;
                templateInfo.Category_ID = 1;
                templateInfo.Template_Image = string.Empty;
                templateInfo.Template_Author = string.Empty;
                templateInfo.Template_Intro = string.Empty;
                templateInfo.Add_Date = DateHelper.NULL_DATE;

                foreach (string templateCode in templates)
                {
                    if (!IsTemplateCodeValid(templateCode))
                    {
                        AddImportLog(dtbLog, templateCode, "失败", "模板名称无效：" + templateCode);
                        continue;
                    }

                    string newTempPath = this.Server.MapPath("/portal/temptemplates/" + templateCode);
                    string oldTempPath = this.Server.MapPath("/portal/templates/" + templateCode);
                    if (System.IO.Directory.Exists(oldTempPath))
                    {
                        AddImportLog(dtbLog, templateCode, "失败", "系统中已存在模板："+templateCode);
                        continue;
                    }

                    try
                    {
                        // ExistsByID, the folder move and Add all sit inside the per-template try.
                        // An exception on one code is logged as that code's failure, and the loop
                        // moves on to the next code.
                        if (bllTemplate.ExistsByID(templateCode))
                        {
                            AddImportLog(dtbLog, templateCode, "失败", "系统中已经存在模板："+templateCode);
                            continue;
                        }

                       //移动模板目录
                        PRINENOR.Utils.FSHelper.MoveDirectory(newTempPath, oldTempPath); 
                        
                       //保存到数据库中 
                        templateInfo.Template_Code = templateCode;
                        templateInfo.Template_Name = string.Empty;
                        templateInfo.Category_ID = 1;
                        templateInfo.Template_Image = string.Empty;
                        templateInfo.Template_Author = string.Empty;
                        templateInfo.Template_Intro = string.Empty;
                        templateInfo.Add_Date = DateHelper.NULL_DATE;

                        // The folder has already been moved when Add runs. If Add returns false,
                        // the folder stays in /portal/templates and only the database record is
                        // missing. A later import of the same code is then refused by the
                        // target-folder check. errorInfo is passed by ref, so after the loop it
                        // can still hold the last Add failure message.
                        if (bllTemplate.Add(templateInfo, ref errorInfo))
                        {
                            suc_cnt += 1;
                            AddImportLog(dtbLog, templateCode, "成功", string.Empty);
                        }
                        else
                        {
                            AddImportLog(dtbLog, templateCode, "失败", errorInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        AddImportLog(dtbLog, templateCode, "失败", ex.Message);
                    }
                }
              
                // The log is stored even when nothing succeeded. The log page can then show every
                // failure while this method returns false.
                Session["PORTAL_SITETEMPLATE_IMPORTLOG"] = dtbLog;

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
                errorInfo = "导入模板时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Rejects null, empty and names made only of spaces and dots, since Trim(' ', '.') turns
        /// "." or " .. " into "". It also rejects any name containing a character that is invalid
        /// in a file name. Example: "a/b" fails because '/' is an invalid file-name character,
        /// while "blue_2" passes.
        /// </summary>
        private static bool IsTemplateCodeValid(string templateCode)
        {
            if (string.IsNullOrEmpty(templateCode) || templateCode.Trim(' ', '.').Length == 0)
            {
                return false;
            }
            return templateCode.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// The column names used here must match those created for dtbLog in ImportTemplates, or
        /// the row assignment throws.
        /// </summary>
        private void AddImportLog(System.Data.DataTable dtbLog, string templateCode, string importResult, string importDesc)
        {
            System.Data.DataRow drLog = dtbLog.NewRow();
            drLog["模板"] = templateCode;
            drLog["导入结果"] = importResult;
            drLog["导入日志"] = importDesc;
            dtbLog.Rows.Add(drLog);
        }
    }
}

/*
 * Lists the site templates, and for act=apply switches the portal to the template named in the
 * posted "template" field. Applying first moves the current top-level contents of /portal into a
 * timestamped folder under /portal/bak, except the reserved names. It then copies the chosen
 * template's contents into /portal and adds its bin files to the site /bin without overwriting.
 * Finally it records CURRENT_TEMPLATE. Results go out through ResponseOk or ResponseError; without
 * act, the page binds the template list on first load.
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
using System.IO;

using PRINENOR.Utils;

using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Config.Entity;

using PRINENOR.Modules.Portal.Core.Business.Basic;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// sitetemplate_change 的摘要说明。
    /// </summary>
    public partial class sitetemplate_change : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        #region PageLoad

        protected void Page_Load(object sender, EventArgs e)
        {
            // 检索参数合法性校验
            // -------------------------
            string act = Request.QueryString["act"];
            // A non-empty act always ends with an OK or error response and returns, so the list is
            // not bound for these requests.
            if (!string.IsNullOrEmpty(act))
            {
                #region act不为空的请求

                bool isSuccess = false;
                string errorInfo = null;

                // "apply" is the only handled value; any other act leaves isSuccess false and goes
                // to the error branch.
                switch (act)
                {
                    case "apply":
                        isSuccess = ApplyTemplate(out errorInfo);
                        break;
                }

                if (isSuccess)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;

                    ResponseError(errorInfo);
                    return;
                }

                #endregion
            }

            // The list is bound only on the first load, so postbacks keep the repeater's view
            // state instead of rebinding.
            if (!Page.IsPostBack)
            {
                ListTemplates();
            }
        }

        #endregion

        private void ListTemplates()
        {
            SiteTemplate templateManager = new SiteTemplate();

            // Loads every template record, ordered by RID ascending.
            DataTable data = templateManager.GetDataList("", "RID ASC");

            rpMain.DataSource = data;
            rpMain.DataBind();
        }

        private bool ApplyTemplate(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string newTemplate = Request.Form["template"];
                if (string.IsNullOrEmpty(newTemplate))
                {
                    errorInfo = "请选择要应用的模板！";
                    return false;
                }

                // Re-applying the template already in use is refused; the comparison is exact and
                // case-sensitive.
                if (newTemplate == PortalConfig.BizConfigInfo.Current_Template)
                {
                    errorInfo = "要应用的模板不能与系统当前使用的模板相同！";
                    return false;
                }

                string webSitePath = Server.MapPath("/");
                string portalPath = Server.MapPath("/portal");
                // The backup folder is named with a yyyyMMddHHmm stamp, an underscore and the
                // current template name, so it records what was replaced.
                string backupPath = portalPath + "\\bak\\" + DateTime.Now.ToString("yyyyMMddHHmm") + "_" + PortalConfig.BizConfigInfo.Current_Template;
                // Both paths are normalized with GetFullPath, so ".." segments are resolved before
                // comparing. The root's trailing separator is trimmed so that exactly one can be
                // appended below.
                string templatesPath = Path.GetFullPath(Server.MapPath("/portal/templates")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string templatePath = Path.GetFullPath(Server.MapPath("/portal/templates/" + newTemplate));
                // The template must resolve to a subdirectory of /portal/templates. A value like
                // ../x resolves outside and fails. The appended separator stops a sibling such as
                // templatesX from matching the prefix and rejects the templates folder itself.
                if (!templatePath.StartsWith(templatesPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                    || !Directory.Exists(templatePath))
                {
                    errorInfo = "要应用的模板无效！";
                    return false;
                }
                // Top-level /portal entries with these names, compared lower-cased, stay in place
                // and are not backed up.
                string[] specDirNames = new string[] { "admin", "bin", "bak", "templates", "temptemplates" };

                // 将旧文件备份到目标目录中
                // -------------------------
                if (Directory.Exists(backupPath)) Directory.Delete(backupPath, true);
                if (!Directory.Exists(backupPath)) Directory.CreateDirectory(backupPath);

                DirectoryInfo portalDir = new DirectoryInfo(portalPath);
                FileSystemInfo[] portalFsis = portalDir.GetFileSystemInfos();

                // Entries are moved, not copied, so /portal holds only the reserved names before
                // the new template arrives. A failed move returns at once, and the entries moved
                // so far remain in the backup folder.
                foreach (FileSystemInfo fsi in portalFsis)
                {
                    string fullName = fsi.FullName;
                    string thisName = fsi.Name;
                    string lowerName = thisName.ToLower();

                    // 跳过那些不需要的目录/文件
                    if (specDirNames.Contains(lowerName)) continue;

                    // 移动旧的目录/文件
                    #region 移动旧的目录/文件

                    string srcFs = fullName;
                    string distFs = backupPath + "\\" + thisName;
                    try
                    {
                        if (fsi is DirectoryInfo)                   // 文件夹
                        {
                            FSHelper.MoveDirectory(srcFs, distFs);
                        }
                        else                                        // 文件
                        {
                            FSHelper.MoveFs("File", srcFs, distFs);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorInfo = "备份当前文件/文件夹失败：" + ex.Message;
                        return false;
                    }

                    #endregion
                }

                // 将新模板的文件拷贝到目标目录中
                // -------------------------
                string[] overDirNames = new string[] { "admin", "bin", "bak" };

                DirectoryInfo distDir = new DirectoryInfo(templatePath);
                // The chosen template's top-level entries are the source of the copy.
                FileSystemInfo[] distFsis = distDir.GetFileSystemInfos();
                foreach (FileSystemInfo fsi in distFsis)
                {
                    string fullName = fsi.FullName;
                    string thisName = fsi.Name;
                    string lowerName = thisName.ToLower();

                    // Bin目录不允许覆盖，只允许新增
                    // ------------------------

                    // 将非重名文件拷贝到新模板目录中（内置的bin文件夹内的文件需要判断拷贝）

                    if (lowerName == "bin" && fsi is DirectoryInfo)
                    {
                        // A bin folder in the template contributes its top-level files to the
                        // site's /bin, and any file already present there is kept.
                        string srcDir = fullName;
                        string distDir2 = webSitePath + "bin";
                        string[] srcFiles = Directory.GetFiles(srcDir);
                        foreach (string filePath in srcFiles)
                        {
                            // Keeps the part after the last backslash; for example, a path ending
                            // in \bin\a.dll gives a.dll.
                            string binFileName = filePath.Remove(0, filePath.LastIndexOf("\\") + 1);
                            string desFile = distDir2 + "\\" + binFileName;
                            if (!File.Exists(desFile))
                            {
                                // Overwrite is false, matching the Exists check, so this step
                                // never replaces a file in /bin.
                                File.Copy(filePath, desFile, false);
                            }
                        }
                    }

                    // Entries named admin, bin or bak are never copied into /portal; bin was
                    // already handled above.
                    if (overDirNames.Contains(lowerName)) continue;

                    // 拷贝目录/文件
                    #region 拷贝目录/文件

                    string srcFs = fullName;
                    // Each entry lands at the top of /portal under its own name, taking the place
                    // of the entries moved out.
                    string distFs = portalPath + "\\" + thisName;
                    try
                    {
                        if (fsi is DirectoryInfo)                   // 文件夹
                        {
                            FSHelper.CopyFs(FSType.Directory.ToString(), srcFs, distFs);
                        }
                        else                                        // 文件
                        {
                            FSHelper.CopyFile(srcFs, distFs);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorInfo = "应用新模板的文件/文件夹失败：" + ex.Message;
                        return false;
                    }

                    #endregion
                }

                // 更改系统参数设置
                // ---------------

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("CURRENT_TEMPLATE", newTemplate))
                {
                    // The files are already switched when this fails, so the message says the
                    // template was applied but the setting was not changed.
                    errorInfo = "模板文件已应用，但更改系统参数设置失败！";
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Reports anything not caught above with its message, such as a failed
                // backup-folder delete or a failed bin copy.
                errorInfo = "应用模板时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}

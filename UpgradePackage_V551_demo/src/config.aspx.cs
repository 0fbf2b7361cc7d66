/*
 * Handles an asynchronous save request that deletes one package's working folder under the install
 * working root, and otherwise shows a page holding the package name. A plain load copies the
 * packageName query value into the hfPackageName hidden field. A later request with act=save reads
 * that value back from the posted form, builds the folder path and deletes the folder only if the
 * path resolves strictly inside the root. Each step of the deletion is written to the installer
 * log.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Data.SqlClient;

using PRINENOR.FX.WebBase;
using PRINENOR.FX.Upgrade.Core;

namespace UpgradePackage_V551_demo
{
    public class config : PRINENOR.FX.WebBase.BasePage_Admin_Root
    {
        protected HtmlForm Form1;
        protected HiddenField hfPackageName;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any nonempty act ends the request here with an ok or error response, and an
            // unrecognised act falls to the default branch.
            string jsonAction = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(jsonAction)) // 发送异步请求的情况
            {
                bool actionFlag = false;
                string errorInfo = null;
                switch (jsonAction)
                {
                    case "save":
                        actionFlag = Save(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (actionFlag)
                {
                    ResponseOk();
                }
                else
                {
                    // Only an unrecognised act reaches here with empty text, so the message names
                    // the act value.
                    if (String.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + jsonAction;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            string packageName = Request.QueryString["packageName"];
            if (String.IsNullOrEmpty(packageName))
            {
                Response.Write("参数[packageName]的值无效！");
                // Ending the response leaves the hidden field unset when packageName is missing.
                Response.End();
            }
            this.hfPackageName.Value = packageName;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                PackageInstaller installer = new PackageInstaller();

                string packageName = null;
                string installWorkingPhyFolder = null;
                packageName = Request.Form["hfPackageName"];
                string installWorkingRootFolder = UpgradeConfig.GetInstallWorkingPhyFolder();
                // For example, root D:\work and packageName pkg1 give D:\work\pkg1.
                installWorkingPhyFolder = installWorkingRootFolder + "\\" + packageName;

                // This rejects names such as ".." or an empty name, which resolve outside the root
                // or to the root itself.
                if (!IsSubFolderOf(installWorkingRootFolder, installWorkingPhyFolder))
                {
                    errorInfo = "参数[packageName]的值无效！";
                    return false;
                }

                installer.Log(packageName, "开始删除工作目录……");
                // A failed delete is only logged, and Save still returns true, so the caller
                // answers ok.
                try
                {
                    if (Directory.Exists(installWorkingPhyFolder))
                    {
                        Directory.Delete(installWorkingPhyFolder, true);
                        installer.Log(packageName, "工作目录删除成功！");
                    }
                }
                catch (Exception exp)
                {
                    installer.Log(packageName, "工作目录删除失败：" + exp.Message);
                }

                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "处理时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Both paths are normalised with GetFullPath, and the root is given a trailing separator.
        /// This keeps D:\work2 from matching D:\work\. Requiring a longer path excludes the root
        /// itself, and the match ignores case.
        /// </summary>
        private static bool IsSubFolderOf(string rootFolder, string folder)
        {
            string fullRoot = Path.GetFullPath(rootFolder + Path.DirectorySeparatorChar);
            if (!fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullRoot += Path.DirectorySeparatorChar;
            }
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            return fullFolder.Length > fullRoot.Length
                && fullFolder.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase);
        }
    }
}

/*
 * Posts package names to the upgrade package config page's save action on a running site and
 * checks the file system directly. A package folder made under the site's working directory is
 * removed, and a log entry is written for it. An empty name or one holding a parent-directory step
 * is refused, and the working directory itself stays in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.FX.Web.Tests
{
    /// <summary>
    /// 升级包配置页（006 /UpgradePackage_V551_demo/config.aspx?act=save）：工作目录下的包目录记日志后删除，其余一概拒绝。
    /// </summary>
    [Trait("site", "1")]
    public class UpgradePackageConfigTests
    {
        /// <summary>
        /// Four levels up from the test output directory, then into "site", which is where the
        /// site's files are read from.
        /// </summary>
        private static readonly string SiteRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../site"));

        [Fact]
        public void Save_DeletesPackageFolderAndLogs_RefusesRootAndOutside()
        {
            SiteClient site = new SiteClient();
            Assert.True(site.SignIn());
            string folder = Path.Combine(SiteRoot, "upgrade/working/testpkg");
            // The folder is created first so that its removal by the save action can be observed.
            Directory.CreateDirectory(folder);

            Assert.Equal("ok", site.Post("/UpgradePackage_V551_demo/config.aspx?act=save", new Dictionary<string, string> { { "hfPackageName", "testpkg" } }));
            Assert.False(Directory.Exists(folder));
            // The log file is named after the package.
            Assert.Contains("工作目录删除成功", File.ReadAllText(Path.Combine(SiteRoot, "upgrade/logs/testpkg.log")));

            // An empty name, which would point at the working directory itself, and a name that
            // climbs out with "..\" are both refused with the same message.
            foreach (string name in new[] { "", "..\\x" })
            {
                Assert.Equal("参数[packageName]的值无效！", site.Post("/UpgradePackage_V551_demo/config.aspx?act=save", new Dictionary<string, string> { { "hfPackageName", name } }));
            }
            Assert.True(Directory.Exists(Path.Combine(SiteRoot, "upgrade/working")));
        }
    }
}

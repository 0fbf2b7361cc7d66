using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace PRINENOR.Tests
{
    /// <summary>
    /// Gives code that reads HttpContext.Current (DBConfig maps "/yingsmember.config" from the site root) a request
    /// context outside the site, with the test folder as the application root.
    /// </summary>
    public static class WebContext
    {
        private class Request : SimpleWorkerRequest
        {
            private readonly string _root;

            public Request(string root) : base("/", root, "default.aspx", "", TextWriter.Null)
            {
                _root = root;
            }

            public override string MapPath(string virtualPath)
            {
                return Path.Combine(_root, virtualPath.TrimStart('/', '~'));
            }
        }

        public static void Use()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain.CurrentDomain.SetData(".appPath", root);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appId", "tests");
            HttpContext.Current = new HttpContext(new Request(root));
        }
    }
}

/*
 * On load the page fetches the posted file named upfile into a local and does nothing further with
 * it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebuploaderSample1.image_upload
{
    public partial class fieupload : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var postedFile = Request.Files["upfile"];
        }
    }
}

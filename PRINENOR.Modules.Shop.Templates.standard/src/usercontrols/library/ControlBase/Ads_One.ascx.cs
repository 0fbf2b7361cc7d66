/*
 * Loads one ad zone and the first ad currently running in it, and exposes them as zoneInfo and
 * adInfo for the control's page. An ad is running when the current time, to the minute, lies
 * between Ad_BeginTime and Ad_EndTime, both ends included. All loading happens only on the first
 * request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Shop.Core.Business.CM;
using PRINENOR.Modules.Shop.Core.Models.CM;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 单个广告的UC 2014-09-09
    /// </summary>
    public partial class Ads_One : UserControlBase
    {
        private AdZone adZone = new AdZone();
        private Ad ad = new Ad();

        /// <summary>
        /// Must parse as an integer, because Page_Load passes it to Int32.Parse.
        /// </summary>
        private string zoneID = "1";
        public string ZoneID
        {
            get { return zoneID; }
            set { zoneID = value; }
        }

        /// <summary>
        /// Not read in this code-behind.
        /// </summary>
        private bool showAdName;
        public bool ShowAdName
        {
            get { return showAdName; }
            set { showAdName = value; }
        }

        protected AdZoneInfo zoneInfo;
        /// <summary>
        /// adInfo stays null when no ad is running, and both fields stay null on postbacks.
        /// </summary>
        protected AdInfo adInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                zoneInfo = adZone.GetEntity(Int32.Parse(zoneID));
                int topNum = 1;
                // Invariant culture with "yyyy-MM-dd HH:mm" gives the same zero-padded text
                // regardless of the server's regional settings.
                string nowStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                string sqlCondition = "Zone_ID=" + ZoneID
                    + " AND (Ad_BeginTime<= '" + nowStr + "') AND (Ad_EndTime>='" + nowStr + "')";
                // A limit of 1 with Order_Index ascending keeps only the ad with the lowest index.
                DataTable dt = ad.GetTopXDataList(topNum, sqlCondition, "Order_Index ASC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    var dr = dt.Rows[0];
                    adInfo = ad.ConvertDataRowToEntity(dr);
                }
            }
        }
    }
}

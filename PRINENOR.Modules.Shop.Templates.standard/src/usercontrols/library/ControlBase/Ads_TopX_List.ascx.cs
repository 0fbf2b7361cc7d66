/*
 * Lists up to TopNum ads currently running in one zone, lowest Order_Index first. It uses the same
 * zone lookup and begin/end time window as the single-ad control. The rows are bound to a repeater
 * found by the ID "rpMain", and their count is recorded in adCount. Everything is loaded only on
 * the first request.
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
    /// 广告列表的UC 2014-09-09
    /// </summary>
    public partial class Ads_TopX_List : UserControlBase
    {
        private AdZone adZone = new AdZone();
        private Ad ad = new Ad();

        private string zoneID = "1";
        public string ZoneID
        {
            get { return zoneID; }
            set { zoneID = value; }
        }

        /// <summary>
        /// Row limit passed to GetTopXDataList; defaults to 10.
        /// </summary>
        public int _TopNum = 10;
        public int TopNum
        {
            get { return _TopNum; }
            set { _TopNum = value; }
        }

        protected AdZoneInfo zoneInfo;
        /// <summary>
        /// Stays 0 when no ad is running and on postbacks.
        /// </summary>
        protected int adCount;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                zoneInfo = adZone.GetEntity(Int32.Parse(zoneID));
                string nowStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                string sqlCondition = "Zone_ID=" + ZoneID
                    + " AND (Ad_BeginTime<= '" + nowStr + "') AND (Ad_EndTime>='" + nowStr + "')";
                DataTable dt = ad.GetTopXDataList(TopNum, sqlCondition, "Order_Index ASC");

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The repeater is looked up by ID, so the markup may leave it out; in that
                    // case only adCount is set.
                    Repeater rpMain = this.FindControl("rpMain") as Repeater;
                    if (rpMain != null)
                    {
                        rpMain.DataSource = dt;
                        rpMain.DataBind();
                    }
                    adCount = dt.Rows.Count;
                }
            }
        }
    }
}

/*
 * Lists the current shop's employees who are on the job, marked to be shown, and not coded 0000,
 * sorted by Employee_Code. It binds them to rpMain and keeps their count for the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.datasrc
{
    public partial class get_employees_json : BasePage_Admin
    {
        /// <summary>
        /// Number of rows bound to rpMain; 0 when no employee matches.
        /// </summary>
        protected int totalCount;

        protected void Page_Load(object sender, EventArgs e)
        {
            // ToString("d") writes the status as its numeric value, not as its enum name.
            var temp = Employee.GetDataList("Status='" + EmployeeStatus.OnTheJob.ToString("d") + "' AND Shop_Code='" + ShopCode + "' AND Is_Show='1' AND Employee_Code<>'0000'", "Employee_Code ASC");

            totalCount = temp.Rows.Count;

            rpMain.DataSource = temp;
            rpMain.DataBind();
        }
    }
}

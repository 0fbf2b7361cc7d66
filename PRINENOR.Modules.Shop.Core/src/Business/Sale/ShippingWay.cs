/*
 * Manages shipping ways and shipping fee templates, each over a static table gateway on its own
 * table. ShippingWay checks that names are unique before writing and numbers new ways itself, as
 * one more than the current highest Way_ID. ShippingFeeTemplate only lists rows.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.DataAccess;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 配送方式（系统的配送方式表 va_ShippingWays，Way_ID 由此处编号）；名称不能重复
    /// </summary>
    public partial class ShippingWay
    {
        /// <summary>
        /// Keyed on Way_ID, which Add assigns rather than the database.
        /// </summary>
        private static readonly TableGateway<ShippingWayInfo> ways = new TableGateway<ShippingWayInfo>("ShippingWays", "Way_ID", false);

        public bool Add(ShippingWayInfo info, ref string errorInfo)
        {
            // The name is checked before numbering, so a rejected add takes no id.
            if (ways.Exists("Way_Name=@Name", TableGateway<ShippingWayInfo>.MakeParam("@Name", info.Way_Name)))
            {
                errorInfo = "配送方式“" + info.Way_Name + "”已经存在！";
                return false;
            }
            // The next id is MAX(Way_ID)+1: ids 1, 2 and 5 give 6, and an empty table yields
            // DBNull, which gives 1. The read and the insert are separate statements.
            object max = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, "SELECT MAX(Way_ID) FROM " + ways.TableName);
            info.Way_ID = (max == null || max == DBNull.Value ? 0 : Convert.ToInt32(max)) + 1;
            // Order_Index takes the new id, so by default a new way's sort position equals its id.
            info.Order_Index = info.Way_ID;
            ways.Insert(info);
            return true;
        }

        public bool Update(ShippingWayInfo info, string oldWayName, ref string errorInfo)
        {
            // The uniqueness query runs only when the name changed, and it leaves out the way's
            // own row.
            if (info.Way_Name != oldWayName && ways.Exists("Way_Name=@Name AND Way_ID<>@ID",
                TableGateway<ShippingWayInfo>.MakeParam("@Name", info.Way_Name), TableGateway<ShippingWayInfo>.MakeParam("@ID", info.Way_ID)))
            {
                errorInfo = "配送方式“" + info.Way_Name + "”已经存在！";
                return false;
            }
            // False means no row matched info.Way_ID.
            if (!ways.Update(info))
            {
                errorInfo = "配送方式不存在或已经删除！";
                return false;
            }
            return true;
        }

        public bool Delete(int wayID, ref string errorInfo)
        {
            // False means no row had this id.
            if (!ways.Delete(wayID))
            {
                errorInfo = "配送方式不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取配送方式；没有时返回空对象（Way_ID为0）
        /// </summary>
        public ShippingWayInfo GetEntity(int wayID)
        {
            return ways.GetEntity(wayID);
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return ways.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return ways.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return ways.GetDataListCnt(sqlFilter);
        }
    }

    /// <summary>
    /// 运费模板（系统的运费模板表 va_ShippingFeeTemplates）
    /// </summary>
    public partial class ShippingFeeTemplate
    {
        private static readonly TableGateway<ShippingFeeTemplateInfo> templates = new TableGateway<ShippingFeeTemplateInfo>("ShippingFeeTemplates", "Template_ID", false);

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return templates.GetDataList(sqlFilter, orderBy);
        }
    }
}

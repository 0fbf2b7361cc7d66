/*
 * Business-layer wrapper over the Consume data-access ChargeBookItem. It forwards plain-list,
 * paged-list and count queries, and rethrows any failure as a new Exception whose message starts
 * with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.DataAccess.Consume;

namespace PRINENOR.Modules.Membershop.Core.Business.Consume
{
	public class ChargeBookItem
	{
		/// <summary>
		/// Prefix put before every rethrown message. Only the inner message text is kept, not the
		/// original exception object or its stack.
		/// </summary>
		private const string CODE_PATH = "Core.ChargeBookItem.";

		private PRINENOR.Modules.Membershop.Core.DataAccess.Consume.ChargeBookItem ChargeBookItemObj = null;

		#region =======构造函数(Constructor)=======

		public ChargeBookItem()
		{
            // Each wrapper instance owns one data-access object, created here and reused by every
            // query.
            ChargeBookItemObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Consume.ChargeBookItem();
		}
		#endregion

		#region =======数据选择器=======
		
		/// <summary>
		/// 获取数据表
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			try
			{
				// sqlFilter and orderBy are handed to the data-access layer unchanged.
				return ChargeBookItemObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ChargeBookItem.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取数据表(带分页)
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				// currPage and pageSize are forwarded as given; the data-access class decides how
				// they map to rows.
				return ChargeBookItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ChargeBookItem.GetDataList(...):" + ex.Message);
			}
		}

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return ChargeBookItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.GetDataListCnt(...):" + ex.Message);
            }
        }
		#endregion
	}
}

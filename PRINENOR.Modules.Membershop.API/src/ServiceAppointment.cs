/*
 * Books storefront service appointments by forwarding to the core appointment object and adding
 * its outcomes to the caller's running totals. With items, the core books one appointment per
 * item; with none, it books one appointment whose item fields are blank.
 */
using System;
using System.Collections.Generic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Models.Appointment;

namespace PRINENOR.Modules.Membershop.API
{
    /// <summary>
    /// 服务预约的对外接口（商城前台的门店预约调用）：预约经会员门店的预约对象层保存
    /// </summary>
    public class ServiceAppointment
    {
        private PRINENOR.Modules.Membershop.Core.Business.Appointment.ServiceAppointment serviceAppointment = new PRINENOR.Modules.Membershop.Core.Business.Appointment.ServiceAppointment();

        /// <summary>
        /// 添加预约：选了服务项目的，每个项目一条；未选项目的（只约门店），记一条无项目的预约。
        /// 同一手机号、同一项目、同一天已有未取消的预约的，不再添加，计入失败数。
        /// </summary>
        public void Add(ServiceAppointmentInfo entity, List<ChargeItemInfo> itemList, ref int sucCnt, ref int failCnt)
        {
            // A null list and an empty list both take the no-item path below.
            if (itemList != null && itemList.Count > 0)
            {
                int suc, fail;
                serviceAppointment.Add(entity, itemList, out suc, out fail);
                // The counts are added, not assigned, so one pair of variables can total several
                // calls.
                sucCnt += suc;
                failCnt += fail;
                return;
            }

            // Null item fields become empty strings, so the no-item appointment is stored with
            // blanks rather than nulls.
            entity.Item_Type = entity.Item_Type ?? String.Empty;
            entity.Item_Category = entity.Item_Category ?? String.Empty;
            entity.Item_Code = entity.Item_Code ?? String.Empty;
            entity.Item_Name = entity.Item_Name ?? String.Empty;

            string errorMsg;
            // The error message is dropped, so a duplicate refusal and a failed insert each add
            // one failure.
            if (serviceAppointment.Add(entity, out errorMsg))
            {
                sucCnt += 1;
            }
            else
            {
                failCnt += 1;
            }
        }
    }
}

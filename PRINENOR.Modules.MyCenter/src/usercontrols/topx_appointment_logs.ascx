<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.usercontrols.topx_appointment_logs" CodeBehind="topx_appointment_logs.ascx.cs" %>

<asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>预约时间</th><th>项目代码</th><th>预约项目</th><th>预约门店</th><th>状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Appointment_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Shop_Name") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointmentConverter.AppointmentStatusConverter.Convert_Value_ToText(Eval("Status").ToString(), false) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />

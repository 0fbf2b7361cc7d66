<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.mycenter.biz.service_appointment_editlist"
    CodeBehind="service_appointment_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>预约时间</th><th>项目代码</th><th>预约项目</th><th>预约门店</th><th>手机号</th><th>备注</th><th>下单时间</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Appointment_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Shop_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Customer_Remark") %></td><td><%# Eval("Order_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointmentConverter.AppointmentStatusConverter.Convert_Value_ToText(Eval("Status").ToString(), false) %></td><td><%# ShowCXIcon(Eval("RID").ToString(), Eval("Status").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>

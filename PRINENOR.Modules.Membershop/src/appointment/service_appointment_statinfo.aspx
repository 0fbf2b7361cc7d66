<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.appointment.service_appointment_statinfo"
    CodeBehind="service_appointment_statinfo.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>预约统计</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        预约日期 <asp:DropDownList ID="ddlAppointmentDateRule" runat="server" ><asp:ListItem Value="1" Text="预约日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtAppointmentDateBegin" runat="server" />
        到 <prn:TextBox ID="txtAppointmentDateEnd" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>预约日期</th><th>项目编码</th><th>项目名称</th><th>预约数量</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Appointment_Date") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Appointment_Count") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <a href="service_appointment_editlist.aspx">预约列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

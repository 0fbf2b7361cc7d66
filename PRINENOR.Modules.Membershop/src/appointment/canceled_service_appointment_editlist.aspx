<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.appointment.canceled_service_appointment_editlist"
    CodeBehind="canceled_service_appointment_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>已取消的预约</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="手机" /><asp:ListItem Value="4" Text="服务名称" /><asp:ListItem Value="5" Text="门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        预约日期 <asp:DropDownList ID="ddlAppointmentDateRule" runat="server" ><asp:ListItem Value="1" Text="预约日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtAppointmentDateBegin" runat="server" />
        到 <prn:TextBox ID="txtAppointmentDateEnd" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>会员姓名</th><th>手机号</th><th>预约项目</th><th>预约服务日期</th><th>取消时间</th><th>取消人</th><th>取消原因</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Member_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Appointment_Date") %></td><td><%# Eval("Cx_Date") %></td><td><%# Eval("Cx_Operator_Name") %></td><td><%# Eval("Cx_Reason") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="service_appointment_editlist.aspx">预约列表</a>
        <input type="button" value="恢复并确认选中的预约" onclick="return listAct('Confirm')" /> <input type="button" value="撤销" onclick="return listAct('CX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

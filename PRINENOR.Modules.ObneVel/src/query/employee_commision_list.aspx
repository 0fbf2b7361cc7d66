<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.query.employee_commision_list"
    CodeBehind="employee_commision_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>员工提成</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtShop')"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="Employee_Code|ASC" Text="员工（升序）" /><asp:ListItem Value="Employee_Code|DESC" Text="员工（降序）" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>员工代码</td><td>员工</td><td>消费金额</td><td>提成金额</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Employee_Code") %></td><td><%# Eval("Employee_Name") %></td><td><%# Eval("Total_Consume_Amount", "{0:F2}") %></td><td><%# Eval("Total_Commision_Amount", "{0:F2}") %></td><td><a href="employee_commision_detail_list.aspx?employeecode=<%# Eval("Employee_Code") %>&begindate=<%# BeginDate %>&enddate=<%# EndDate %>&shopcode=<%# ShopCode %>">明细</a></td></tr></ItemTemplate><FooterTemplate></table><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>

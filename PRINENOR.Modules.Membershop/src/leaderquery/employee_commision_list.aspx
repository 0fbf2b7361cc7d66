<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.employee_commision_list"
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
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="Employee_Code|ASC" Text="按员工编号" /><asp:ListItem Value="Total_Consume_Amount|DESC" Text="按消费额" /><asp:ListItem Value="Total_Commision_Amount|DESC" Text="按提成额" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>员工编号</th><th>员工姓名</th><th>顾客消费总额</th><th>提成总额</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Employee_Code") %></td><td><%# Eval("Employee_Name") %></td><td><%# Eval("Total_Consume_Amount") %></td><td><%# Eval("Total_Commision_Amount") %></td><td><a href="employee_commision_detail_list.aspx?employeecode=<%# Eval("Employee_Code") %>">明细</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>

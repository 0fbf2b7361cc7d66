<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.member_pointbook_list"
    CodeBehind="member_pointbook_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        从<prn:TextBox ID="txtBeginDate" runat="server" />
        到<prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>时间</th><th>上期积分</th><th>发生积分</th><th>本期积分</th><th>摘要</th><th>门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Pre_Quantity") %></td><td><%# Eval("This_Quantity") %></td><td><%# Eval("After_Quantity") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Shop_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>

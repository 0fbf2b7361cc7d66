<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.query.gift_stocklist"
    CodeBehind="gift_stocklist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>礼品库存</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtShop')"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="项目名称" /><asp:ListItem Value="2" Text="项目代码" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>礼品代码</th><th>礼品名称</th><th>单位</th><th>库存数量</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Item_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Unit")) %></td><td><%# Eval("Stock_Count") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>

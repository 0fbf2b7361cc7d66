<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.query.chargeitem_salerank_list"
    CodeBehind="chargeitem_salerank_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目销售排行</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtShop')"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        分类 <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="TotalCharges|DESC" Text="金额（降序）" /><asp:ListItem Value="TotalCharges|ASC" Text="金额（升序）" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>项目代码</th><th>项目名称</th><th>单位</th><th>销售金额</th><th>销售数量</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Item_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Unit")) %></td><td><%# Eval("TotalCharges") %></td><td><%# Eval("TotalQuantity") %></td></tr></ItemTemplate><FooterTemplate></table><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>

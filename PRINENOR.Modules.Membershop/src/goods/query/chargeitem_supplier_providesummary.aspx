<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.query.chargeitem_supplier_providesummary"
    CodeBehind="chargeitem_supplier_providesummary.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>供应商供货汇总查询</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" />
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="TotalAmount|DESC" Text="供货金额 高→低" /><asp:ListItem Value="TotalAmount|ASC" Text="供货金额 低→高" /><asp:ListItem Value="TotalQuantity|DESC" Text="供货数量 多→少" /><asp:ListItem Value="TotalQuantity|ASC" Text="供货数量 少→多" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>供应商代码</th><th>供应商名称</th><th>供货数量</th><th>供货金额</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Supplier_Code") %></td><td><%# Eval("Supplier_Name") %></td><td><%# Eval("TotalQuantity") %></td><td><%# Eval("TotalAmount") %></td><td><a href="chargeitem_supplier_provideitems.aspx?issearch=1&supplierCode=<%# Eval("Supplier_Code") %>">供货商品</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
    </form>
</body>
</html>

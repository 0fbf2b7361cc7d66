<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.query.chargeitem_supplier_provideitems"
    CodeBehind="chargeitem_supplier_provideitems.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>单供应商供货商品分析</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        供应商 <prn:TextBox ID="txtSupplierName" runat="server" />
        <asp:HiddenField ID="txtSupplierName_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtSupplierName')"><option value="">供应商</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.Membershop.Core.Business.Basic.Supplier().GetDataList("Status='1'", "Supplier_Code ASC").Rows) if (r["Shop_Code"].ToString() == ShopCode) { %><option value="<%= r["Supplier_Code"] %>"><%= r["Supplier_Name"] %></option><% } %></select>
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" />
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="TotalAmount|DESC" Text="供货金额 高→低" /><asp:ListItem Value="TotalAmount|ASC" Text="供货金额 低→高" /><asp:ListItem Value="TotalQuantity|DESC" Text="供货数量 多→少" /><asp:ListItem Value="TotalQuantity|ASC" Text="供货数量 少→多" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>商品编码</th><th>商品名称</th><th>供货数量</th><th>供货金额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("TotalQuantity") %></td><td><%# Eval("TotalAmount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>

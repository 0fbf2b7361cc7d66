<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.stat.sale_analysis_itemsale_byday"
    CodeBehind="sale_analysis_itemsale_byday.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目销售（按日）</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        项目 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtItemName')"><option value="">项目</option><% foreach (System.Data.DataRow r in PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetDataList("Item_Code NOT IN ('00000','00001','00002')", "Item_Code ASC").Rows) if (r["Shop_Code"].ToString() == "000" || r["Shop_Code"].ToString() == ShopCode) { %><option value="<%= r["Item_Code"] %>"><%= r["Item_Name"] %></option><% } %></select>
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" />
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>日期</th><th>销售金额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("ChargeDate") %></td><td><%# Eval("TotalCharges") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>

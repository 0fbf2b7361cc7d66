<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.voucher.voucher_editlist"
    CodeBehind="voucher_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>代金券</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        代金券名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="创建日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>代金券代码</th><th>代金券名称</th><th>代金券面值</th><th>发行数量</th><th>分发数量</th><th>已用数量</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Voucher_Code") %>" /></td><td><%# Eval("Voucher_Code") %></td><td><%# Eval("Voucher_Name") %></td><td><%# Eval("Face_Value") %></td><td><%# Eval("Released_Quantity") %></td><td><%# Eval("Distributed_Quantity") %></td><td><%# Eval("Used_Quantity") %></td><td><a href="voucher_instances.aspx?vouchercode=<%# Eval("Voucher_Code") %>">券列表</a> <a href="voucher_release.aspx?vouchercode=<%# Eval("Voucher_Code") %>">增发</a> <a href="voucher_allocate.aspx?vouchercode=<%# Eval("Voucher_Code") %>">分配到门店</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="voucher_create_release.aspx">新建并发行</a> <a href="ShopVoucher_EditList.aspx">本店代金券</a> <a href="../sale/voucher_donate_editlist.aspx">代金券赠送</a>
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

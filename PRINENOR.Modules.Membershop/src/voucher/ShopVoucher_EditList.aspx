<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.voucher.shopvoucher_editlist"
    CodeBehind="ShopVoucher_EditList.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>本店代金券</title>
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
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>代金券代码</th><th>代金券名称</th><th>代金券面值</th><th>限最低消费金额</th><th>总数量</th><th>分发数量</th><th>已用数量</th><th>创建日期</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Voucher_Code") %>" /></td><td><%# Eval("Voucher_Code") %></td><td><%# Eval("Voucher_Name") %></td><td><%# Eval("Face_Value") %></td><td><%# Eval("Limit_MinConsumeAmount_PerBill") %></td><td><%# Eval("Got_Quantity") %></td><td><%# Eval("Distributed_Quantity") %></td><td><%# Eval("Used_Quantity") %></td><td><%# Eval("Create_Date") %></td><td><a href="ShopVoucher_Instances.aspx?vouchercode=<%# Eval("Voucher_Code") %>">本店券号</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="voucher_editlist.aspx">代金券列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

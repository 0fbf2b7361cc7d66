<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.goods.chargeitem_inbill_view"
    CodeBehind="chargeitem_inbill_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品入库单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        单号 <%= billInfo.Bill_No %>，类别 <%= billInfo.In_Class_Name %><br />
        供应商 <%= billInfo.Supplier_Name %>，金额 <%= billInfo.Bill_Amount.ToString("F2") %><br />
        制单 <%= billInfo.Register_Name %> <%= billInfo.Register_Date.ToString("yyyy-MM-dd HH:mm") %>，备注 <%= billInfo.Remark %>
        <table><tr><th>代码</th><th>名称</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th></tr><asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate></asp:Repeater></table>
        <asp:HiddenField ID="hfKey" runat="server" />
        <a href="chargeitem_in_editlist.aspx">入库单</a>
    </form>
</body>
</html>

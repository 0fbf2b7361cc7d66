<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_donate_detail"
    CodeBehind="gift_donate_detail.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品赠送明细</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>交易流水号</th><th>会员姓名</th><th>会员卡号</th><th>礼品编码</th><th>礼品名称</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th><th>赠送时间</th><th>操作员</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("BizNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>

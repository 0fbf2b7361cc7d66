<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.order_view"
    CodeBehind="order_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>订单详情</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <p><%= orderInfo == null ? "" : orderInfo.Order_No %> <%= orderInfo == null ? "" : orderInfo.Order_Costs.ToString() %> <%= orderInfo == null ? "" : PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(orderInfo.Order_Status) %></p>
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>代码</th><th>礼品</th><th>单位</th><th>分值</th><th>数量</th><th>积分</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><HeaderTemplate><table><tr><th>支付日期</th><th>支付方式</th><th>金额</th><th>说明</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Pay_Date") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table><tr><th>日期</th><th>操作人</th><th>操作</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        取消原因：<asp:DropDownList ID="ddlReason" runat="server" onchange="document.getElementById('reason').value = this.value"><asp:ListItem>不想要了</asp:ListItem><asp:ListItem>收货信息填写错误</asp:ListItem><asp:ListItem>其他原因</asp:ListItem></asp:DropDownList>
        <input type="hidden" id="reason" name="reason" value="不想要了" />
        <input type="button" value="取消订单" onclick="return postAct('orderCancel')" /> <input type="button" value="确认收货" onclick="return postAct('orderTake')" />
        <a href="myorder_list.aspx">我的订单</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.giftshop.order_view"
    CodeBehind="order_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <p><%= orderInfo == null ? "" : orderInfo.Order_No %> <%= orderInfo == null ? "" : orderInfo.Order_Costs.ToString("0") %>积分 <%= orderInfo == null ? "" : PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(orderInfo.Order_Status) %></p>
        <p><%= orderInfo == null ? "" : orderInfo.Customer_Name + " " + orderInfo.Customer_Mobile + " " + orderInfo.Province_Name + orderInfo.City_Name + orderInfo.District_Name + orderInfo.Address %></p>
        <asp:Repeater ID="rpOrderItems" runat="server"><HeaderTemplate><table><tr><th>代码</th><th>礼品</th><th>单位</th><th>分值</th><th>数量</th><th>积分</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:DropDownList ID="ddlReason" runat="server">
            <asp:ListItem>不想要了</asp:ListItem>
            <asp:ListItem>收货信息填写错误</asp:ListItem>
            <asp:ListItem>其他原因</asp:ListItem>
        </asp:DropDownList>
        <input type="button" value="取消订单" onclick="orderAct('orderCancel')" /> <input type="button" value="确认收货" onclick="orderAct('orderTake')" />
        <span id="actmsg"></span>
        <script type="text/javascript">
            function orderAct(a) {
                var x = new XMLHttpRequest();
                x.open('POST', pageName + '?act=' + a, true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { document.getElementById('actmsg').innerHTML = x.responseText.indexOf('ok') == 0 ? '已提交' : x.responseText.replace(/^01\|/, ''); };
                x.send('hfKey=' + document.getElementById('hfKey').value + '&reason=' + encodeURIComponent(document.getElementById('ddlReason').value));
            }
        </script>
    </form>
</body>
</html>

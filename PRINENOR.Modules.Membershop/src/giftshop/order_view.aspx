<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.order_view"
    CodeBehind="order_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商城订单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <% if (orderInfo != null) { %><div>订单号 <%= orderInfo.Order_No %>，状态 <%= PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(orderInfo.Order_Status) %>，会员 <%= orderInfo.Member_Name %>（<%= orderInfo.MemberID %>），积分 <%= orderInfo.Order_Costs %>，下单 <%= orderInfo.Create_Date.ToString("yyyy-MM-dd HH:mm") %></div>
        <div>收货人 <%= orderInfo.Customer_Name %> <%= orderInfo.Customer_Mobile %> <%= orderInfo.Province_Name %><%= orderInfo.City_Name %><%= orderInfo.District_Name %><%= orderInfo.Address %>；快递 <%= orderInfo.Express_Company_Name %> <%= orderInfo.TrackingNo %></div><% } %>
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate>订单礼品<table class="list"><tr><th>代码</th><th>礼品</th><th>单位</th><th>分值</th><th>数量</th><th>积分</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><HeaderTemplate>付款记录<table class="list"><tr><th>支付日期</th><th>支付方式</th><th>金额</th><th>说明</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Pay_Date") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate>处理记录<table class="list"><tr><th>日期</th><th>操作人</th><th>操作</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        快递公司 <asp:DropDownList ID="ddlExpressCompany" runat="server" />
        快递单号 <prn:TextBox ID="txtTrackingNo" runat="server" />
        取消原因 <asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem Value="会员要求取消" Text="会员要求取消" /><asp:ListItem Value="礼品缺货" Text="礼品缺货" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="hidden" name="expressCompanyCode" id="expressCompanyCode" /><input type="hidden" name="trackingNo" id="trackingNo" /><input type="hidden" name="reason" id="reason" />
        <input type="button" value="确认订单" onclick="return postAct('orderConfirm')" />
        <input type="button" value="发货" onclick="document.getElementById('expressCompanyCode').value = document.getElementById('ddlExpressCompany').value; document.getElementById('trackingNo').value = document.getElementById('txtTrackingNo').value; return postAct('orderShip')" />
        <input type="button" value="已提货" onclick="return postAct('orderTake')" />
        <input type="button" value="取消订单" onclick="document.getElementById('reason').value = document.getElementById('ddlReason').value; return postAct('orderCancel')" />
        <a href="order_print.aspx?orderID=<%= hfKey.Value %>">打印</a> <a href="order_editlist.aspx">订单列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

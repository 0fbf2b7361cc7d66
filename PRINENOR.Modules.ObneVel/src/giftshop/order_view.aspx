<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.giftshop.order_view"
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
        <div>订单号 <%= orderInfo.Order_No %>，状态 <%= PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(orderInfo.Order_Status) %>，会员 <%= orderInfo.Member_Name %>（<%= orderInfo.MemberID %>），积分 <%= orderInfo.Order_Costs %>，下单 <%= orderInfo.Create_Date.ToString("yyyy-MM-dd HH:mm") %></div>
        <div>收货人 <%= orderInfo.Customer_Name %> <%= orderInfo.Customer_Mobile %> <%= orderInfo.Province_Name %><%= orderInfo.City_Name %><%= orderInfo.District_Name %><%= orderInfo.Address %>；快递 <%= orderInfo.Express_Company_Name %> <%= orderInfo.TrackingNo %></div>
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>代码</td><td>礼品</td><td>单位</td><td>分值</td><td>数量</td><td>积分</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:F2}") %></td><td><%# Eval("Amount", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><HeaderTemplate><table><tr><td>支付日期</td><td>支付方式</td><td>金额</td><td>说明</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Pay_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table><tr><td>日期</td><td>操作人</td><td>操作</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        快递公司 <asp:DropDownList ID="ddlExpressCompany" runat="server" />
        运单号 <prn:TextBox ID="txtTrackingNo" runat="server" />
        取消原因 <asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem Value="会员要求取消" Text="会员要求取消" /><asp:ListItem Value="礼品缺货" Text="礼品缺货" /><asp:ListItem Value="其他" Text="其他" /></asp:DropDownList>
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="hidden" id="expressCompanyCode" name="expressCompanyCode" /><input type="hidden" id="trackingNo" name="trackingNo" /><input type="hidden" id="reason" name="reason" />
        <input type="button" value="确认订单" onclick="return orderAct('orderConfirm')" /> <input type="button" value="发货" onclick="return orderAct('orderShip')" /> <input type="button" value="已收货" onclick="return orderAct('orderTake')" /> <input type="button" value="取消订单" onclick="return orderAct('orderCancel')" />
        <div id="divResult"></div>
        <a href="order_editlist.aspx">商城订单</a>
        <script type="text/javascript">
            // The order's steps read the express company, tracking number and reason under these names.
            function orderAct(act) {
                document.getElementById('expressCompanyCode').value = document.getElementById('ddlExpressCompany').value;
                document.getElementById('trackingNo').value = document.getElementById('txtTrackingNo').value;
                document.getElementById('reason').value = document.getElementById('ddlReason').value;
                return postAct(act);
            }
        </script>
    </form>
</body>
</html>

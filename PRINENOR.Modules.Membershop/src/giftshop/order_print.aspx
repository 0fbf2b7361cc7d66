<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.order_print"
    CodeBehind="order_print.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <% if (orderInfo != null) { %><table class="form"><tr><td><%= orderInfo.Order_No %></td><td><%= orderInfo.Order_Status %></td><td><%= orderInfo.MemberID %></td><td><%= orderInfo.Member_Name %></td><td><%= orderInfo.Order_Costs %></td><td><%= orderInfo.Customer_Name %></td><td><%= orderInfo.Customer_Mobile %></td><td><%= orderInfo.Province_Name %><%= orderInfo.City_Name %><%= orderInfo.District_Name %><%= orderInfo.Address %></td><td><%= orderInfo.Express_Company_Name %></td><td><%= orderInfo.TrackingNo %></td><td><%= orderInfo.Create_Date %></td></tr></table><% } %>
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>代码</th><th>礼品</th><th>单位</th><th>分值</th><th>数量</th><th>积分</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>

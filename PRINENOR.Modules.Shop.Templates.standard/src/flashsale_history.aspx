<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.flashsale_history" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>往期抢购</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Repeater ID="rpActivities" runat="server">
        <HeaderTemplate><table width="100%"><tr><th>活动</th><th>抢购价</th><th>开始</th><th>结束</th><th>已抢</th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><a href="flashsale_view.aspx?activityID=<%# Eval("Activity_ID") %>"><%# Eval("Activity_Name").ToString() == "" ? "限时抢购" : Eval("Activity_Name") %></a></td>
                <td><%# Eval("Price") %></td>
                <td><%# Eval("Activity_Begin_Date", "{0:yyyy-MM-dd HH:mm}") %></td>
                <td><%# Eval("Activity_End_Date", "{0:yyyy-MM-dd HH:mm}") %></td>
                <td><%# Eval("Ordered_Quantity") %>/<%# Eval("Total_Quantity") %></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <asp:Label ID="lblHidden" runat="server"></asp:Label>
    <div><%= PageInfo %></div>
    </form>
</body>
</html>

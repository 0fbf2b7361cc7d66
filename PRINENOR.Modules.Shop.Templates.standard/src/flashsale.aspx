<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.flashsale"
    CodeBehind="flashsale.aspx.cs" %>
<%@ Register Src="usercontrols/library/ControlBase/Ads_TopX_List.ascx" TagName="Ads_TopX_List" TagPrefix="uc" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:Ads_TopX_List ID="ads_mainBanner" runat="server" />
        <asp:Repeater ID="rpActivities" runat="server"><ItemTemplate>
                <div class="activity"><a href="flashsale_view.aspx?activityID=<%# Eval("Activity_ID") %>"><%# Eval("Activity_Name").ToString() == "" ? "限时抢购" : Eval("Activity_Name") %></a>
                    <span class="price">￥<%# Eval("Price", "{0:F2}") %></span>
                    <span><%# Eval("Activity_Begin_Date", "{0:yyyy-MM-dd HH:mm}") %> - <%# Eval("Activity_End_Date", "{0:yyyy-MM-dd HH:mm}") %></span></div>
            </ItemTemplate></asp:Repeater>
        <a href="flashsale_history.aspx">往期抢购</a>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
</body>
</html>

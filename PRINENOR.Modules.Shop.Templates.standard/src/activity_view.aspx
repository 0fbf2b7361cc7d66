<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.activity_view"
    CodeBehind="activity_view.aspx.cs" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title><%= activityInfo.Activity_Name %></title>
</head>
<body>
    <form id="form1" runat="server">
        <h1 class="activityName"><%= activityInfo.Activity_Name %></h1>
        <div>活动类型：<%= PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityTypeConverter.Convert_Value_ToText(activityInfo.Activity_Type) %></div>
        <div>活动时间：<%= activityInfo.Activity_Begin_Date.ToString("yyyy-MM-dd HH:mm") %> - <%= activityInfo.Activity_End_Date.ToString("yyyy-MM-dd HH:mm") %></div>
        <% if (activityInfo.Activity_Type == PRINENOR.Modules.Shop.Core.Enums.Activity.ActivityType.MEBY) { %><div>订单满 ￥<%= activityInfo.Limit_Min_Order_Amount.ToString("F2") %> 包邮</div><% } %>
        <% foreach (var rule in activityInfo.MEDZRules) { %><div class="rule">订单满 ￥<%= rule.Order_Amount.ToString("F2") %> 打 <%= rule.Discount_Rate.ToString("0.##") %> 折</div><% } %>
        <% foreach (var rule in activityInfo.PFDZRules) { %><div class="rule">购买满 <%= rule.Buy_Quantity %> 件 打 <%= rule.Discount_Rate.ToString("0.##") %> 折</div><% } %>
        <div class="activityDesc"><%= activityInfo.Activity_Desc %></div>
        <a href="product_promotional.aspx">促销商品</a>
    </form>
</body>
</html>

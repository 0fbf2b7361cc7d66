<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Flashsale_Activity_TopX_List" CodeBehind="Flashsale_Activity_TopX_List.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server">
    <HeaderTemplate><ul class="flashsaleList"></HeaderTemplate>
    <ItemTemplate><li><a href="<%# DetailPage %>?activityID=<%# Eval("Activity_ID") %>" target="<%# Target %>"><%# Eval("Activity_Name").ToString() == "" ? "限时抢购" : Eval("Activity_Name") %></a> <span class="price">￥<%# Eval("Price", "{0:F2}") %></span> <span><%# Eval("Activity_Begin_Date", "{0:yyyy-MM-dd HH:mm}") %> - <%# Eval("Activity_End_Date", "{0:yyyy-MM-dd HH:mm}") %></span></li></ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>

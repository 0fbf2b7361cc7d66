<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.myaccount"
    CodeBehind="myaccount.aspx.cs" MasterPageFile="~/mycenter/masterPage1.master" %>
<%@ Register Src="myaccount_nav.ascx" TagName="myaccount_nav" TagPrefix="uc" %>
<asp:Content ContentPlaceHolderID="pageTitle" runat="server">我的账户</asp:Content>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
    <asp:Label ID="lblFormTitle" runat="server" Text="我的账户" />
    <uc:myaccount_nav ID="myaccount_nav1" runat="server" />
    <div class="account">
        账户余额：<span class="balance"><%= memberInfo.Account_Balance.ToString("F2") %></span>
        账户积分：<span class="points"><%= memberInfo.Account_Points %></span>
    </div>
</asp:Content>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.datasrc.get_memberlist"
    CodeBehind="get_memberlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>选择会员</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        会员状态 <asp:DropDownList ID="ddlMemberStatus" runat="server" OnSelectedIndexChanged="ddlMemberStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员卡号" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="会员姓名" /></asp:DropDownList>
        关键字 关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>会员卡号</th><th>会员姓名</th><th>性别</th><th>手机号</th><th>会员级别</th><th>余额</th><th>积分</th><th>状态</th><th>门店</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Member_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Sex")) %></td><td><%# HttpUtility.HtmlEncode(Eval("MobileNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Level_Name")) %></td><td><%# Eval("Account_Balance", "{0:F2}") %></td><td><%# Eval("Account_Points") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.MemberStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("MemberID") %>" /></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>

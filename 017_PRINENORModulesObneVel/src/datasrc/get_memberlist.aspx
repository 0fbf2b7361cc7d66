<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.datasrc.get_memberlist"
    CodeBehind="ObneVel.datasrc_get_memberlist.cs" %>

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
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("MemberID") %>" /></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.datasrc.get_memberlist"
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
        <asp:DropDownList ID="ddlMemberStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMemberStatus_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员卡号" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="会员姓名" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"><tr><td>会员ID</td><td>姓名</td><td>卡号</td><td>手机号</td><td>级别</td><td></td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Level_Name") %></td><td><a href="javascript:selectMember('<%# HttpUtility.JavaScriptStringEncode(Eval("MemberID").ToString()) %>','<%# HttpUtility.JavaScriptStringEncode(Eval("Member_Name").ToString()) %>','<%# HttpUtility.JavaScriptStringEncode(Eval("CardNo").ToString()) %>');">选择</a></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <script type="text/javascript">
            function selectMember(memberID, memberName, cardNo) {
                var callback = '<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["callback"]) %>';
                var target = window.opener || window.parent;
                if (callback && target && target[callback]) { target[callback](memberID, memberName, cardNo); }
                if (window.opener) { window.close(); }
            }
        </script>
    </form>
</body>
</html>

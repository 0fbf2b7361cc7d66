<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_editlist"
    CodeBehind="member_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员列表</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <a href="member_register.aspx">新会员登记</a> <a href="member_import.aspx">会员导入</a> <a href="member_managelog_editlist.aspx">会员管理日志</a><br />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <br />会员状态 <asp:DropDownList ID="ddlMemberStatus" runat="server" OnSelectedIndexChanged="ddlMemberStatus_SelectedIndexChanged" AutoPostBack="true" />
        会员级别 <asp:DropDownList ID="ddlMemberLevel" runat="server" OnSelectedIndexChanged="ddlMemberLevel_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员卡号" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="会员ID" /><asp:ListItem Value="5" Text="出生日期" /><asp:ListItem Value="6" Text="操作员" /><asp:ListItem Value="7" Text="推荐人ID" /><asp:ListItem Value="8" Text="客户经理" /><asp:ListItem Value="9" Text="办理门店" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="办卡日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        账户余额 <asp:DropDownList ID="ddlAccountBalanceOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList>
        <prn:TextBox ID="txtAccountBalance" runat="server" />
        积分 <asp:DropDownList ID="ddlPointOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList>
        <prn:TextBox ID="txtPoints" runat="server" />
        <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="MemberID|DESC" Text="按办卡先后（新→旧）" /><asp:ListItem Value="MemberID|ASC" Text="按办卡先后（旧→新）" /><asp:ListItem Value="Account_Balance|DESC" Text="按账户余额" /><asp:ListItem Value="Account_Points|DESC" Text="按积分" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>会员ID</th><th>会员卡号</th><th>会员姓名</th><th>手机号</th><th>会员级别</th><th>账户余额</th><th>账户积分</th><th>办卡日期</th><th>客户经理</th><th>办理门店</th><th>会员状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("MemberID")) %></td><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Member_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("MobileNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Level_Name")) %></td><td><%# Eval("Account_Balance") %></td><td><%# Eval("Account_Points") %></td><td><%# Eval("Create_Date") %></td><td><%# HttpUtility.HtmlEncode(Eval("Salesman_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.MemberStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("MemberID") %>" /> <a href="member_modify.aspx?memberid=<%# Eval("MemberID") %>">修改</a> <a href="member_change_level.aspx?memberid=<%# Eval("MemberID") %>&amp;levelcode=<%# Eval("Level_Code") %>">调级</a> <a href="member_freeze.aspx?memberid=<%# Eval("MemberID") %>">挂失</a> <a href="member_unfreeze.aspx?memberid=<%# Eval("MemberID") %>">解挂</a> <a href="member_change_cardno.aspx?memberid=<%# Eval("MemberID") %>&amp;cardno=<%# HttpUtility.UrlEncode(System.Convert.ToString(Eval("CardNo"))) %>">换卡</a> <a href="member_reset_password.aspx?memberid=<%# Eval("MemberID") %>">重置密码</a> <a href="member_change_introducer.aspx?memberid=<%# Eval("MemberID") %>">变更推荐人</a> <a href="member_change_salesman.aspx?memberid=<%# Eval("MemberID") %>&amp;cardno=<%# HttpUtility.UrlEncode(System.Convert.ToString(Eval("CardNo"))) %>">变更客户经理</a> <a href="member_account_correct.aspx?memberid=<%# Eval("MemberID") %>">账户校正</a> <a href="memberinfo/member_basicinfo.aspx?memberid=<%# Eval("MemberID") %>">详细</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>

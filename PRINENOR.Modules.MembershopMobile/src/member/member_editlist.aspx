<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.member.member_editlist"
    CodeBehind="member_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员查询</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        关键词（姓名、手机号、会员号） <prn:TextBox ID="txtKeywords" runat="server" /><br />
        办理日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~ <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1&keywords=' + encodeURIComponent(txtKeywords.value) + '&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" Visible="false" />
        <div id="noteBar" runat="server"></div>
        余额合计 <%= TotalAccountBalance.ToString("F2") %>
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><a href="member_info.aspx?memberID=<%# Eval("MemberID") %>"><%# Eval("MemberID") %></a></td><td><%# Eval("Member_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Level_Name") %></td><td><%# Eval("Account_Balance") %></td><td><%# Eval("Shop_Name") %></td><td><a href="member_modify.aspx?MemberID=<%# Eval("MemberID") %>">修改</a></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:HiddenField ID="hfOrderBy" runat="server" />
        <input type="hidden" name="rdCnt" value="<%= hfRdCnt.Value %>" />
        <input type="hidden" name="pageSize" value="<%= hfPageSize.Value %>" />
        <input type="hidden" name="sqlCondition" value="<%= HttpUtility.HtmlAttributeEncode(hfSQLCondition.Value) %>" />
        <input type="hidden" name="customArgs" value="<%= HttpUtility.HtmlAttributeEncode(hfCustomArgs.Value) %>" />
        共 <%= hfRdCnt.Value %> 条，<%= hfPageCnt.Value %> 页　第 <input type="text" name="pageIndex" value="1" size="3" /> 页
        <input type="button" value="翻页" onclick="return postAct('PageTo')" />
        <table><thead><tr><th>会员号</th><th>姓名</th><th>手机号</th><th>卡号</th><th>级别</th><th>余额</th><th>门店</th><th></th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="member_create.aspx">会员办理</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>

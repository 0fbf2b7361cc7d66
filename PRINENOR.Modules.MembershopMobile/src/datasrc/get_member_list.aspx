<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.datasrc.get_member_list"
    CodeBehind="get_member_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtKeywords" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Level_Name") %></td><td><%# Eval("Account_Balance") %></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <div id="noteBar" runat="server"></div>
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" />
        <asp:HiddenField ID="hfOrderBy" runat="server" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.pointcard.charge_by_free_editlist"
    CodeBehind="charge_by_free_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtKeywords" runat="server" />
        <asp:Repeater ID="myRepeater" runat="server"><ItemTemplate><tr><td><%# Eval("BizNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("MemberID") %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Charge_Date") %></td><td><a href="charge_cx.aspx?bizNo=<%# Eval("BizNo") %>">撤销</a></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:DropDownList ID="ddlPointCards" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" />
    </form>
</body>
</html>

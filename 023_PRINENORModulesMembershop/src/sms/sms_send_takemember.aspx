<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.sms_send_takemember"
    CodeBehind="sms_send_takemember.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlMemberStatus" runat="server" OnSelectedIndexChanged="ddlMemberStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlMemberLevel" runat="server" OnSelectedIndexChanged="ddlMemberLevel_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:DropDownList ID="ddlAccountBalanceOperator" runat="server" />
        <prn:TextBox ID="txtAccountBalance" runat="server" />
        <asp:DropDownList ID="ddlPointOperator" runat="server" />
        <prn:TextBox ID="txtPoints" runat="server" />
        <asp:DropDownList ID="ddlTotalConsumeAmountOperator" runat="server" />
        <prn:TextBox ID="txtTotalConsumeAmount" runat="server" />
        <asp:DropDownList ID="ddlTotalChargeAmountOperator" runat="server" />
        <prn:TextBox ID="txtTotalChargeAmount" runat="server" />
        <asp:DropDownList ID="ddlTotalPointCardChargeAmountOperator" runat="server" />
        <prn:TextBox ID="txtTotalPointCardChargeAmount" runat="server" />
        <asp:DropDownList ID="ddlTotalChargeCountOperator" runat="server" />
        <prn:TextBox ID="txtTotalChargeCount" runat="server" />
        <asp:DropDownList ID="ddlTotalConsumeCountOperator" runat="server" />
        <prn:TextBox ID="txtTotalConsumeCount" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("MemberID") %>" /></td><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Sex") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Level_Name") %></td><td><%# Eval("Account_Balance") %></td><td><%# Eval("Account_Points") %></td><td><%# Eval("Create_Date") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:RadioButtonList ID="rbnTakeOption" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfOrderBy" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfMemberIDStorage" runat="server" />
    </form>
</body>
</html>

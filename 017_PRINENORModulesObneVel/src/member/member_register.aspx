<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_register"
    CodeBehind="member_register.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <prn:TextBox ID="txtCardNo" runat="server" />
        <prn:TextBox ID="txtName" runat="server" />
        <prn:TextBox ID="txtBirthDate" runat="server" />
        <prn:TextBox ID="txtMobileNo" runat="server" />
        <prn:TextBox ID="txtWeixinNo" runat="server" />
        <prn:TextBox ID="txtEmail" runat="server" />
        <prn:TextBox ID="txtLevel" runat="server" />
        <prn:TextBox ID="txtIDCardNo" runat="server" />
        <prn:TextBox ID="txtPhoto" runat="server" />
        <prn:TextBox ID="txtAddress" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <asp:HiddenField ID="txtLevel_hiddenValue" runat="server" />
        <asp:DropDownList ID="ddlSex" runat="server" />
        <asp:TextBox ID="txtIntroducerName" runat="server" />
        <asp:TextBox ID="txtSalesmanName" runat="server" />
        <asp:HiddenField ID="hfSalesmanCode" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfIntroducerID" runat="server" />
    </form>
</body>
</html>

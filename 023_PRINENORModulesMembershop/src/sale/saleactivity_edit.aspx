<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_edit"
    CodeBehind="saleactivity_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <asp:DropDownList ID="ddlBizType" runat="server" />
        <prn:TextBox ID="txtActivityName" runat="server" />
        <asp:DropDownList ID="ddlLimitCustomerType" runat="server" />
        <asp:Repeater ID="rpMemberLevel" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <prn:TextBox ID="txtActivityDesc" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>

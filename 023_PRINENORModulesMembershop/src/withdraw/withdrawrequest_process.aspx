<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.withdraw.withdrawrequest_process"
    CodeBehind="withdrawrequest_process.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <prn:TextBox ID="txtReason" runat="server" />
    </form>
</body>
</html>

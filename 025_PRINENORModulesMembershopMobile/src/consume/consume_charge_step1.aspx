<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_step1"
    CodeBehind="consume_charge_step1.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:RadioButtonList ID="rblChargeType" runat="server" />
        <prn:TextBox ID="txtMobileNo" runat="server" />
        <script type="text/javascript">var wxConfig = <%= configString %>;</script>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.dayaccount_cx"
    CodeBehind="dayaccount_cx.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>dayaccount_cx</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        单号 <prn:TextBox ID="txtBizNo" runat="server" />
        <asp:Label ID="lblSettleAccountDateTime" runat="server" />
        <asp:Label ID="lblOperatorName" runat="server" />
        <asp:Label ID="lblChargeAmount" runat="server" />
        <asp:Label ID="lblRefundAmount" runat="server" />
        <asp:Label ID="lblDiscountAmount" runat="server" />
        <asp:Label ID="lblTxAmount" runat="server" />
        <asp:Label ID="lblYjAmount" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" value="撤销" onclick="return postAct('transCX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

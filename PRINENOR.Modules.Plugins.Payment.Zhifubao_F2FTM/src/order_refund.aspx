<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.order_refund"
    CodeBehind="order_refund.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        退款金额：<prn:TextBox ID="WIDrefund_amount" runat="server" />
        <asp:HiddenField ID="hfChargeID" runat="server" />
        <asp:HiddenField ID="hfBizType" runat="server" />
        <asp:HiddenField ID="hfPayonlineOrderNo" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" id="btnSave" value="提交退款" onclick="return postActState('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

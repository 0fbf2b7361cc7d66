<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.withdraw.withdrawrequest_process"
    CodeBehind="withdrawrequest_process.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>处理提现申请</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        原因 <prn:TextBox ID="txtReason" runat="server" />
        <input type="button" value="通过" onclick="return postAct('approve')" />
        <input type="button" value="拒绝" onclick="return postAct('refuse')" />
        <a href="withdrawrequest_editlist.aspx">提现申请</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

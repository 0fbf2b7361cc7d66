<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.config"
    CodeBehind="config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        合作身份者ID：<prn:TextBox ID="txtPartner" runat="server" />
        收款支付宝用户ID：<prn:TextBox ID="txtSellerID" runat="server" />
        收款支付宝账号：<prn:TextBox ID="txtSellerAccountNo" runat="server" />
        MD5密钥：<prn:TextBox ID="txtMD5Key" runat="server" />
        异步通知地址：<prn:TextBox ID="txtNotifyURL" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" id="btnSave" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

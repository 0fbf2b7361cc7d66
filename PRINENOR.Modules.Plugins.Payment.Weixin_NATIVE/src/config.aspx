<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.config"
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
        公众号AppID：<prn:TextBox ID="txtAppID" runat="server" />
        公众号AppSecret：<prn:TextBox ID="txtAppSecret" runat="server" />
        商户号：<prn:TextBox ID="txtMerchantID" runat="server" />
        API密钥：<prn:TextBox ID="txtAPIKey" runat="server" />
        证书路径：<prn:TextBox ID="txtSSLCertPath" runat="server" />
        证书密码：<prn:TextBox ID="txtSSLCertPassword" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" id="btnSave" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

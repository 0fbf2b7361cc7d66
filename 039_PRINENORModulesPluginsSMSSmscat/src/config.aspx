<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.SMS.Smscat.config"
    CodeBehind="config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <prn:TextBox ID="txtSignature" runat="server" />
        <asp:RadioButtonList ID="rblSignaturePosition" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal">
            <asp:ListItem Value="1" Text="签名在前" />
            <asp:ListItem Value="2" Text="签名在后" />
        </asp:RadioButtonList>
        <prn:TextBox ID="txt_MEMBER_CHANGECARD_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_FREEZE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_UNFREEZE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_WALLETCHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_WALLETWITHDRAW_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUMECHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_CHARGEITEM_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_GIFT_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_POINT_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_VOUCHER_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_GIFTEXCHANGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_SERVICEEXPIRE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_REG_VERIFICATIONCODE_MSG" runat="server" />
        <input type="submit" value="保存" formaction="config.aspx?act=save" />
    </form>
</body>
</html>

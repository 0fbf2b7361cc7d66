<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.SMS.Aliyun.config"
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
        <prn:TextBox ID="txtAccessKeyId" runat="server" />
        <prn:TextBox ID="txtAccessKeySecret" runat="server" />
        <prn:TextBox ID="txtSignature" runat="server" />
        <prn:TextBox ID="txt_MEMBER_CHANGECARD_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_MEMBER_FREEZE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_FREEZE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_MEMBER_UNFREEZE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_WALLETCHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_WALLETCHARGE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_WALLETWITHDRAW_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_WALLETWITHDRAW_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_CONSUMECHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUMECHARGE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_DONATE_CHARGEITEM_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_DONATE_GIFT_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_GIFT_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_DONATE_POINT_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_POINT_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_DONATE_VOUCHER_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_DONATE_VOUCHER_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_GIFTEXCHANGE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_GIFTEXCHANGE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_SERVICEEXPIRE_NOTIFICATION_MSG" runat="server" />
        <prn:TextBox ID="txt_SERVICEEXPIRE_NOTIFICATION_TemplateID" runat="server" />
        <prn:TextBox ID="txt_MEMBER_REG_VERIFICATIONCODE_MSG" runat="server" />
        <prn:TextBox ID="txt_MEMBER_REG_VERIFICATIONCODE_TemplateID" runat="server" />
        <input type="submit" value="保存" formaction="config.aspx?act=save" />
    </form>
</body>
</html>

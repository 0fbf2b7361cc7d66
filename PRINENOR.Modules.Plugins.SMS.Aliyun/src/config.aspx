<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.SMS.Aliyun.config"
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
        <br />AccessKeyId：<prn:TextBox ID="txtAccessKeyId" runat="server" />
        <br />AccessKeySecret：<prn:TextBox ID="txtAccessKeySecret" runat="server" />
        <br />短信签名：<prn:TextBox ID="txtSignature" runat="server" />
        <br />会员补卡通知短信：<prn:TextBox ID="txt_MEMBER_CHANGECARD_NOTIFICATION_MSG" runat="server" />
        <br />会员补卡通知短信模板ID：<prn:TextBox ID="txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID" runat="server" />
        <br />会员级别变更通知短信：<prn:TextBox ID="txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG" runat="server" />
        <br />会员级别变更通知短信模板ID：<prn:TextBox ID="txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID" runat="server" />
        <br />会员升级通知短信：<prn:TextBox ID="txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG" runat="server" />
        <br />会员升级通知短信模板ID：<prn:TextBox ID="txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID" runat="server" />
        <br />会员卡挂失通知短信：<prn:TextBox ID="txt_MEMBER_FREEZE_NOTIFICATION_MSG" runat="server" />
        <br />会员卡挂失通知短信模板ID：<prn:TextBox ID="txt_MEMBER_FREEZE_NOTIFICATION_TemplateID" runat="server" />
        <br />会员卡取消挂失通知短信：<prn:TextBox ID="txt_MEMBER_UNFREEZE_NOTIFICATION_MSG" runat="server" />
        <br />会员卡取消挂失通知短信模板ID：<prn:TextBox ID="txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID" runat="server" />
        <br />会员充值通知短信：<prn:TextBox ID="txt_WALLETCHARGE_NOTIFICATION_MSG" runat="server" />
        <br />会员充值通知短信模板ID：<prn:TextBox ID="txt_WALLETCHARGE_NOTIFICATION_TemplateID" runat="server" />
        <br />会员提现通知短信：<prn:TextBox ID="txt_WALLETWITHDRAW_NOTIFICATION_MSG" runat="server" />
        <br />会员提现通知短信模板ID：<prn:TextBox ID="txt_WALLETWITHDRAW_NOTIFICATION_TemplateID" runat="server" />
        <br />普通消费通知短信：<prn:TextBox ID="txt_CONSUMECHARGE_NOTIFICATION_MSG" runat="server" />
        <br />普通消费通知短信模板ID：<prn:TextBox ID="txt_CONSUMECHARGE_NOTIFICATION_TemplateID" runat="server" />
        <br />计次卡划次消费通知短信：<prn:TextBox ID="txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG" runat="server" />
        <br />计次卡划次消费通知短信模板ID：<prn:TextBox ID="txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID" runat="server" />
        <br />普通划次消费通知短信：<prn:TextBox ID="txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG" runat="server" />
        <br />普通划次消费通知短信模板ID：<prn:TextBox ID="txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID" runat="server" />
        <br />快速消费/收银通知短信：<prn:TextBox ID="txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG" runat="server" />
        <br />快速消费/收银通知短信模板ID：<prn:TextBox ID="txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID" runat="server" />
        <br />赠送商品/服务项目通知短信：<prn:TextBox ID="txt_DONATE_CHARGEITEM_NOTIFICATION_MSG" runat="server" />
        <br />赠送商品/服务项目通知短信模板ID：<prn:TextBox ID="txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID" runat="server" />
        <br />赠送礼品通知短信：<prn:TextBox ID="txt_DONATE_GIFT_NOTIFICATION_MSG" runat="server" />
        <br />赠送礼品通知短信模板ID：<prn:TextBox ID="txt_DONATE_GIFT_NOTIFICATION_TemplateID" runat="server" />
        <br />赠送积分通知短信：<prn:TextBox ID="txt_DONATE_POINT_NOTIFICATION_MSG" runat="server" />
        <br />赠送积分通知短信模板ID：<prn:TextBox ID="txt_DONATE_POINT_NOTIFICATION_TemplateID" runat="server" />
        <br />赠送代金券通知短信：<prn:TextBox ID="txt_DONATE_VOUCHER_NOTIFICATION_MSG" runat="server" />
        <br />赠送代金券通知短信模板ID：<prn:TextBox ID="txt_DONATE_VOUCHER_NOTIFICATION_TemplateID" runat="server" />
        <br />礼品兑换通知短信：<prn:TextBox ID="txt_GIFTEXCHANGE_NOTIFICATION_MSG" runat="server" />
        <br />礼品兑换通知短信模板ID：<prn:TextBox ID="txt_GIFTEXCHANGE_NOTIFICATION_TemplateID" runat="server" />
        <br />售后服务到期通知短信：<prn:TextBox ID="txt_SERVICEEXPIRE_NOTIFICATION_MSG" runat="server" />
        <br />售后服务到期通知短信模板ID：<prn:TextBox ID="txt_SERVICEEXPIRE_NOTIFICATION_TemplateID" runat="server" />
        <br />会员注册短信验证码短信：<prn:TextBox ID="txt_MEMBER_REG_VERIFICATIONCODE_MSG" runat="server" />
        <br />会员注册短信验证码短信模板ID：<prn:TextBox ID="txt_MEMBER_REG_VERIFICATIONCODE_TemplateID" runat="server" />
        <br /><input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

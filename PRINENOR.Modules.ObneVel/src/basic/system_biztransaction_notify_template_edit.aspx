<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.system_biztransaction_notify_template_edit"
    CodeBehind="system_biztransaction_notify_template_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>业务通知模板</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <br />换卡通知 <prn:TextBox ID="txt_MEMBER_CHANGECARD_NOTIFICATION_MSG" runat="server" />
        <br />级别变更通知 <prn:TextBox ID="txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG" runat="server" />
        <br />挂失通知 <prn:TextBox ID="txt_MEMBER_FREEZE_NOTIFICATION_MSG" runat="server" />
        <br />解挂通知 <prn:TextBox ID="txt_MEMBER_UNFREEZE_NOTIFICATION_MSG" runat="server" />
        <br />充值通知 <prn:TextBox ID="txt_WALLETCHARGE_NOTIFICATION_MSG" runat="server" />
        <br />提现通知 <prn:TextBox ID="txt_WALLETWITHDRAW_NOTIFICATION_MSG" runat="server" />
        <br />消费通知 <prn:TextBox ID="txt_CONSUMECHARGE_NOTIFICATION_MSG" runat="server" />
        <br />计次卡消费通知 <prn:TextBox ID="txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG" runat="server" />
        <br />赠品划次通知 <prn:TextBox ID="txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG" runat="server" />
        <br />快速消费通知 <prn:TextBox ID="txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG" runat="server" />
        <br />赠送项目通知 <prn:TextBox ID="txt_DONATE_CHARGEITEM_NOTIFICATION_MSG" runat="server" />
        <br />赠送礼品通知 <prn:TextBox ID="txt_DONATE_GIFT_NOTIFICATION_MSG" runat="server" />
        <br />赠送积分通知 <prn:TextBox ID="txt_DONATE_POINT_NOTIFICATION_MSG" runat="server" />
        <br />赠送代金券通知 <prn:TextBox ID="txt_DONATE_VOUCHER_NOTIFICATION_MSG" runat="server" />
        <br />礼品兑换通知 <prn:TextBox ID="txt_GIFTEXCHANGE_NOTIFICATION_MSG" runat="server" />
        <br /><input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

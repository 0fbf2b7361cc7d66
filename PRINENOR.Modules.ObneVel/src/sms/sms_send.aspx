<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sms.sms_send"
    CodeBehind="sms_send.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>发送短信</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="/modules/membershop/sms/sms_send_takemember.aspx" target="_blank">选择发送对象（会员）</a>
        <br />发送目的 <asp:DropDownList ID="ddlSendReason" runat="server" />
        <br />短信内容 <prn:TextBox ID="txtContent" runat="server" />
         <asp:Label ID="lblContentLength" runat="server" />
        <br />发送方式 <asp:RadioButtonList ID="rbnSendOption" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="立即发送" Selected="True" /><asp:ListItem Value="2" Text="定时发送" /></asp:RadioButtonList>
        定时发送时间 <prn:TextBox ID="txtPlanningSendDate" runat="server" />
        <br />保存为模板 <asp:CheckBox ID="ckbSaveTemplate" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br /><input type="button" value="发送" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

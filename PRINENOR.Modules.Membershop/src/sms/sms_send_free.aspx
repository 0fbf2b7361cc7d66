<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.sms_send_free"
    CodeBehind="sms_send_free.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>sms_send_free</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        手机号（多个用 | 分隔） <prn:TextBox ID="txtMobileNo" runat="server" />
        模板ID <prn:TextBox ID="txtTemplateID" runat="server" />
        发送原因 <asp:DropDownList ID="ddlSendReason" runat="server" />
        内容 <prn:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Columns="60" Rows="4" />
        <asp:Label ID="lblContentLength" runat="server" />
        发送选项 <asp:RadioButtonList ID="rbnSendOption" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="立即发送" Selected="True" /><asp:ListItem Value="2" Text="定时发送" /></asp:RadioButtonList>
        计划发送时间 <prn:TextBox ID="txtPlanningSendDate" runat="server" />
        保存为模板 <asp:CheckBox ID="ckbSaveTemplate" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceID" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceName" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceSendPageURL" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceSendType" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="发送" onclick="return smsAct('add')" />
        <a href="sms_send.aspx">发送给会员</a> <a href="sms_send_editlist.aspx">短信发送记录</a>
        <script type="text/javascript">
            // after the send is saved, the SMS plugin in use sends it: its send page (hfSMSInterfaceSendPageURL) with the content
            function smsAct(act) {
                var page = document.getElementById('hfSMSInterfaceSendPageURL').value, content = document.getElementById('txtContent').value;
                return postAct(act, function () {
                    if (!page) { showResult('操作成功'); return; }
                    var s = new XMLHttpRequest();
                    s.open('GET', page + '?content=' + encodeURIComponent(content), true);
                    s.onload = function () { var t = s.responseText.replace(/<[^>]*>/g, '').replace(/^\s+|\s+$/g, ''); showResult('操作成功' + (t ? '：' + t.substring(0, 200) : '')); };
                    s.send();
                });
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>

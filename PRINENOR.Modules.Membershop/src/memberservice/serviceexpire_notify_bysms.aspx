<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_bysms"
    CodeBehind="serviceexpire_notify_bysms.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>短信提醒</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        到期日期 <asp:DropDownList ID="ddlServiceExpireDate" runat="server"><asp:ListItem Value="" Text="到期日期" /></asp:DropDownList>
        到期日从 <prn:TextBox ID="txtServiceExpireBeginDate" runat="server" />
        到 <prn:TextBox ID="txtServiceExpireEndDate" runat="server" />
        提醒次数 <asp:DropDownList ID="ddlNotifyTimesOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList>
        提醒次数 <prn:TextBox ID="txtNotifyTimes" runat="server" />
        内容 <prn:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Columns="60" Rows="4" />
        <asp:Label ID="lblContentLength" runat="server" />
        发送选项 <asp:RadioButtonList ID="rbnSendOption" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="立即发送" Selected="True" /><asp:ListItem Value="2" Text="定时发送" /></asp:RadioButtonList>
        计划发送时间 <prn:TextBox ID="txtPlanningSendDate" runat="server" />
        保存为模板 <asp:CheckBox ID="ckbSaveTemplate" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceID" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceName" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceNotifyPageURL" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceSendPageURL" runat="server" />
        <asp:HiddenField ID="hfSMSInterfaceSendType" runat="server" />
        <asp:HiddenField ID="hfTemplateKey" runat="server" />
        <asp:HiddenField ID="hfTemplateID" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="统计人数" onclick="return sendAct('getobjectcount')" /> <input type="button" value="发送" onclick="return sendAct('add')" /> <a href="serviceexpire_notify_bysms_logs.aspx">短信提醒记录</a>
        <script type="text/javascript">
            // the cards' expiry range and reminder count go in the query, where the code reads them
            function sendAct(act) {
                var v = function (id) { return encodeURIComponent(document.getElementById(id).value); };
                history.replaceState(null, '', location.pathname + '?expirebegindate=' + v('txtServiceExpireBeginDate') + '&expireenddate=' + v('txtServiceExpireEndDate') + '&mathoperator=' + v('ddlNotifyTimesOperator') + '&notifytimes=' + v('txtNotifyTimes'));
                if (act == 'add') return smsAct(act);
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + location.search + '&act=' + act, true);
                xhr.onload = function () { showResult(/^\d+$/.test(xhr.responseText) ? '共 ' + xhr.responseText + ' 张服务卡' : xhr.responseText); };
                xhr.send();
                return false;
            }
        </script>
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

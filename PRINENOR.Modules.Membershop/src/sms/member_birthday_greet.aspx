<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.member_birthday_greet"
    CodeBehind="member_birthday_greet.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>member_birthday_greet</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        生日 <asp:RadioButtonList ID="rbnBirthDate" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="今天" /><asp:ListItem Value="2" Text="指定日期" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfTodayValue" runat="server" />
        出生日期 <prn:TextBox ID="txtBirthDate" runat="server" />
        模板ID <prn:TextBox ID="txtTemplateID" runat="server" />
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
        <input type="button" value="统计人数" onclick="return greetAct('getmembercount')" /> <input type="button" value="发送" onclick="return greetAct('add')" />
        <script type="text/javascript">
            // the birth date (today, or the one given) goes in the query, where the code reads it
            function greetAct(act) {
                var today = document.querySelector('[name=rbnBirthDate]:checked'), d = today && today.value == '2' ? document.getElementById('txtBirthDate').value : document.getElementById('hfTodayValue').value;
                history.replaceState(null, '', location.pathname + '?birthdate=' + encodeURIComponent(d));
                if (act == 'add') return smsAct(act);
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + location.search + '&act=' + act, true);
                xhr.onload = function () { showResult(/^\d+$/.test(xhr.responseText) ? '共 ' + xhr.responseText + ' 位会员' : xhr.responseText); };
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

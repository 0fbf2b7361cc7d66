<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sms.member_birthday_greet"
    CodeBehind="member_birthday_greet.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员生日祝福</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <br />生日 <asp:RadioButtonList ID="rbnBirthDate" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="今天" /><asp:ListItem Value="2" Text="指定日期" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfTodayValue" runat="server" />
        指定日期 <prn:TextBox ID="txtBirthDate" runat="server" />
        <br />祝福内容 <prn:TextBox ID="txtContent" runat="server" />
        <asp:Label ID="lblContentLength" runat="server" />
        <br />发送方式 <asp:RadioButtonList ID="rbnSendOption" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="立即发送" Selected="True" /><asp:ListItem Value="2" Text="定时发送" /></asp:RadioButtonList>
        定时发送时间 <prn:TextBox ID="txtPlanningSendDate" runat="server" />
        <br />保存为模板 <asp:CheckBox ID="ckbSaveTemplate" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br /><input type="button" value="查询过生日的会员数" onclick="return birthdayAct('getmembercount')" />
        <input type="button" value="发送" onclick="return birthdayAct('add')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            // The day whose members are greeted goes in the query (birthdate), as the code-behind reads it.
            function birthdayAct(act) {
                var today = document.getElementById('rbnBirthDate_0').checked;
                var day = today ? document.getElementById('hfTodayValue').value : document.getElementById('txtBirthDate').value;
                history.replaceState(null, '', location.pathname + '?birthdate=' + encodeURIComponent(day));
                return postAct(act);
            }
        </script>
    </form>
</body>
</html>

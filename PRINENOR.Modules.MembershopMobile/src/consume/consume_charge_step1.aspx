<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_step1"
    CodeBehind="consume_charge_step1.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费收银</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员卡号 <input type="text" name="cardNo" id="cardNo" /><br />
        或 手机号 <prn:TextBox ID="txtMobileNo" runat="server" /><br />
        收银方式 <asp:RadioButtonList ID="rblChargeType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="consume_charge_step2.aspx" Selected="True">消费收银</asp:ListItem><asp:ListItem Value="consume_charge_pc_step2.aspx">计次卡消费</asp:ListItem><asp:ListItem Value="charge-ks-step2.aspx">快速收银</asp:ListItem></asp:RadioButtonList><br />
        <input type="button" value="下一步" onclick="return checkMember()" />
        <a href="../default.aspx">首页</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // ?act=checkMember 答会员号（或 error|原因）；找到后带 MemberID 到所选的下一步
            function checkMember() {
                var next = document.querySelector('input[name=rblChargeType]:checked'), xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=checkMember', true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () {
                    var r = xhr.responseText;
                    if (r.indexOf('error|') == 0) showResult(r.substring(6));
                    else location.href = (next ? next.value : 'consume_charge_step2.aspx') + '?MemberID=' + encodeURIComponent(r);
                };
                xhr.send('cardNo=' + encodeURIComponent(document.getElementById('cardNo').value) + '&mobileNo=' + encodeURIComponent(document.getElementById('txtMobileNo').value));
                return false;
            }
        </script>
        <script type="text/javascript">var wxConfig = <%= configString %>;</script>
        <a href="consume_charge_step2.aspx">散客消费</a> <a href="consume_charge_editlist.aspx">消费记录（撤销）</a>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.point_donate"
    CodeBehind="point_donate.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>积分赠送</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        会员卡号/手机号 <input type="text" id="txtMemberKey" /> <select id="ddlMemberKeyType"><option value="cardno">卡号</option><option value="mobileno">手机号</option></select> <input type="button" value="读取会员" onclick="return readMember()" />
        <span id="spMember"></span><input type="hidden" id="hfMemberID" name="hfMemberID" /><input type="hidden" id="hfCardNo" name="hfCardNo" /><input type="hidden" id="hfMobileNo" name="hfMobileNo" /><input type="hidden" id="hfMemberName" name="hfMemberName" />
        <script type="text/javascript">
            function readMember() {
                var x = new XMLHttpRequest();
                x.open('GET', '/modules/member/datasrc/get_memberinfo.aspx?keytype=' + document.getElementById('ddlMemberKeyType').value + '&key=' + encodeURIComponent(document.getElementById('txtMemberKey').value), true);
                x.onload = function () {
                    var r = x.responseText, sp = document.getElementById('spMember');
                    if (r.charAt(0) != '{') { sp.innerHTML = r == 'MANYROWS' ? '找到多位会员，请输入完整卡号' : '没有找到该会员'; return; }
                    var m = JSON.parse(r);
                    document.getElementById('hfMemberID').value = m.memberID; document.getElementById('hfCardNo').value = m.cardno; document.getElementById('hfMobileNo').value = m.mobileno; document.getElementById('hfMemberName').value = m.membername;
                    sp.innerHTML = m.membername + ' ' + m.cardno + ' ' + m.mobileno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints;
                };
                x.send();
                return false;
            }
        </script>
        赠送积分 <prn:TextBox ID="txtDonatePoints" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="赠送" onclick="return postAct('add')" />
        <div id="divResult"></div>
        <a href="point_donate_editlist.aspx">积分赠送单</a>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.point_donate"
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
        会员（手机号或卡号） <input type="text" id="txtMemberKey" /> <select id="ddlMemberKeyType"><option value="mobileno">手机号</option><option value="cardno">卡号</option></select>
        <input type="button" value="读取会员" onclick="return readMember()" /> <span id="spMember"></span>
        <script type="text/javascript">
            // the member the job is for: read by mobile or card number, kept in the fields the page's save reads
            function readMember() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', '/bizcomponents/member/datasrc/get_memberinfo.aspx?key=' + encodeURIComponent(document.getElementById('txtMemberKey').value) + '&keytype=' + document.getElementById('ddlMemberKeyType').value, true);
                xhr.onload = function () {
                    var r = xhr.responseText, m = /^\{/.test(r) ? JSON.parse(r) : null;
                    var set = function (n, v) { var els = document.getElementsByName(n); for (var i = 0; i < els.length; i++) els[i].value = v; };
                    set('hfMemberID', m ? m.memberID : ''); set('hfMemberName', m ? m.membername : ''); set('hfCardNo', m ? m.cardno : ''); set('hfMobileNo', m ? m.mobileno : '');
                    document.getElementById('spMember').innerHTML = m ? m.membername + ' 卡号 ' + m.cardno + ' 手机 ' + m.mobileno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints : (r == 'MANYROWS' ? '找到多个会员，请输入完整号码' : '没有找到该会员');
                    if (window.memberRead) memberRead(m);
                };
                xhr.send();
                return false;
            }
        </script>
        <input type="hidden" name="hfMemberID" /><input type="hidden" name="hfMemberName" /><input type="hidden" name="hfCardNo" /><input type="hidden" name="hfMobileNo" />
        <asp:Label ID="lblFormTitle" runat="server" />
        赠送积分 <prn:TextBox ID="txtDonatePoints" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="赠送" onclick="return postAct('add')" /> <a href="point_donate_editlist.aspx">积分赠送记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

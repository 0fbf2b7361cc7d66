<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.charge.wallet_withdraw"
    CodeBehind="wallet_withdraw.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员提现</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>会员（手机号或卡号） <input type="text" id="txtMemberKey" onkeydown="if (event.keyCode == 13) { findMember(); return false; }" /> <input type="button" value="查找会员" onclick="findMember()" /> <span id="spanMember"></span></div>
        <input type="hidden" id="hfMemberID" name="hfMemberID" /><input type="hidden" id="hfMemberName" name="hfMemberName" /><input type="hidden" id="hfCardNo" name="hfCardNo" /><input type="hidden" id="hfMobileNo" name="hfMobileNo" />
        <script type="text/javascript">
            // the member (007's datasrc/get_memberinfo.aspx, by mobile number, else by card number) into the hf fields the code reads
            function findMember() {
                var key = document.getElementById('txtMemberKey').value.replace(/^\s+|\s+$/g, '');
                var get = function (type, next) {
                    var xhr = new XMLHttpRequest();
                    xhr.open('GET', '/bizcomponents/member/datasrc/get_memberinfo.aspx?keytype=' + type + '&key=' + encodeURIComponent(key), true);
                    xhr.onload = function () { var m = null; try { m = JSON.parse(xhr.responseText); } catch (e) { } if (m && m.memberID) showMember(m); else next(); };
                    xhr.send();
                };
                get('mobileno', function () { get('cardno', function () { showMember(null); }); });
            }
            function showMember(m) {
                var set = function (id, v) { var el = document.getElementById(id); if (el) el.value = v; };
                set('hfMemberID', m ? m.memberID : ''); set('hfMemberName', m ? m.membername : ''); set('hfCardNo', m ? m.cardno : ''); set('hfMobileNo', m ? m.mobileno : '');
                document.getElementById('spanMember').innerHTML = m ? m.membername + ' 卡号 ' + m.cardno + ' 手机 ' + m.mobileno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints + ' ' + m.levelname : '没有找到该会员';
                if (m && typeof onMemberFound == 'function') onMemberFound(m);
            }
        </script>
        提现金额 <prn:TextBox ID="txtWithdrawAmount" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        账户类型 <asp:RadioButtonList ID="rblAccountType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="银行" /><asp:ListItem Value="2" Text="支付宝" /><asp:ListItem Value="9" Text="现金" /></asp:RadioButtonList>
        开户银行 <prn:TextBox ID="txtBankName" runat="server" />
        账号 <prn:TextBox ID="txtAccountNo" runat="server" />
        户名 <prn:TextBox ID="txtAccountName" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <input type="button" value="提现" onclick="return saveWithPassword('add')" />
        <script type="text/javascript">
            // the member's password checked (act verifyPassword) where hfVerifyPassword asks for it, then the save
            function saveWithPassword(act) {
                var need = document.getElementById('hfVerifyPassword');
                if (!need || need.value != '1') return postAct(act);
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=verifyPassword', true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { if (xhr.responseText.indexOf('ok') == 0) postAct(act); else showResult(xhr.responseText); };
                xhr.send('memberID=' + encodeURIComponent(document.getElementById('hfMemberID').value) + '&password=' + encodeURIComponent(document.getElementById('txtPassword').value));
                return false;
            }
        </script>
        <a href="wallet_withdraw_editlist.aspx">提现记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.charge.member_charge"
    CodeBehind="member_charge.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员充值</title>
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
        充值金额 <prn:TextBox ID="txtPayAmount" runat="server" /> <input type="button" value="适用充值活动" onclick="applySaleActivity()" /> <span id="spanActivity"></span>
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        赠送金额 <prn:TextBox ID="txtDonateAmount" runat="server" Text="0" />
        实收金额 <prn:TextBox ID="txtChargeAmount" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <div>在线支付单号 <input type="text" id="hfPayonlineOrderNo" name="hfPayonlineOrderNo" /> <input type="button" value="在线收款" onclick="payOnline()" /></div>
        <script type="text/javascript">
            // as on the consume pages: a pay type with a payment interface is taken on the plugin's order_pay page, with the amount paid (充值金额), for a wallet charge (business type 1)
            function payOnline() {
                var get = function (url, done) { var xhr = new XMLHttpRequest(); xhr.open('GET', url, true); xhr.onload = function () { var o = null; try { o = JSON.parse(xhr.responseText); } catch (e) { } done(o); }; xhr.send(); };
                get('/modules/membershop/datasrc/get_paymentinfo_json.aspx?paytypeCode=' + encodeURIComponent(document.getElementById('ddlPayTypes').value), function (p) {
                    if (!p || !p.Payment_Interface_ID) { showResult('该支付方式不是在线支付'); return; }
                    get('/modules/membershop/datasrc/get_paymentinterfaceinfo_json.aspx?interfaceID=' + encodeURIComponent(p.Payment_Interface_ID), function (i) {
                        if (!i || !i.Interface_OrderPay_URL) { showResult('该支付接口没有支付页面'); return; }
                        window.open(i.Interface_OrderPay_URL + '?total_fee=' + encodeURIComponent(document.getElementById('txtPayAmount').value) + '&memberID=' + encodeURIComponent(document.getElementById('hfMemberID').value) + '&biztype=1');
                    });
                });
            }
            // the plugin's page hands back the paid order's number
            function setPayonlineOrderNo(orderNo) { document.getElementById('hfPayonlineOrderNo').value = orderNo; }
        </script>
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <input type="button" value="充值" onclick="return saveWithPassword('add')" />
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
        <script type="text/javascript">
            // the charge sale activity that applies (act applyChargeSaleActivity): its code and name kept, its donation filled in
            function applySaleActivity() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', location.pathname + '?act=applyChargeSaleActivity&memberID=' + encodeURIComponent(document.getElementById('hfMemberID').value) + '&chargeAmount=' + encodeURIComponent(document.getElementById('txtPayAmount').value), true);
                xhr.onload = function () {
                    var a = null; try { a = JSON.parse(xhr.responseText); } catch (e) { }
                    document.getElementById('hfStrategyCode').value = a ? a.activityCode : '';
                    document.getElementById('hfStrategyName').value = a ? a.activityName : '';
                    if (a) document.getElementById('txtDonateAmount').value = a.donateAmount;
                    document.getElementById('spanActivity').innerHTML = a ? a.activityName : '没有适用的充值活动';
                };
                xhr.send();
            }
        </script>
        <a href="walletcharge_editlist.aspx">充值记录</a> <a href="wallet_charge_cx.aspx">充值撤销</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

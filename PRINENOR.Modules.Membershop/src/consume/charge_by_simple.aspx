<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_simple"
    CodeBehind="charge_by_simple.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_by_simple</title>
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
        散客 <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        商户 <prn:TextBox ID="txtMerchant" runat="server" />
        <asp:HiddenField ID="txtMerchant_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtMerchant')"><option value="">请选择</option><% foreach (System.Data.DataRow r in PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetDataList("Merchant_Status='1'", "Merchant_Code ASC").Rows) { %><option value="<%= r["Merchant_Code"] %>"><%= HttpUtility.HtmlEncode(r["Merchant_Name"]) %></option><% } %></select>
        消费金额 <prn:TextBox ID="txtTotalAmount" runat="server" />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        <input type="button" value="适用促销活动" onclick="applySaleActivity()" /> <span id="spanActivity"></span>
        优惠金额 <prn:TextBox ID="txtDiscountAmount" runat="server" />
        实收金额 <prn:TextBox ID="txtChargeAmount" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForMember" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForFreeCustomer" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfSystemApplyMode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <div>在线支付单号 <input type="text" id="hfPayonlineOrderNo" name="hfPayonlineOrderNo" /> <input type="button" value="在线收款" onclick="payOnline()" /></div>
        <script type="text/javascript">
            // a pay type with a payment interface (datasrc/get_paymentinfo_json, get_paymentinterfaceinfo_json) is taken on the plugin's
            // order_pay page (its Interface_OrderPay_URL), opened with the amount, the member and the business type
            function payOnline() {
                var get = function (url, done) { var xhr = new XMLHttpRequest(); xhr.open('GET', url, true); xhr.onload = function () { var o = null; try { o = JSON.parse(xhr.responseText); } catch (e) { } done(o); }; xhr.send(); };
                get('/modules/membershop/datasrc/get_paymentinfo_json.aspx?paytypeCode=' + encodeURIComponent(document.getElementById('ddlPayTypes').value), function (p) {
                    if (!p || !p.Payment_Interface_ID) { showResult('该支付方式不是在线支付'); return; }
                    get('/modules/membershop/datasrc/get_paymentinterfaceinfo_json.aspx?interfaceID=' + encodeURIComponent(p.Payment_Interface_ID), function (i) {
                        if (!i || !i.Interface_OrderPay_URL) { showResult('该支付接口没有支付页面'); return; }
                        var m = document.getElementById('hfMemberID');
                        window.open(i.Interface_OrderPay_URL + '?total_fee=' + encodeURIComponent(document.getElementById('txtChargeAmount').value) + '&memberID=' + encodeURIComponent(m ? m.value : '') + '&biztype=2');
                    });
                });
            }
            // the plugin's page hands back the paid order's number
            function setPayonlineOrderNo(orderNo) { document.getElementById('hfPayonlineOrderNo').value = orderNo; }
        </script>
        <input type="button" value="收银" onclick="return saveWithPassword('add')" />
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
            // 实收 = 消费金额 - 优惠金额
            function calcCharge() {
                var t = parseFloat(document.getElementById('txtTotalAmount').value) || 0, d = parseFloat(document.getElementById('txtDiscountAmount').value) || 0;
                document.getElementById('txtChargeAmount').value = (t - d).toFixed(2);
            }
            // the sale activity that applies to the amount (apply_consume_saleactivity.aspx): its code and name kept, its discount filled in
            function applySaleActivity() {
                var free = document.getElementById('ckbIsFreeCustomer'), xhr = new XMLHttpRequest();
                xhr.open('GET', 'apply_consume_saleactivity.aspx?customerType=' + (free && free.checked ? 2 : 1) + '&memberID=' + encodeURIComponent(document.getElementById('hfMemberID').value) + '&consumeAmount=' + encodeURIComponent(document.getElementById('txtTotalAmount').value), true);
                xhr.onload = function () {
                    var a = null; try { a = JSON.parse(xhr.responseText); } catch (e) { }
                    document.getElementById('hfStrategyCode').value = a ? a.activityCode : '';
                    document.getElementById('hfStrategyName').value = a ? a.activityName : '';
                    if (a) { document.getElementById('txtDiscountAmount').value = a.discountAmount; calcCharge(); }
                    document.getElementById('spanActivity').innerHTML = a && a.activityCode ? a.activityName : '没有适用的促销活动';
                };
                xhr.send();
            }
            document.getElementById('txtTotalAmount').onchange = calcCharge;
            document.getElementById('txtDiscountAmount').onchange = calcCharge;
        </script>
        <a href="chargebook_editlist.aspx">消费单据</a> <a href="charge_cx.aspx">消费撤销</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

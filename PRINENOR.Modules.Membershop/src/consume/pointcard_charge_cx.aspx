<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.pointcard_charge_cx"
    CodeBehind="pointcard_charge_cx.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>pointcard_charge_cx</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        单号 <prn:TextBox ID="txtBizNo" runat="server" />
        姓名：<asp:Label ID="lblMemberName" runat="server" />
        卡号：<asp:Label ID="lblCardNo" runat="server" />
        手机号：<asp:Label ID="lblMobileNo" runat="server" />
        会员ID：<asp:Label ID="lblMemberID" runat="server" />
        日期：<asp:Label ID="lblOperateDate" runat="server" />
        操作员：<asp:Label ID="lblOperatorName" runat="server" />
        计次卡：<asp:Label ID="lblPointCardName" runat="server" />
        消费次数：<asp:Label ID="lblPointCardConsumeQuantity" runat="server" />
        备注：<asp:Label ID="lblRemark" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="顾客退货" Text="顾客退货" /><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfOperatorCode" runat="server" />
        <asp:HiddenField ID="hfOperatorName" runat="server" />
        <asp:HiddenField ID="hfActType" runat="server" />
        操作员 <asp:DropDownList ID="ddlOperators" runat="server" />
        操作员密码 <prn:TextBox ID="txtOperatorPassword" runat="server" TextMode="Password" />
        <input type="button" value="撤销" onclick="return submitCX()" />
        <input type="hidden" id="transID" name="transID" /><input type="hidden" id="cxReason" name="cxReason" /><input type="hidden" id="operatorCode" name="operatorCode" /><input type="hidden" id="operatorName" name="operatorName" /><input type="hidden" id="actType" name="actType" value="1" />
        <div>撤销人 <label><input type="radio" name="rbActType" value="1" checked="checked" onclick="document.getElementById('actType').value = 1" />本人</label> <label><input type="radio" name="rbActType" value="2" onclick="document.getElementById('actType').value = 2" />原交易的操作员（选操作员、填其密码）</label></div>
        <input type="button" value="查找" onclick="loadBizTransactionInfo()" />
        <div id="divInfo"></div>
        <script type="text/javascript">
            // what the code-behind's start script calls: $("#txtBizNo").val(no); loadBizTransactionInfo();
            function $(sel) { var el = document.querySelector(sel); return { val: function (v) { if (arguments.length) el.value = v; return el.value; } }; }
            var cxLabels = {lblMemberName:'Name',lblCardNo:'CardNo',lblMobileNo:'MobileNo',lblMemberID:'MemberID',lblMerchantName:'Merchant_Name',lblMerchantCode:'Merchant_Code',lblOperateDate:'Operate_Date',lblOperatorName:'Operator_Name',lblCosts:'Costs',lblDiscounts:'Discounts',lblCharges:'Charges',lblPayTypeDesc:'PayType_Desc',lblRemark:'Remark',lblPointCardName:'PointCard_Name',lblPointCardConsumeQuantity:'PointCard_ConsumeQuantity',lblChargeDate:'Charge_Date',lblPayAmount:'Pay_Amount',lblDonateAmount:'Donate_Amount',lblChargeAmount:'Charge_Amount',lblPayTypeName:'PayType_Name',lblSettleAccountDateTime:'SettleAccount_DateTime',lblRefundAmount:'Refund_Amount',lblDiscountAmount:'Discount_Amount',lblTxAmount:'Tx_Amount',lblYjAmount:'Yj_Amount',lblBizNo:'BizNo',lblRefundPayTypeName:'PayType_Name'};
            function post(act, body, done) {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=' + act, true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { done(xhr.responseText); };
                xhr.send(body);
            }
            // the bill (act getInfo): its figures shown, its key kept for the undo
            function loadBizTransactionInfo() {
                var box = document.getElementById('txtBizNo') || document.getElementById('hfBizNo');
                post('getInfo', 'bizNo=' + encodeURIComponent(box.value), function (r) {
                    var d = null;
                    try { d = JSON.parse(r); } catch (e) { try { d = (new Function('return ' + r))(); } catch (e2) { } }
                    if (!d || typeof d != 'object') { showResult(r.replace(/^error\|/, '') || '交易不存在！'); return; }
                    for (var id in cxLabels) { var el = document.getElementById(id); if (el && d[cxLabels[id]] !== undefined) el.innerHTML = d[cxLabels[id]]; }
                    var key = d['Charge_ID'], t = document.getElementById('transID'); if (t) t.value = key;
                    var k = document.getElementById('hfKey'); if (k) k.value = key;
                    var m = document.getElementById('hfMemberID'); if (m && d.MemberID !== undefined) m.value = d.MemberID;
                    var rows = [];
                    for (var n in d) if (typeof d[n] == 'object' && d[n] && d[n].length) for (var i = 0; i < d[n].length; i++) { var cells = []; for (var c in d[n][i]) cells.push(d[n][i][c]); rows.push('<tr><td>' + cells.join('</td><td>') + '</td></tr>'); }
                    document.getElementById('divInfo').innerHTML = rows.length ? '<table>' + rows.join('') + '</table>' : '';
                    showResult('');
                });
            }
            // the undo (act transCX): by this operator (actType 1), or as the bill's own operator after his password is checked (actType 2)
            function submitCX() {
                var reason = document.getElementById('ddlCXReason');
                document.getElementById('cxReason').value = reason ? reason.value : '';
                var ops = document.getElementById('ddlOperators'), type = document.getElementById('actType').value;
                if (type == '2') {
                    if (!ops || !ops.value) { showResult('请选择原交易的操作员'); return false; }
                    var v = ops.value.split('|');
                    document.getElementById('operatorCode').value = v[0];
                    document.getElementById('operatorName').value = ops.options[ops.selectedIndex].text;
                    post('verifyOperatorPassword', 'userID=' + encodeURIComponent(v[1]) + '&password=' + encodeURIComponent(document.getElementById('txtOperatorPassword').value), function (r) {
                        if (r.indexOf('ok') == 0) postAct('transCX'); else showResult(r);
                    });
                    return false;
                }
                var oc = document.getElementById('hfOperatorCode'), on = document.getElementById('hfOperatorName');
                document.getElementById('operatorCode').value = oc ? oc.value : '';
                document.getElementById('operatorName').value = on ? on.value : '';
                return postAct('transCX');
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.point_donate_cx"
    CodeBehind="point_donate_cx.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>撤销积分赠送</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        业务单号 <prn:TextBox ID="txtBizNo" runat="server" /> <input type="button" value="查找" onclick="return loadBizTransactionInfo()" /><br />
        会员 <asp:Label ID="lblMemberName" runat="server" />
        卡号 <asp:Label ID="lblCardNo" runat="server" />
        手机号 <asp:Label ID="lblMobileNo" runat="server" />
        会员ID <asp:Label ID="lblMemberID" runat="server" />
        日期 <asp:Label ID="lblOperateDate" runat="server" />
        操作员 <asp:Label ID="lblOperatorName" runat="server" />
        赠送积分 <asp:Label ID="lblDonatePoints" runat="server" />
        备注 <asp:Label ID="lblRemark" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="客户要求" Text="客户要求" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfOperatorCode" runat="server" />
        <asp:HiddenField ID="hfOperatorName" runat="server" />
        <asp:HiddenField ID="hfActType" runat="server" />
        授权操作员 <asp:DropDownList ID="ddlOperators" runat="server" />
        授权密码 <prn:TextBox ID="txtOperatorPassword" runat="server" />
        <div id="divItems"></div>
        撤销方式 <label><input type="radio" name="rbnActType" value="1" checked="checked" />本人撤销</label> <label><input type="radio" name="rbnActType" value="2" />其他操作员授权（选上面的授权操作员并输入其密码）</label><br />
        <input type="button" value="撤销" onclick="return transCX()" /> <a href="point_donate_editlist.aspx">返回列表</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // the page's start script fills the number with $("#txtBizNo").val(...) and looks it up
            function $(sel) { var el = document.querySelector(sel); return { val: function (v) { el.value = v; } }; }
            var trans = null;
            function send(act, data, done) {
                var xhr = new XMLHttpRequest(), body = [];
                for (var k in data) body.push(k + '=' + encodeURIComponent(data[k]));
                xhr.open('POST', location.pathname + '?act=' + act, true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { done(xhr.responseText); };
                xhr.send(body.join('&'));
            }
            function text(id, v) { var el = document.getElementById(id); if (el) el.innerHTML = v == null ? '' : v; }
            function loadBizTransactionInfo() {
                send('getInfo', { bizNo: document.getElementById('txtBizNo').value }, function (r) {
                    if (!/^\{/.test(r)) { trans = null; showResult(r.replace(/^error\|/, '')); return; }
                    trans = JSON.parse(r); showResult('');
                    document.getElementById('hfKey').value = trans.RID;
                    text('lblMemberName', trans.Name || trans.Member_Name); text('lblCardNo', trans.CardNo); text('lblMobileNo', trans.MobileNo); text('lblMemberID', trans.MemberID);
                    text('lblOperateDate', trans.Operate_Date); text('lblDonatePoints', trans.Donate_Points); text('lblVoucherName', trans.Voucher_Name); text('lblVoucherFaceValue', trans.Face_Value); text('lblVoucherNo', trans.VoucherNo); text('lblOperatorName', trans.Operator_Name); text('lblRemark', trans.Remark);
                    var rows = '';
                    for (var i = 0; trans.Items && i < trans.Items.length; i++) { var it = trans.Items[i]; rows += '<tr><td>' + (it.Item_Name || it.Gift_Name || '') + '</td><td>' + (it.Item_Spec || '') + '</td><td>' + (it.Price || '') + '</td><td>' + (it.Quantity || '') + '</td><td>' + (it.Amount || '') + '</td></tr>'; }
                    var extra = ''; for (var k in trans) if (k != 'Items') extra += k + '：' + trans[k] + ' ';
                    document.getElementById('divItems').innerHTML = (rows ? '<table>' + rows + '</table>' : '') + extra;
                });
                return false;
            }
            // 1 undoes it as the signed-in operator; 2 as the chosen operator, once that operator's password checks out
            function transCX() {
                if (!trans) { showResult('请先查找要撤销的业务单'); return false; }
                var actType = document.querySelector('input[name=rbnActType]:checked').value;
                var data = { transID: trans.RID, cxReason: document.getElementById('ddlCXReason').value, actType: actType, operatorCode: document.getElementById('hfOperatorCode').value, operatorName: document.getElementById('hfOperatorName').value, ckbNotify: document.getElementById('ckbNotify') && document.getElementById('ckbNotify').checked ? 'on' : '' };
                if (actType == '2') {
                    var op = document.getElementById('ddlOperators'), v = op.value.split('|');
                    if (!op.value) { showResult('请选择授权操作员'); return false; }
                    send('verifyOperatorPassword', { userID: v[1], password: document.getElementById('txtOperatorPassword').value }, function (r) {
                        if (r != 'ok') { showResult(r); return; }
                        data.operatorCode = v[0]; data.operatorName = op.options[op.selectedIndex].text;
                        send('transCX', data, function (r2) { showResult(r2.indexOf('ok') == 0 ? '操作成功：' + r2.substring(3) : r2); });
                    });
                    return false;
                }
                send('transCX', data, function (r) { showResult(r.indexOf('ok') == 0 ? '操作成功：' + r.substring(3) : r); });
                return false;
            }
        </script>
    </form>
</body>
</html>

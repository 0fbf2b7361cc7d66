<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.voucher_donate"
    CodeBehind="voucher_donate.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>代金券赠送</title>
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
        赠送类型 <asp:DropDownList ID="ddlDonateType" runat="server" />
        业务单号（充值/消费赠送） <prn:TextBox ID="txtBizNo" runat="server" />
        散客 <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        代金券编号 <prn:TextBox ID="txtVoucherNo" runat="server" /><input type="hidden" id="hfVoucherNo" name="hfVoucherNo" /> <a href="voucher_selectvoucher_step1.aspx" onclick="window.open(this.href); return false;">选择代金券</a>
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="赠送" onclick="document.getElementById('hfVoucherNo').value = document.getElementById('txtVoucherNo').value; return postAct('add')" />
        <div id="divResult"></div>
        <a href="voucher_donate_editlist.aspx">代金券赠送单</a>
    </form>
</body>
</html>

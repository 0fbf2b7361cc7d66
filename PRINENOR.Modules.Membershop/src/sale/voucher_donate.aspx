<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.voucher_donate"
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
        赠送类型 <asp:DropDownList ID="ddlDonateType" runat="server" />
        业务单号（按业务单赠送时） <prn:TextBox ID="txtBizNo" runat="server" />
        散客 <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        代金券号 <prn:TextBox ID="txtVoucherNo" runat="server" /> <a href="voucher_selectvoucher_step1.aspx" onclick="window.open(this.href, 'voucher', 'width=900,height=500'); return false;">选择代金券</a>
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="hidden" name="hfVoucherNo" id="hfVoucherNo" />
        <input type="button" value="赠送" onclick="document.getElementById('hfVoucherNo').value = document.getElementById('txtVoucherNo').value; return postAct('add')" /> <a href="voucher_donate_editlist.aspx">代金券赠送记录</a> <a href="../voucher/voucher_editlist.aspx">代金券</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

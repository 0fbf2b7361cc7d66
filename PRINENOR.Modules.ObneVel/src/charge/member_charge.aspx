<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.charge.member_charge"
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
        会员（卡号或手机号） <input type="text" id="txtFindKey" /> <select id="ddlFindType"><option value="cardno">卡号</option><option value="mobileno">手机号</option></select>
        <input type="button" value="读取会员" onclick="readMember()" /> <span id="spanMember"></span>
        <input type="hidden" name="hfMemberID" id="hfMemberID" /><input type="hidden" name="hfMemberName" id="hfMemberName" /><input type="hidden" name="hfCardNo" id="hfCardNo" /><input type="hidden" name="hfMobileNo" id="hfMobileNo" />
        <script type="text/javascript">
            // The member the job is for, read by card or mobile number (datasrc/get_memberinfo.aspx).
            function readMember() {
                var xhr = new XMLHttpRequest(), m = null;
                xhr.open('GET', '/modules/member/datasrc/get_memberinfo.aspx?keytype=' + document.getElementById('ddlFindType').value + '&key=' + encodeURIComponent(document.getElementById('txtFindKey').value), false);
                xhr.send();
                try { m = JSON.parse(xhr.responseText); } catch (e) { }
                if (!m) { document.getElementById('spanMember').innerHTML = xhr.responseText == 'MANYROWS' ? '找到多个会员，请输入完整的号码' : '没有找到该会员'; return; }
                document.getElementById('hfMemberID').value = m.memberID; document.getElementById('hfMemberName').value = m.membername;
                document.getElementById('hfCardNo').value = m.cardno; document.getElementById('hfMobileNo').value = m.mobileno;
                document.getElementById('spanMember').innerHTML = m.membername + ' 卡号 ' + m.cardno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints + ' ' + m.statusname;
                if (typeof onMemberRead == 'function') onMemberRead(m);
            }
        </script>
        <br />充值金额 <prn:TextBox ID="txtPayAmount" runat="server" /> <input type="button" value="应用营销策略" onclick="applyStrategy()" /> <span id="spanStrategy"></span>
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        <br />赠送金额 <prn:TextBox ID="txtDonateAmount" runat="server" Text="0" />
        <br />到账金额 <prn:TextBox ID="txtChargeAmount" runat="server" />
        <br />支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <br />打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        通知会员 <asp:CheckBox ID="ckbNotify" runat="server" />
        <br /><input type="button" value="充值" onclick="return postAct('add')" />
        <a href="walletcharge.editlist.aspx">充值记录（撤单）</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // The shop's charge strategy for this member and amount (ajax.apply_charge_salestrategy.aspx): its donation goes in 赠送金额.
            function applyStrategy() {
                var el = function (id) { return document.getElementById(id); }, xhr = new XMLHttpRequest(), r = null;
                xhr.open('GET', 'ajax.apply_charge_salestrategy.aspx?memberID=' + encodeURIComponent(el('hfMemberID').value) + '&chargeAmount=' + encodeURIComponent(el('txtPayAmount').value), false);
                xhr.send();
                try { r = JSON.parse(xhr.responseText); } catch (e) { }
                el('hfStrategyCode').value = r ? r.strategyCode : ''; el('hfStrategyName').value = r ? r.strategyName : '';
                el('spanStrategy').innerHTML = r ? r.strategyName + ' 赠送 ' + r.donateAmount : '没有适用的营销策略';
                if (r) el('txtDonateAmount').value = r.donateAmount;
            }
        </script>
    </form>
</body>
</html>

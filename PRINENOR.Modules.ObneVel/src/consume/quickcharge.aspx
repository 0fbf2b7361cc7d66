<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.quickcharge"
    CodeBehind="quickcharge.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>快速消费</title>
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
        散客 <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        <br />合计金额 <prn:TextBox ID="txtTotalAmount" runat="server" />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        优惠金额 <prn:TextBox ID="txtDiscountAmount" runat="server" />
        实收金额 <prn:TextBox ID="txtChargeAmount" runat="server" />
        <br />支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br />通知会员 <asp:CheckBox ID="ckbNotify" runat="server" />
        <br /><input type="button" value="结算" onclick="return postAct('add')" />
        <a href="chargebook_editlist.aspx">消费记录（撤单）</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

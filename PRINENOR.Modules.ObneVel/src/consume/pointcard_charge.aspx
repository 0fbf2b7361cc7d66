<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.pointcard_charge"
    CodeBehind="pointcard_charge.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡消费</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="divPointCards"></div>
        <input type="checkbox" name="ckbIsFreeCustomer" /> 散客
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
        <br />划次数量 <prn:TextBox ID="txtConsumeQuantity" runat="server" />
        <br />服务人员 <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br />通知会员 <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        服务人员代码 <input type="text" onchange="document.getElementById('txtWaiter_hiddenValue').value=this.value" />
        <br /><input type="button" value="划次" onclick="return postAct('add')" />
        <a href="pointcard_chargebook_editlist.aspx">计次卡消费记录（撤单）</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // The member's usable point cards (get_member_pointcardlist.aspx), one chosen as pointCard.
            function onMemberRead(m) {
                var xhr = new XMLHttpRequest(), box = document.createElement('div');
                xhr.open('GET', 'get_member_pointcardlist.aspx?memberid=' + encodeURIComponent(m.memberID), false);
                xhr.send();
                box.innerHTML = xhr.responseText;
                var table = box.querySelector('table');
                document.getElementById('divPointCards').innerHTML = table && table.querySelector('input') ? '可用的计次卡：' + table.outerHTML : '该会员没有可用的计次卡';
            }
        </script>
    </form>
</body>
</html>

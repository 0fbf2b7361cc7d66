<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.normalpoint_charge"
    CodeBehind="normalpoint_charge.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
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
        <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_pointcard"
    CodeBehind="pc_charge_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>pc_charge_edit</title>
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
        <div>计次卡 <select id="pointCard" name="pointCard"></select></div>
        <script type="text/javascript">
            // the member's point cards (get_member_pointcardlist.aspx?memberid=), one to consume from
            function onMemberFound(m) {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', 'get_member_pointcardlist.aspx?memberid=' + encodeURIComponent(m.memberID), true);
                xhr.onload = function () {
                    var box = document.createElement('div'); box.innerHTML = xhr.responseText;
                    var select = document.getElementById('pointCard'); select.options.length = 0;
                    var trs = box.querySelectorAll('tr');
                    for (var i = 0; i < trs.length; i++) {
                        var c = trs[i].querySelector('[name=chkItem]'), td = trs[i].getElementsByTagName('td');
                        if (c) select.options.add(new Option(td[2].innerText + ' 剩余 ' + td[4].innerText + ' 次（' + td[6].innerText + ' 到期）', c.value));
                    }
                    if (!select.options.length) showResult('该会员没有计次卡');
                };
                xhr.send();
            }
        </script>
        消费次数 <prn:TextBox ID="txtConsumeQuantity" runat="server" />
        服务人员 <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtWaiter')"><option value="">请选择</option><% foreach (System.Data.DataRow r in PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetDataList("Is_Show='1' AND Employee_Code<>'0000' AND Status='1'", "Employee_Code ASC").Rows) if (r["Shop_Code"].ToString() == ShopCode) { %><option value="<%= r["Employee_Code"] %>"><%= HttpUtility.HtmlEncode(r["Employee_Name"]) %></option><% } %></select>
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="划次" onclick="return saveWithPassword('add')" /> <a href="pc_charge_list.aspx">计次消费单据</a>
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
        <div id="divResult"></div>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_point"
    CodeBehind="charge_by_point.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_by_point</title>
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
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        服务人员 <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <div>项目编码 <input type="text" id="txtItemCode" /> <input type="button" value="添加项目" onclick="addItem()" /></div>
        <table id="tbItems"><tr><td>项目</td><td>单位</td><td>积分单价</td><td>数量</td><td>服务人员</td><td></td></tr></table>
        <div>合计 <span id="spanTotal">0</span><input type="hidden" id="hfTotalAmount" name="hfTotalAmount" value="0" /></div>
        <input type="button" value="积分消费" onclick="calc(); return saveWithPassword('add')" /> <a href="normalpoint_chargebook_editlist.aspx">积分消费单据</a>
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
            function hidden(name, value) { return '<input type="hidden" name="' + name + '" value="' + String(value).replace(/"/g, '&quot;') + '" />'; }
            // a row per item (datasrc/get_chargeiteminfo_json)
            function addItem() {
                var code = document.getElementById('txtItemCode').value, xhr = new XMLHttpRequest();
                xhr.open('GET', '/modules/membershop/datasrc/get_chargeiteminfo_json.aspx?itemcode=' + encodeURIComponent(code), true);
                xhr.onload = function () {
                    var it = null; try { it = JSON.parse(xhr.responseText); } catch (e) { }
                    if (!it || !it.Item_Code) { showResult('没有该项目：' + code); return; }
                    var row = document.getElementById('tbItems').insertRow(-1);
                    row.innerHTML = '<td>' + it.Item_Name + hidden('hfItemType', it.Item_Type) + hidden('hfItemCategory', it.Category_Code) + hidden('hfItemName', it.Item_Name) + hidden('hfItemCode', it.Item_Code) + hidden('hfUnit', it.Unit) + hidden('hfAmount', it.Price) + hidden('hfWaiterCode', '') + '</td>'
                        + '<td>' + it.Unit + '</td><td><input type="text" name="txtPrice" size="6" value="' + it.Price + '" onchange="calc()" /></td><td><input type="text" name="txtQuantity" size="4" value="1" onchange="calc()" /></td>'
                        + '<td><input type="text" name="txtWaiterName" size="6" /></td><td><input type="button" value="删除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode); calc();" /></td>';
                    calc();
                };
                xhr.send();
            }
            function calc() {
                var rows = document.getElementById('tbItems').rows, total = 0;
                for (var i = 1; i < rows.length; i++) {
                    var a = (parseFloat(rows[i].querySelector('[name=txtPrice]').value) || 0) * (parseFloat(rows[i].querySelector('[name=txtQuantity]').value) || 0);
                    rows[i].querySelector('[name=hfAmount]').value = a.toFixed(2); total += a;
                }
                document.getElementById('hfTotalAmount').value = total.toFixed(2); document.getElementById('spanTotal').innerHTML = total.toFixed(2);
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>

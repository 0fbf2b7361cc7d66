<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.appointment.service_appointment_add"
    CodeBehind="service_appointment_add.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>服务预约</title>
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
        服务项目（编码或名称） <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找" onclick="return findItems()" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        预约时间 <prn:TextBox ID="txtAppointmentDate" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <div id="divPick"></div>
        <div id="divItems"></div>
        <input type="button" value="预约" onclick="return postAct('add')" /> <a href="service_appointment_editlist.aspx">预约列表</a>
        <script type="text/javascript">
            // the service lookup (this page's act=getItems): its rows call these on mouse events; each pick adds a row (divItems) with the
            // service's type, category, name and code, the fields the save reads (none posted while no service is picked)
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var row = document.createElement('div'), code = tr.cells[1].innerText.replace(/^\s+|\s+$/g, ''), name = tr.cells[2].innerText.replace(/^\s+|\s+$/g, '');
                var hidden = function (n, v) { var el = document.createElement('input'); el.type = 'hidden'; el.name = n; el.value = v; row.appendChild(el); };
                row.appendChild(document.createTextNode(code + ' ' + name + ' '));
                hidden('hfItemType', tr.querySelector('input[name=hfItemType]').value); hidden('hfItemCategory', tr.querySelector('input[name=hfItemCategory]').value);
                hidden('hfItemName', name); hidden('hfItemCode', code);
                row.insertAdjacentHTML('beforeend', '<input type="button" value="删除" onclick="this.parentNode.parentNode.removeChild(this.parentNode)" />');
                document.getElementById('divItems').appendChild(row);
                document.getElementById('divPick').innerHTML = '';
            }
            function findItems() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', location.pathname + '?act=getItems&keywords=' + encodeURIComponent(document.getElementById('txtItemName').value), true);
                xhr.onload = function () { document.getElementById('divPick').innerHTML = pickAnswer(xhr.responseText); };
                xhr.send();
                return false;
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>

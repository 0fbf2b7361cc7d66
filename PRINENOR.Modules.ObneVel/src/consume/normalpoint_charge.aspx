<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.normalpoint_charge"
    CodeBehind="normalpoint_charge.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>赠品划次</title>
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
        <br />赠品项目 <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找赠品项目" onclick="ObvaLinSmartDropDownList_OnfocusHandler(document.getElementById('txtItemName'), '../smartdropdownlist_datasrc/get_member_chargeitems.aspx')" />
        <div id="divItemPicker"></div>
        <table id="tbItems"><tr><td>项目</td><td>单价</td><td>数量</td><td>服务人员</td><td></td></tr></table>
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        <br />服务人员 <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <br />通知会员 <asp:CheckBox ID="ckbNotify" runat="server" />
        <input type="hidden" name="hfTotalAmount" id="hfTotalAmount" value="0" />
        <br /><input type="button" value="划次" onclick="document.getElementById('divItemPicker').innerHTML='';return postAct('add')" />
        <a href="normalpoint_chargebook_editlist.aspx">赠品划次记录（撤单）</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            function el(id) { return document.getElementById(id); }
            // The member's donated items left to consume (smartdropdownlist_datasrc/get_member_chargeitems.aspx); a row picked goes into the bill.
            function ObvaLinSmartDropDownList_OnfocusHandler(input, url) {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', url + '?memberid=' + encodeURIComponent(el('hfMemberID').value) + '&keywords=' + encodeURIComponent(input.value), false);
                xhr.send();
                var parts = xhr.responseText.split('|');
                el('divItemPicker').innerHTML = parts.length > 1 ? parts[1] || '该会员没有可划次的赠品项目' : xhr.responseText;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var c = tr.cells, row = el('tbItems').insertRow(-1), price = c[5].innerText;
                row.innerHTML = '<td>' + c[2].innerText + '（剩余 ' + c[4].innerText + '）<input type="hidden" name="hfItemType" value="' + (c[0].innerText == '商品' ? '2' : '1') + '" />'
                    + '<input type="hidden" name="hfItemName" value="' + c[2].innerText + '" /><input type="hidden" name="hfItemCode" value="' + c[1].innerText + '" /><input type="hidden" name="hfUnit" value="' + c[3].innerText + '" /></td>'
                    + '<td><input type="text" name="txtPrice" value="' + price + '" readonly="readonly" /></td><td><input type="text" name="txtQuantity" value="1" onchange="recalc()" /><input type="hidden" name="hfAmount" /></td>'
                    + '<td><input type="text" name="txtWaiterName" /><input type="hidden" name="hfWaiterCode" /></td><td><a href="#" onclick="this.parentNode.parentNode.remove();recalc();return false;">删除</a></td>';
                el('divItemPicker').innerHTML = '';
                recalc();
            }
            function recalc() {
                var total = 0, rows = el('tbItems').rows;
                for (var i = 1; i < rows.length; i++) {
                    var a = (parseFloat(rows[i].querySelector('[name=txtPrice]').value) || 0) * (parseFloat(rows[i].querySelector('[name=txtQuantity]').value) || 0);
                    rows[i].querySelector('[name=hfAmount]').value = a.toFixed(2);
                    total += a;
                }
                el('hfTotalAmount').value = total.toFixed(2);
            }
        </script>
    </form>
</body>
</html>

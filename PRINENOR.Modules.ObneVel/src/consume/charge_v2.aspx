<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.charge_v2"
    CodeBehind="charge_v2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员消费</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员（卡号或手机号） <input type="text" id="txtFindKey" /> <select id="ddlFindType"><option value="cardno">卡号</option><option value="mobileno">手机号</option></select>
        <input type="button" value="读取会员" onclick="readMember()" /> <span id="spanMember"></span>
        <input type="hidden" name="hfMemberID" id="hfMemberID" /><input type="hidden" name="hfMemberName" id="hfMemberName" /><input type="hidden" name="hfCardNo" id="hfCardNo" /><input type="hidden" name="hfMobileNo" id="hfMobileNo" /><input type="hidden" id="hfMemberLevelCode" />
        <script type="text/javascript">
            // The member the job is for, read by card or mobile number (datasrc/get_memberinfo.aspx).
            function readMember() {
                var xhr = new XMLHttpRequest(), m = null;
                xhr.open('GET', '/modules/member/datasrc/get_memberinfo.aspx?keytype=' + document.getElementById('ddlFindType').value + '&key=' + encodeURIComponent(document.getElementById('txtFindKey').value), false);
                xhr.send();
                try { m = JSON.parse(xhr.responseText); } catch (e) { }
                if (!m) { document.getElementById('spanMember').innerHTML = xhr.responseText == 'MANYROWS' ? '找到多个会员，请输入完整的号码' : '没有找到该会员'; return; }
                document.getElementById('hfMemberID').value = m.memberID; document.getElementById('hfMemberName').value = m.membername;
                document.getElementById('hfCardNo').value = m.cardno; document.getElementById('hfMobileNo').value = m.mobileno; document.getElementById('hfMemberLevelCode').value = m.levelcode;
                document.getElementById('spanMember').innerHTML = m.membername + ' 卡号 ' + m.cardno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints + ' ' + m.statusname;
                if (typeof onMemberRead == 'function') onMemberRead(m);
            }
        </script>
        散客 <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        <br />消费项目（输入名称或代码后选择） <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找项目" onclick="document.getElementById('txtItemName').onfocus()" />
        <div id="divItemPicker"></div>
        <table id="tbItems"><tr><td>项目</td><td>单价</td><td>成交价</td><td>数量</td><td>服务人员</td><td></td></tr></table>
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <br />服务人员 <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" />
        <input type="button" value="应用营销策略" onclick="applyStrategy()" /> <span id="spanStrategy"></span>
        <br />原价合计 <prn:TextBox ID="txtTotalAmount" runat="server" />
        <asp:HiddenField ID="hfTotalAmount" runat="server" Value="0" />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        优惠 <prn:TextBox ID="txtDiscountAmount" runat="server" />
        实收 <prn:TextBox ID="txtRealChargeAmount" runat="server" />
        应收 <prn:TextBox ID="txtChargeAmount" runat="server" />
        <asp:HiddenField ID="hfChargeAmount" runat="server" />
        <br />支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <asp:HiddenField ID="hfPayAmount" runat="server" Value="0" />
        <br />使用代金券 <asp:CheckBox ID="ckbUseVoucher" runat="server" />
        券号 <prn:TextBox ID="txtVoucherNo" runat="server" /> <input type="button" value="读取代金券" onclick="readVoucher()" /> <span id="spanVoucher"></span>
        <asp:HiddenField ID="hfVoucherNo" runat="server" />
        <asp:HiddenField ID="hfVoucherName" runat="server" />
        <asp:HiddenField ID="hfVoucherFaceValue" runat="server" />
        <br />挂账客户 <prn:TextBox ID="txtDebtCustomerName" runat="server" />
        挂账手机号 <prn:TextBox ID="txtDebtMobileNo" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br />单价 <prn:TextBox ID="txtPrice2" runat="server" />
        数量 <prn:TextBox ID="txtQuantity2" runat="server" />
        例外项目 <asp:CheckBox ID="ckbChargeItemExcept" runat="server" />
        <br />收款 <prn:TextBox ID="txtSk" runat="server" />
        找零 <prn:TextBox ID="txtZl" runat="server" />
        <br />打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        通知会员 <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <br /><input type="button" value="结算" onclick="return settle()" />
        <a href="chargebook_editlist.aspx">消费记录（撤单）</a> <a href="quickcharge.aspx">快速消费</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            function el(id) { return document.getElementById(id); }
            // The item list of the code-behind's txtItemName onfocus (smartdropdownlist_datasrc/get_chargeitems*.aspx): a row picked goes into the bill.
            var pickerUrl = '';
            function ObvaLinSmartDropDownList_OnfocusHandler(input, url) {
                pickerUrl = url;
                var xhr = new XMLHttpRequest();
                xhr.open('GET', url + '?range=3&keywords=' + encodeURIComponent(input.value), false);
                xhr.send();
                var parts = xhr.responseText.split('|');
                el('divItemPicker').innerHTML = parts.length > 1 ? parts[1] + parts[2] : xhr.responseText;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var c = tr.cells, v = function (n) { return tr.querySelector('[name=' + n + ']').value; };
                var row = el('tbItems').insertRow(-1), price = c[4].innerText;
                row.innerHTML = '<td>' + c[2].innerText + '<input type="hidden" name="hfItemType" value="' + v('hfItemType') + '" /><input type="hidden" name="hfItemCategory" value="' + v('hfItemCategory') + '" />'
                    + '<input type="hidden" name="hfItemName" value="' + c[2].innerText + '" /><input type="hidden" name="hfItemCode" value="' + c[1].innerText + '" /><input type="hidden" name="hfUnit" value="' + c[3].innerText + '" /></td>'
                    + '<td>' + price + '<input type="hidden" name="hfPrice" value="' + price + '" /></td><td><input type="text" name="txtFinalPrice" value="' + memberPrice(c[1].innerText, price) + '" onchange="recalc()" /></td>'
                    + '<td><input type="text" name="txtQuantity" value="1" onchange="recalc()" /><input type="hidden" name="hfAmount" /></td>'
                    + '<td><input type="text" name="txtWaiterName" /><input type="hidden" name="hfWaiterCode" /></td><td><a href="#" onclick="this.parentNode.parentNode.remove();recalc();return false;">删除</a></td>';
                el('divItemPicker').innerHTML = '';
                recalc();
            }
            // A member's price of the item (get_chargeitem_discount.aspx: "2|会员价" or "1|折扣"); 散客 pay the price.
            function memberPrice(itemCode, price) {
                if (!el('hfMemberLevelCode').value || el('ckbIsFreeCustomer').checked) return price;
                var xhr = new XMLHttpRequest();
                xhr.open('GET', 'get_chargeitem_discount.aspx?itemcode=' + encodeURIComponent(itemCode) + '&levelcode=' + encodeURIComponent(el('hfMemberLevelCode').value), false);
                xhr.send();
                var v = xhr.responseText.split('|');
                return v.length != 2 ? price : v[0] == '2' ? v[1] : (parseFloat(price) * parseFloat(v[1])).toFixed(2);
            }
            // Totals of the bill's rows: the original price, what is charged, and what is paid besides the voucher.
            function recalc() {
                var total = 0, charges = 0, rows = el('tbItems').rows;
                for (var i = 1; i < rows.length; i++) {
                    var q = parseFloat(rows[i].querySelector('[name=txtQuantity]').value) || 0;
                    var f = parseFloat(rows[i].querySelector('[name=txtFinalPrice]').value) || 0;
                    total += (parseFloat(rows[i].querySelector('[name=hfPrice]').value) || 0) * q;
                    charges += f * q;
                    rows[i].querySelector('[name=hfAmount]').value = (f * q).toFixed(2);
                }
                var voucher = el('hfVoucherNo').value ? parseFloat(el('hfVoucherFaceValue').value) || 0 : 0;
                el('hfTotalAmount').value = el('txtTotalAmount').value = total.toFixed(2);
                el('hfTotalCharges').value = el('txtChargeAmount').value = charges.toFixed(2);
                el('txtDiscountAmount').value = (total - charges).toFixed(2);
                el('hfPayAmount').value = el('txtRealChargeAmount').value = Math.max(charges - voucher, 0).toFixed(2);
            }
            function readVoucher() {
                var xhr = new XMLHttpRequest(), v = null;
                xhr.open('GET', '/modules/member/datasrc/get_membervoucherinfo_json.aspx?memberid=' + encodeURIComponent(el('hfMemberID').value) + '&voucherno=' + encodeURIComponent(el('txtVoucherNo').value), false);
                xhr.send();
                try { v = JSON.parse(xhr.responseText); } catch (e) { }
                el('hfVoucherNo').value = v ? v.VoucherNo : ''; el('hfVoucherName').value = v ? v.Voucher_Name : ''; el('hfVoucherFaceValue').value = v ? v.Face_Value : '0';
                el('spanVoucher').innerHTML = v ? v.Voucher_Name + ' 面值 ' + v.Face_Value + ' 有效期至 ' + v.Voucher_Expire_Date : '没有找到该会员的这张代金券';
                recalc();
            }
            // The shop's consume strategy for this customer and amount (apply_consume_salestategy.aspx): its discount is taken off what is paid.
            function applyStrategy() {
                recalc();
                var xhr = new XMLHttpRequest(), r = null;
                xhr.open('GET', 'apply_consume_salestategy.aspx?customerType=' + (el('ckbIsFreeCustomer').checked ? '1' : '2') + '&memberID=' + encodeURIComponent(el('hfMemberID').value) + '&consumeAmount=' + el('hfTotalCharges').value, false);
                xhr.send();
                try { r = JSON.parse(xhr.responseText); } catch (e) { }
                el('hfStrategyCode').value = r ? r.strategyCode : ''; el('hfStrategyName').value = r ? r.strategyName : '';
                el('spanStrategy').innerHTML = r ? r.strategyName + ' 优惠 ' + r.discountAmount : '没有适用的营销策略';
                if (r) {
                    el('hfTotalCharges').value = el('txtChargeAmount').value = (parseFloat(el('hfTotalCharges').value) - parseFloat(r.discountAmount)).toFixed(2);
                    el('hfPayAmount').value = el('txtRealChargeAmount').value = Math.max(parseFloat(el('hfPayAmount').value) - parseFloat(r.discountAmount), 0).toFixed(2);
                    el('txtDiscountAmount').value = (parseFloat(el('hfTotalAmount').value) - parseFloat(el('hfTotalCharges').value)).toFixed(2);
                }
            }
            // 收款 and 找零 go in the query (sk, zl), as the code-behind reads them.
            function settle() {
                el('divItemPicker').innerHTML = '';
                history.replaceState(null, '', location.pathname + '?sk=' + encodeURIComponent(el('txtSk').value || 0) + '&zl=' + encodeURIComponent(el('txtZl').value || 0));
                return postAct('add');
            }
        </script>
        <input type="hidden" name="hfTotalCharges" id="hfTotalCharges" value="0" />
    </form>
</body>
</html>

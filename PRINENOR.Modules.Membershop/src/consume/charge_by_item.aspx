<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_item"
    CodeBehind="charge_by_item.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_by_item</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <div>会员（手机号或卡号） <input type="text" id="txtMemberKey" onkeydown="if (event.keyCode == 13) { findMember(); return false; }" /> <input type="button" value="查找会员" onclick="findMember()" /> <span id="spanMember"></span></div>
        <input type="hidden" id="hfMemberID" name="hfMemberID" /><input type="hidden" id="hfMemberName" name="hfMemberName" /><input type="hidden" id="hfCardNo" name="hfCardNo" /><input type="hidden" id="hfMobileNo" name="hfMobileNo" /><input type="hidden" id="hfMemberLevelCode" />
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
                set('hfMemberID', m ? m.memberID : ''); set('hfMemberName', m ? m.membername : ''); set('hfCardNo', m ? m.cardno : ''); set('hfMobileNo', m ? m.mobileno : ''); set('hfMemberLevelCode', m ? m.levelcode : '');
                document.getElementById('spanMember').innerHTML = m ? m.membername + ' 卡号 ' + m.cardno + ' 手机 ' + m.mobileno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints + ' ' + m.levelname : '没有找到该会员';
                if (m && typeof onMemberFound == 'function') onMemberFound(m);
            }
        </script>
        <div>散客 <input type="checkbox" name="ckbIsFreeCustomer" value="1" /> 商户 <input type="text" id="txtMerchant" name="txtMerchant" /><input type="hidden" id="txtMerchant_hiddenValue" name="txtMerchant_hiddenValue" /> <select onchange="pickInto(this, 'txtMerchant')"><option value="">请选择</option><% foreach (System.Data.DataRow r in PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetDataList("Merchant_Status='1'", "Merchant_Code ASC").Rows) { %><option value="<%= r["Merchant_Code"] %>"><%= HttpUtility.HtmlEncode(r["Merchant_Name"]) %></option><% } %></select></div>
        <div>项目编码 <input type="text" id="txtItemCode" /> <input type="button" value="添加项目" onclick="addItem()" /> <a href="get_chargeitem_list.aspx" target="_blank">项目列表</a></div>
        <table id="tbItems"><tr><td>项目</td><td>规格</td><td>单位</td><td>单价</td><td>成交价</td><td>数量</td><td>服务人员</td><td>设备ID（以|分隔）</td><td></td></tr></table>
        <div>合计 <span id="spanTotal">0.00</span> 应收 <span id="spanCharges">0.00</span></div>
        <input type="hidden" id="hfTotalAmount" name="hfTotalAmount" value="0" /><input type="hidden" id="hfTotalCharges" name="hfTotalCharges" value="0" /><input type="hidden" id="hfPayAmount" name="hfPayAmount" value="0" /><input type="hidden" name="hfStrategyCode" />
        <div>代金券号 <input type="text" name="hfVoucherNo" /> 面值 <input type="text" id="hfVoucherFaceValue" name="hfVoucherFaceValue" value="0" onchange="calc()" /></div>
        <div>欠款客户 <input type="text" name="txtDebtCustomerName" /> 欠款人手机 <input type="text" name="txtDebtMobileNo" />（支付方式为欠费记账时）</div>
        <div>收款 <input type="text" id="txtSK" /> 备注 <input type="text" name="txtRemark" /></div>
        密码 <input type="password" id="txtPassword" name="txtPassword" />
        打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForMember" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForFreeCustomer" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfSystemApplyMode" runat="server" />
        <asp:HiddenField ID="hfChargeItemInputMode" runat="server" />
        <div>在线支付单号 <input type="text" id="hfPayonlineOrderNo" name="hfPayonlineOrderNo" /> <input type="button" value="在线收款" onclick="payOnline()" /></div>
        <script type="text/javascript">
            // a pay type with a payment interface (datasrc/get_paymentinfo_json, get_paymentinterfaceinfo_json) is taken on the plugin's
            // order_pay page (its Interface_OrderPay_URL), opened with the amount, the member and the business type
            function payOnline() {
                var get = function (url, done) { var xhr = new XMLHttpRequest(); xhr.open('GET', url, true); xhr.onload = function () { var o = null; try { o = JSON.parse(xhr.responseText); } catch (e) { } done(o); }; xhr.send(); };
                get('/modules/membershop/datasrc/get_paymentinfo_json.aspx?paytypeCode=' + encodeURIComponent(document.getElementById('ddlPayTypes').value), function (p) {
                    if (!p || !p.Payment_Interface_ID) { showResult('该支付方式不是在线支付'); return; }
                    get('/modules/membershop/datasrc/get_paymentinterfaceinfo_json.aspx?interfaceID=' + encodeURIComponent(p.Payment_Interface_ID), function (i) {
                        if (!i || !i.Interface_OrderPay_URL) { showResult('该支付接口没有支付页面'); return; }
                        var m = document.getElementById('hfMemberID');
                        window.open(i.Interface_OrderPay_URL + '?total_fee=' + encodeURIComponent(document.getElementById('hfPayAmount').value) + '&memberID=' + encodeURIComponent(m ? m.value : '') + '&biztype=2');
                    });
                });
            }
            // the plugin's page hands back the paid order's number
            function setPayonlineOrderNo(orderNo) { document.getElementById('hfPayonlineOrderNo').value = orderNo; }
        </script>
        <input type="button" value="收银" onclick="return chargeNow()" />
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
            function post(act, body, done) {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=' + act, true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { done(xhr.responseText); };
                xhr.send(body);
            }
            function hidden(name, value) { return '<input type="hidden" name="' + name + '" value="' + String(value).replace(/"/g, '&quot;') + '" />'; }
            // a row per item (datasrc/get_chargeiteminfo_json), its specs from act loadSpecs, a spec's price from act getItemPrice
            function addItem() {
                var code = document.getElementById('txtItemCode').value, xhr = new XMLHttpRequest();
                xhr.open('GET', '/modules/membershop/datasrc/get_chargeiteminfo_json.aspx?itemcode=' + encodeURIComponent(code), true);
                xhr.onload = function () {
                    var it = null; try { it = JSON.parse(xhr.responseText); } catch (e) { }
                    if (!it || !it.Item_Code) { showResult('没有该项目：' + code); return; }
                    var row = document.getElementById('tbItems').insertRow(-1);
                    row.innerHTML = '<td>' + it.Item_Name + hidden('hfItemType', it.Item_Type) + hidden('hfItemCategory', it.Category_Code) + hidden('hfItemName', it.Item_Name) + hidden('hfItemCode', it.Item_Code)
                        + hidden('hfUnit', it.Unit) + hidden('hfPrice', it.Price) + hidden('hfAmount', it.Price) + hidden('hfWaiterCode', '') + hidden('hfExtendKeyValues', '')
                        + '<input type="hidden" name="hfItemSpecCode" value="" /><input type="hidden" name="hfItemSpecValue" value="" /></td>'
                        + '<td><select onchange="chooseSpec(this)"><option value="">-</option></select></td><td>' + it.Unit + '</td><td class="price">' + it.Price + '</td>'
                        + '<td><input type="text" name="txtFinalPrice" size="6" value="' + it.Price + '" onchange="calc()" /></td><td><input type="text" name="txtQuantity" size="4" value="1" onchange="calc()" /></td>'
                        + '<td><input type="text" name="txtWaiterName" size="6" /></td><td><input type="text" name="hfItemDeviceIDs" size="10" /></td><td><input type="button" value="删除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode); calc();" /></td>';
                    var select = row.getElementsByTagName('select')[0];
                    post('loadSpecs', 'itemCode=' + encodeURIComponent(it.Item_Code), function (r) {
                        var specs = []; try { specs = JSON.parse(r); } catch (e) { }
                        for (var i = 0; i < specs.length; i++) select.options.add(new Option(specs[i].specValue, specs[i].specCode));
                    });
                    memberPrice(row, it);
                    calc();
                };
                xhr.send();
            }
            // a member's 成交价 (get_chargeitem_discount: "2|会员价" or "1|折扣"); 散客 pay the price
            function memberPrice(row, it) {
                var level = document.getElementById('hfMemberLevelCode').value;
                if (!level || document.getElementsByName('ckbIsFreeCustomer')[0].checked) return;
                var xhr = new XMLHttpRequest();
                xhr.open('GET', 'get_chargeitem_discount.aspx?itemcode=' + encodeURIComponent(it.Item_Code) + '&levelcode=' + encodeURIComponent(level), true);
                xhr.onload = function () {
                    var v = xhr.responseText.split('|');
                    if (v.length != 2) return;
                    row.querySelector('[name=txtFinalPrice]').value = v[0] == '2' ? v[1] : (parseFloat(it.Price) * parseFloat(v[1])).toFixed(2);
                    calc();
                };
                xhr.send();
            }
            function chooseSpec(select) {
                var row = select.parentNode.parentNode;
                row.querySelector('[name=hfItemSpecCode]').value = select.value;
                row.querySelector('[name=hfItemSpecValue]').value = select.value ? select.options[select.selectedIndex].text : '';
                if (select.value) post('getItemPrice', 'itemSpecCode=' + encodeURIComponent(select.value), function (price) {
                    row.querySelector('[name=hfPrice]').value = price; row.querySelector('.price').innerHTML = price; row.querySelector('[name=txtFinalPrice]').value = price; calc();
                });
            }
            // 合计 = Σ单价×数量, 应收 = Σ成交价×数量, 支付 = 应收 - 代金券
            function calc() {
                var rows = document.getElementById('tbItems').rows, total = 0, charges = 0;
                for (var i = 1; i < rows.length; i++) {
                    var q = parseFloat(rows[i].querySelector('[name=txtQuantity]').value) || 0, f = parseFloat(rows[i].querySelector('[name=txtFinalPrice]').value) || 0;
                    total += (parseFloat(rows[i].querySelector('[name=hfPrice]').value) || 0) * q; charges += f * q;
                    rows[i].querySelector('[name=hfAmount]').value = (f * q).toFixed(2);
                }
                document.getElementById('hfTotalAmount').value = total.toFixed(2); document.getElementById('spanTotal').innerHTML = total.toFixed(2);
                document.getElementById('hfTotalCharges').value = charges.toFixed(2); document.getElementById('spanCharges').innerHTML = charges.toFixed(2);
                var pay = charges - (parseFloat(document.getElementById('hfVoucherFaceValue').value) || 0);
                document.getElementById('hfPayAmount').value = (pay > 0 ? pay : 0).toFixed(2);
            }
            // the cash given (sk) and the change (zl) go in the query, as the code reads them
            function chargeNow() {
                calc();
                var pay = parseFloat(document.getElementById('hfPayAmount').value) || 0, sk = parseFloat(document.getElementById('txtSK').value) || pay;
                history.replaceState(null, '', location.pathname + '?sk=' + sk.toFixed(2) + '&zl=' + (sk - pay).toFixed(2));
                return saveWithPassword('add');
            }
        </script>
        <a href="charge_by_simple.aspx">快速消费</a> <a href="pc_charge_edit.aspx">计次消费</a> <a href="charge_by_point.aspx">积分消费</a> <a href="chargebook_editlist.aspx">消费单据</a> <a href="charge_cx.aspx">消费撤销</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

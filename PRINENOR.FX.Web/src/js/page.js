// The one script every view includes (/js/page.js): postAct for a page's act buttons, and the list
// helpers around the base pages' doCallBack / receiveServerResult.

// Shows an answer in the view's divResult (made at the end of the form where the view has none).
function showResult(text) {
    var box = document.getElementById('divResult');
    if (!box) {
        box = document.createElement('div');
        box.id = 'divResult';
        (document.forms[0] || document.body).appendChild(box);
    }
    box.innerHTML = text;
}

// A picker's lookup answer "count|table|note" (the pickers' data pages): the table and its note, or 没有找到.
function pickAnswer(text) {
    var p = text.split('|');
    return p.length < 3 ? (text || '没有找到') : (p[0] == '0' ? '没有找到' : p.slice(1, -1).join('|') + p[p.length - 1]);
}

// A list picked into a SmartDropDownList's pair of boxes: the option's text into BOX (none for the empty option) and its
// value, the code the page reads, into BOX_hiddenValue.
function pickInto(select, box) {
    document.getElementById(box).value = select.value ? select.options[select.selectedIndex].text : '';
    document.getElementById(box + '_hiddenValue').value = select.value;
}

// A JSON date ("/Date(ms)/", as JSONHelper.ToJson writes it) shown as yyyy-MM-dd HH:mm; any other value as it is.
function dateText(v) { var m = /^\/Date\((-?\d+)\)\/$/.exec(v), t = m && new Date(+m[1]), p = function (n) { return (n < 10 ? '0' : '') + n; }; return m ? t.getFullYear() + '-' + p(t.getMonth() + 1) + '-' + p(t.getDate()) + ' ' + p(t.getHours()) + ':' + p(t.getMinutes()) : v; }

// A payment plugin's ok answer ("ok|order number"): the number handed back to the counter page that opened it (its setPayonlineOrderNo: 在线支付单号).
function payonlineBack(r) {
    var no = r.substring(3), w = window.opener, back = w && !w.closed && w.setPayonlineOrderNo;
    if (back) w.setPayonlineOrderNo(no);
    showResult('操作成功：' + no + (back ? '（已填入收银页的在线支付单号）' : ''));
}

// The form's province/city/district lists (province1, city1, zone1: "code|name") filled from /scripts/utils/citys.js, which
// 023's 刷新地区 writes; a city list follows its province, a district list its city. The values given ("code|name") are picked.
function areaLists(province, city, zone) {
    var f = document.forms[0], ps = f.province1, cs = f.city1, zs = f.zone1;
    if (typeof provinceArray == 'undefined') return;
    var fill = function (sel, list, v) {
        sel.options.length = 1;
        for (var i = 0; i < list.length; i++) {
            sel.options.add(new Option(list[i].split('|')[1], list[i]));
            if (v && list[i].split('|')[0] == v.split('|')[0]) sel.selectedIndex = i + 1;
        }
    };
    var under = function (arr, v) { for (var i = 0; i < arr.length; i++) if (v && arr[i][0] == v.split('|')[0]) return arr[i].slice(1); return []; };
    ps.onchange = function () { fill(cs, under(cityArray, ps.value)); cs.onchange(); };
    cs.onchange = function () { fill(zs, under(zoneArray, cs.value)); };
    fill(ps, provinceArray, province); fill(cs, under(cityArray, ps.value), city); fill(zs, under(zoneArray, cs.value), zone);
}

// A settle page's saved address (its ?act=getAddrInfo answer, the address as JSON) filled into the receiver's fields and region lists.
function loadAddr(id) {
    if (!id) return;
    var x = new XMLHttpRequest();
    x.open('POST', location.pathname + '?act=getAddrInfo', true);
    x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    x.onload = function () {
        if (!x.responseText) return;
        var a = JSON.parse(x.responseText), f = document.forms[0];
        f.txtName.value = a.Customer_Name || ''; f.txtMobileNo.value = a.Customer_Mobile || ''; f.txtPhone.value = a.Customer_Phone || ''; f.txtAddress.value = a.Address || '';
        areaLists(a.Province_Code + '|' + a.Province_Name, a.City_Code + '|' + a.City_Name, a.District_Code + '|' + a.District_Name);
    };
    x.send('addrID=' + id);
}

// A point-card sale's chosen card (ddlPointCards; 023's datasrc/get_pointcardinfo_json): its price, type, valid term and enable rule
// (024's PointCardEnableRuleConverter words) in the view's labels, and 应付 (lblTotalAmount) as total(card) gives it.
function showPointCard(total) {
    var id = document.getElementById('ddlPointCards').value, xhr = new XMLHttpRequest();
    var set = function (label, v) { var el = document.getElementById(label); if (el) el.innerHTML = v; };
    xhr.open('GET', '/modules/membershop/datasrc/get_pointcardinfo_json.aspx?cardid=' + encodeURIComponent(id), true);
    xhr.onload = function () {
        var c = null; try { c = JSON.parse(xhr.responseText); } catch (e) { }
        set('lblPointCardPrice', c ? c.cardPrice : ''); set('lblPointCardType', c ? c.cardTypeName : '');
        set('lblPointCardValidTerm', c ? c.validTermNumber + c.validTermUnit : '');
        set('lblPointCardEnableRule', c ? { '1': '即时生效', '2': '月初生效' }[c.enableRule] || c.enableRule : '');
        set('lblTotalAmount', total(c));
    };
    if (id) xhr.send();
}

// The day reports (017's 营业日报 and 查询-日报, 023's 日报): the figures (master_dayreport_getstatdata.aspx at URL) for the shop
// given and the dates in txtBeginDate / txtEndDate into the view's [data-key] spans, as the 日结 pages fill theirs, and
// 分类销售 (fenleixiaoshou) one row a category with its amount in tbReport; else the page's answer (error) is shown.
function loadDayReport(url, shopCode) {
    var xhr = new XMLHttpRequest(), d = null, el = function (id) { return document.getElementById(id); }, html = '';
    xhr.open('GET', url + '?shopcode=' + encodeURIComponent(shopCode) + '&begindate=' + encodeURIComponent(el('txtBeginDate').value) + '&enddate=' + encodeURIComponent(el('txtEndDate').value), false);
    xhr.send();
    try { d = JSON.parse(xhr.responseText); showResult(''); } catch (e) { d = { fenleixiaoshou: [] }; showResult(xhr.responseText); }
    var spans = document.querySelectorAll('[data-key]');
    for (var i = 0; i < spans.length; i++) spans[i].innerHTML = d[spans[i].getAttribute('data-key')] || '';
    for (var i = 0; i < d.fenleixiaoshou.length; i++) html += '<tr><td>' + d.fenleixiaoshou[i].name + '</td><td>' + d.fenleixiaoshou[i].value + '</td></tr>';
    el('tbReport').innerHTML = html;
}

// Posts the form's fields to this page's ?act=NAME (its other query values kept) and shows the answer:
// "ok..." as 操作成功 (or goes to next, a page or a function given the answer), else the error text the page returns (its "01|" code left off).
// An upgrade test's "S:code|name" reads as the level it can go to; its "F:"/"E:" refusals as their text.
// With state, the page's own state (__VIEWSTATE, ...) goes too: a postback, for code that reads its server controls.
function postAct(act, next, state) {
    var form = document.forms[0], data = [], files = false;
    for (var i = 0; i < form.elements.length; i++) {
        var el = form.elements[i];
        if (el.type == 'file' && el.files && el.files.length) files = true;
    }
    var body = files ? new FormData() : null;
    for (var i = 0; i < form.elements.length; i++) {
        var el = form.elements[i];
        if (!el.name || (!state && el.name.indexOf('__') == 0) || el.disabled || el.type == 'button' || el.type == 'submit'
            || ((el.type == 'checkbox' || el.type == 'radio') && !el.checked)) continue;
        var values = [];
        if (el.type == 'select-multiple') {
            for (var j = 0; j < el.options.length; j++) if (el.options[j].selected) values.push(el.options[j].value);
        } else if (el.type != 'file') values.push(el.value);
        for (var j = 0; j < values.length; j++) {
            if (files) body.append(el.name, values[j]);
            else data.push(encodeURIComponent(el.name) + '=' + encodeURIComponent(values[j]));
        }
        if (files && el.type == 'file') for (var j = 0; j < el.files.length; j++) body.append(el.name, el.files[j]);
    }
    var query = location.search.replace(/^\?/, '').split('&').filter(function (p) { return p && !/^act=/i.test(p); });
    query.push('act=' + encodeURIComponent(act));
    var xhr = new XMLHttpRequest();
    xhr.open('POST', location.pathname + '?' + query.join('&'), true);
    if (!files) xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xhr.onload = function () {
        var r = xhr.responseText;
        if (r.indexOf('ok') == 0 && next) { if (typeof next == 'function') next(r); else location.href = next; return; }
        showResult(r.indexOf('ok') == 0 ? '操作成功' + (r.length > 3 ? '：' + r.substring(3) : '')
            : /^S:/.test(r) ? '可以升级到：' + r.substring(r.indexOf('|') + 1) : r.replace(/^(\d+\||[FE]:)/, ''));
    };
    xhr.send(files ? body : data.join('&'));
    return false;
}

function postActState(act, next) { return postAct(act, next, true); }

// List pages: the rows load into divMainData when the page opens, the pager's links page through
// them, and an action posts the checked rows' keys (the checkboxes named chkItem) with a reason.
var listPage = 1, listPaging = false;

// Rows (html) replace the list; any other answer (an action's "1|desc|arg"/"0|desc", the arg such as an undo's bill number
// shown after the text, or plain text) is shown, and the rows reload.
function receiveServerResult(r) {
    var paged = listPaging;
    listPaging = false;
    if (/^\s*</.test(r) || (paged && r === '')) { document.getElementById('divMainData').innerHTML = r; return; }
    showResult(/^[01]\|/.test(r) ? (r.charAt(0) == '1' ? '操作成功：' : '操作失败：') + r.substring(2).replace(/\|([\s\S]*)$/, function (s, a) { return a ? '（' + a + '）' : ''; })
        : r.replace(/^(ERROR|\d+)\|/, ''));
    if (!paged) setTimeout(function () { ObvaLinPager_pageTo(listPage); }, 0);
}

function ObvaLinPager_pageTo(page) {
    listPage = parseInt(page, 10) || 1;
    listPaging = true;
    doCallBack('PageTo|$|' + listPage);
}
function ObvaLinPager_pageDirectTo() {
    var box = document.querySelector('#divMainData input[type=text]');
    ObvaLinPager_pageTo(box ? box.value : 1);
}
function ObvaLinPager_changePageIndex() { ObvaLinPager_pageTo(prompt('页码', listPage)); }
function ObvaLinPager_changePageSize() { var n = prompt('页大小', '50'); if (n) ObvaLinPager_changePageSizeTo(n); }
function ObvaLinPager_changePageSizeTo(size) {
    var query = location.search.replace(/^\?/, '').split('&').filter(function (p) { return p && !/^pagesize=/i.test(p); });
    query.push('pagesize=' + size);
    location.search = '?' + query.join('&');
}

function checkedIds() {
    var ids = [], boxes = document.getElementsByName('chkItem');
    for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(boxes[i].value);
    return ids.join(',');
}

// The reason an action carries: the view's txtReason, or its ddlCXReason list.
function listReason() {
    var el = document.querySelector('[id$=txtReason]') || document.querySelector('[id$=ddlCXReason]');
    return el ? el.value : '';
}

function listAct(act) {
    var ids = checkedIds();
    if (!ids) { showResult('请选择要操作的记录！'); return false; }
    doCallBack(act + '|' + ids + '$' + listReason() + '|' + listPage);
    return false;
}

// An import page's note link 点此查看失败明细: the page's own list of the refused rows (its *_importerrors link).
function viewerrors() { var a = document.querySelector('a[href*="importerrors"]'); if (a) location.href = a.href; }

// The undo icon of a bill row (the base pages' ShowCXIcon).
function scx(key, bizNo) {
    if (confirm('撤销单据 ' + (bizNo || '') + '？')) doCallBack('CX|' + key + '$' + listReason() + '|' + listPage);
}

window.addEventListener('load', function () {
    if (typeof doCallBack != 'function' || !document.getElementById('divMainData')) return;
    var page = document.querySelector('[id$=hfCurrPage]');
    ObvaLinPager_pageTo(page && page.value ? page.value : 1);
});

// 礼品商城的购物车（021 桌面版与 022 手机版的 gift_view、shoppingcart、settle、settle_suc 共用，结算页之前不经服务器）：
// 所选礼品存于浏览器（localStorage），结算页把它们作为 settle.aspx 所读的字段（每件礼品一组 hfItemType ... txtQuantity）随表单提交。
function cartItems() {
    try { return JSON.parse(localStorage.getItem('obnevel_giftcart') || '[]'); } catch (e) { return []; }
}
function cartSave(items) { localStorage.setItem('obnevel_giftcart', JSON.stringify(items)); }

// item: { type, category, name, code, unit, price, pic }
function cartAdd(item, quantity) {
    var items = cartItems(), n = parseInt(quantity, 10) || 1;
    for (var i = 0; i < items.length; i++) if (items[i].code == item.code) { items[i].quantity += n; cartSave(items); return; }
    item.quantity = n;
    items.push(item);
    cartSave(items);
}
function cartSetQuantity(code, quantity) {
    var items = cartItems(), n = parseInt(quantity, 10) || 0, kept = [];
    for (var i = 0; i < items.length; i++) {
        if (items[i].code == code) items[i].quantity = n;
        if (items[i].quantity > 0) kept.push(items[i]);
    }
    cartSave(kept);
}
function cartClear() { cartSave([]); }

function cartEncode(s) { return String(s == null ? '' : s).replace(/&/g, '&amp;').replace(/"/g, '&quot;').replace(/</g, '&lt;'); }

// 购物车的行：withFields 为结算页所用（每件礼品的字段，数量 txtQuantity 可改）
function cartRender(boxId, withFields) {
    var items = cartItems(), html = '<table><tr><td>礼品</td><td>编码</td><td>分值</td><td>数量</td><td>小计</td><td></td></tr>', total = 0;
    for (var i = 0; i < items.length; i++) {
        var it = items[i], amount = it.price * it.quantity;
        total += amount;
        html += '<tr><td>' + cartEncode(it.name) + '</td><td>' + cartEncode(it.code) + '</td><td>' + it.price + '/' + cartEncode(it.unit) + '</td>'
            + '<td><input type="text" size="4" name="txtQuantity" value="' + it.quantity + '" onchange="cartSetQuantity(\'' + cartEncode(it.code) + '\', this.value); cartRender(\'' + boxId + '\', ' + withFields + ')" /></td>'
            + '<td>' + amount + '</td><td><a href="javascript:void(0)" onclick="cartSetQuantity(\'' + cartEncode(it.code) + '\', 0); cartRender(\'' + boxId + '\', ' + withFields + ')">删除</a>';
        if (withFields) {
            var fields = { hfItemType: it.type, hfItemCategory: it.category, hfItemName: it.name, hfItemCode: it.code, hfUnit: it.unit, hfPrice: it.price, hfAmount: amount, hfItemPic: it.pic };
            for (var name in fields) html += '<input type="hidden" name="' + name + '" value="' + cartEncode(fields[name]) + '" />';
        }
        html += '</td></tr>';
    }
    html += '</table>' + (items.length ? '' : '购物车中没有礼品。') + '<div>合计：' + total + ' 积分</div>';
    if (withFields) html += '<input type="hidden" name="hfTotalAmount" value="' + total + '" />';
    document.getElementById(boxId).innerHTML = html;
}

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.chargeitem_stockbook"
    CodeBehind="chargeitem_stockbook.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>礼品库存台账</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        礼品 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <input type="button" value="查找" onclick="return pickItems()" />
        <div id="divPick"></div>
        <script type="text/javascript">
            function el(id) { return document.getElementById(id); }
            function set(id, v) { if (el(id)) el(id).value = v; }
            function pickItems() {
                var x = new XMLHttpRequest();
                x.open('GET', 'get_chargeitem_forstockin.aspx?keywords=' + encodeURIComponent(el('txtItemName').value), true);
                x.onload = function () { var p = x.responseText.split('|'); el('divPick').innerHTML = p.length > 1 ? p[1] : (p[0] == '0' ? '没有找到' : x.responseText); };
                x.send();
                return false;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var c = tr.cells;
                set('txtItemName_hiddenValue', c[0].innerText.trim()); set('txtItemName', c[1].innerText.trim());
                el('divPick').innerHTML = '';
            }
        </script>

        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>日期</td><td>单号</td><td>类型</td><td>代码</td><td>名称</td><td>单位</td><td>单价</td><td>本次数量</td><td>之前数量</td><td>之后数量</td><td>金额</td><td>方向</td><td>操作员</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Biz_No") %></td><td><%# Eval("Class_Name") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("This_Quantity") %></td><td><%# Eval("Pre_Quantity") %></td><td><%# Eval("After_Quantity") %></td><td><%# Eval("Amount", "{0:F2}") %></td><td><%# Eval("Direction") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>

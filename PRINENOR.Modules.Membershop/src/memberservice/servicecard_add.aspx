<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.servicecard_add"
    CodeBehind="servicecard_add.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>添加服务卡</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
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
        添加方式 <asp:RadioButtonList ID="rbnAddType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="手工添加" Selected="True" /><asp:ListItem Value="2" Text="按消费单" /></asp:RadioButtonList>
        消费单号 <prn:TextBox ID="txtBizNo" runat="server" /> 消费单ID <input type="text" name="hfConsumeID" />
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" /><input type="hidden" id="hfItemType" name="hfItemType" /><input type="hidden" id="hfItemCategory" name="hfItemCategory" />
        <div id="divItemPick"></div>
        金额 <prn:TextBox ID="txtItemCharges" runat="server" />
        用户ID <prn:TextBox ID="txtUID" runat="server" />
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        服务说明 <prn:TextBox ID="txtServiceDesc" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        续期意向 <asp:RadioButtonList ID="rblRenewIntention" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postActState('add')" />
        <script type="text/javascript">
            // the item list that the code's onfocus names (its rows call the DataItem handlers); a row picked fills the item's fields
            var pickInput = null, pickUrl = null;
            function ObvaLinSmartDropDownList_OnfocusHandler(input, url) {
                pickInput = input; pickUrl = url;
                input.onkeyup = function () {
                    var xhr = new XMLHttpRequest();
                    xhr.open('GET', pickUrl + '?keywords=' + encodeURIComponent(input.value), true);
                    xhr.onload = function () { document.getElementById('divItemPick').innerHTML = xhr.responseText == 'error' ? '' : xhr.responseText; };
                    xhr.send();
                };
                input.onkeyup();
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var cells = tr.getElementsByTagName('td');
                document.getElementById('hfItemType').value = tr.querySelector('[name=hfItemType]').value;
                document.getElementById('hfItemCategory').value = tr.querySelector('[name=hfItemCategory]').value;
                document.getElementById('txtItemName_hiddenValue').value = cells[1].innerText.replace(/^\s+|\s+$/g, '');
                pickInput.value = cells[2].innerText.replace(/^\s+|\s+$/g, '');
                var price = cells[cells.length - 1].innerText.replace(/^\s+|\s+$/g, ''), box = document.getElementById('txtItemCharges');
                if (box && !box.value) box.value = price;
                document.getElementById('divItemPick').innerHTML = '';
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>

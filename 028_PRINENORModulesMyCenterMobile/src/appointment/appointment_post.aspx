<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.appointment.appointment_post"
    CodeBehind="appointment_post.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form2" runat="server">
        <asp:DropDownList ID="ddlShops" runat="server" />
        <prn:TextBox ID="txtAppointmentDate" runat="server" />
        <prn:TextBox ID="txtMobileNo" runat="server" />
        <prn:TextBox ID="txtCustomerRemark" runat="server" />
        <asp:HiddenField ID="hfItemID" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="提交" onclick="postAct('save')" />
        <span id="actmsg"></span>
        <script type="text/javascript">
            function postAct(a) {
                var f = document.forms[0], d = [];
                for (var i = 0; i < f.elements.length; i++) {
                    var e = f.elements[i];
                    if (!e.name || e.name.indexOf('__') == 0 || ((e.type == 'checkbox' || e.type == 'radio') && !e.checked)) continue;
                    d.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
                }
                var x = new XMLHttpRequest();
                x.open('POST', pageName + '?act=' + a + location.search.replace('?', '&'), true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { document.getElementById('actmsg').innerHTML = x.responseText.indexOf('ok') == 0 ? '已提交' : x.responseText.replace(/^01\|/, ''); };
                x.send(d.join('&'));
            }
            function keyAct() { var k = document.getElementById('hfKey'); return k && k.value ? 'update' : 'add'; }
        </script>
    </form>
</body>
</html>

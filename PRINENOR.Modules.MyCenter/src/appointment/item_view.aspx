<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.appointment.item_view"
    CodeBehind="item_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        项目：<%= HttpUtility.HtmlEncode(hfItemName.Value) %>
        门店：<asp:DropDownList ID="ddlShops" runat="server" />
        预约日期：<prn:TextBox ID="txtAppointmentDate" runat="server" />
        手机号：<prn:TextBox ID="txtMobileNo" runat="server" />
        备注：<prn:TextBox ID="txtCustomerRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfItemName" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="提交" onclick="return postAct('save')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function keyAct() { var k = document.getElementById('hfKey'); return k && k.value ? 'update' : 'add'; }
        </script>
    </form>
</body>
</html>

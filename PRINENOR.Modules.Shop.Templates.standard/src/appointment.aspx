<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.appointment"
    CodeBehind="appointment.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>门店预约</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>预约门店：<%= shopInfo == null ? "" : shopInfo.Shop_Name %></h1>
        <div>预约日期：<prn:TextBox ID="txtAppointmentDate" runat="server" /></div>
        <div>手机号：<prn:TextBox ID="txtMobileNo" runat="server" /> <input type="button" value="获取验证码" onclick="post('sendmobilevfycode');" /></div>
        <div>验证码：<asp:TextBox ID="txtMobileVerificationCode" runat="server" /></div>
        <div>备注：<prn:TextBox ID="txtCustomerRemark" runat="server" /></div>
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="提交预约" onclick="post('save');" />
        <div id="divResult"></div>
    </form>
    <script type="text/javascript">
        function post(act) {
            var form = document.getElementById("form1"), data = [];
            for (var i = 0; i < form.elements.length; i++) {
                var e = form.elements[i];
                if (e.name && e.name.indexOf("__") != 0) data.push(encodeURIComponent(e.name) + "=" + encodeURIComponent(e.value));
            }
            var xhr = new XMLHttpRequest();
            xhr.open("POST", "appointment.aspx?act=" + act, false);
            xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            xhr.send(data.join("&"));
            document.getElementById("divResult").innerHTML = xhr.responseText == "ok" ? (act == "save" ? "预约成功！" : "验证码已发送") : xhr.responseText.replace(/^01\|/, "");
        }
    </script>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.personal.personalinfo_edit"
    CodeBehind="personalinfo_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/scripts/utils/citys.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        姓名：<prn:TextBox ID="txtName" runat="server" /><br />
        性别：<asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="男" Text="男" /><asp:ListItem Value="女" Text="女" /></asp:DropDownList><br />
        出生日期：<prn:TextBox ID="txtBirthDate" runat="server" /><br />
        微信号：<prn:TextBox ID="txtWeixinNo" runat="server" /><br />
        电子邮箱：<prn:TextBox ID="txtEmail" runat="server" /><br />
        照片：<prn:TextBox ID="txtPhoto" runat="server" /><br />
        所属地区：<select name="province1"><option value="">省份</option></select>
        <select name="city1"><option value="">城市</option></select>
        <select name="zone1"><option value="">区县</option></select><br />
        <script type="text/javascript">areaLists('<%= memberInfo == null ? "" : memberInfo.Province_Code + "|" + memberInfo.Province_Name %>', '<%= memberInfo == null ? "" : memberInfo.City_Code + "|" + memberInfo.City_Name %>', '<%= memberInfo == null ? "" : memberInfo.District_Code + "|" + memberInfo.District_Name %>');</script>
        详细地址：<prn:TextBox ID="txtAddress" runat="server" /><br />
        备注：<prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('update')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function keyAct() { var k = document.getElementById('hfKey'); return k && k.value ? 'update' : 'add'; }
        </script>
    </form>
</body>
</html>

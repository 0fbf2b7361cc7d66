<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_modify"
    CodeBehind="member_modify.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>修改会员资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <br />姓名 <prn:TextBox ID="txtName" runat="server" />
        <br />性别 <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="男" Text="男" /><asp:ListItem Value="女" Text="女" /></asp:DropDownList>
        <br />出生日期 <prn:TextBox ID="txtBirthDate" runat="server" />
        <br />手机号 <prn:TextBox ID="txtMobileNo" runat="server" />
        <br />微信号 <prn:TextBox ID="txtWeixinNo" runat="server" />
        <br />电子邮件 <prn:TextBox ID="txtEmail" runat="server" />
        <br />身份证号 <prn:TextBox ID="txtIDCardNo" runat="server" />
        <br />照片 <prn:TextBox ID="txtPhoto" runat="server" />
        <br />联系地址 <prn:TextBox ID="txtAddress" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <br />地区 <select name="province1"><option value="">省份</option></select> <select name="city1"><option value="">城市</option></select> <select name="zone1"><option value="">区县</option></select>
        <script type="text/javascript" src="/scripts/utils/citys.js"></script><script type="text/javascript">areaLists('<%= HttpUtility.JavaScriptStringEncode(memberInfo.Province_Code + "|" + memberInfo.Province_Name) %>', '<%= HttpUtility.JavaScriptStringEncode(memberInfo.City_Code + "|" + memberInfo.City_Name) %>', '<%= HttpUtility.JavaScriptStringEncode(memberInfo.District_Code + "|" + memberInfo.District_Name) %>');</script>
        <br /><input type="button" value="保存" onclick="return postAct('update')" />
        <a href="#" onclick="window.open('member_uploadphoto.aspx');return false;">上传照片</a>
        <a href="member_editlist.aspx">会员列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

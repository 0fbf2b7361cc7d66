<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.member.member_modify"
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
        手机号 <prn:TextBox ID="txtMobileNo" runat="server" /><br />
        姓名 <prn:TextBox ID="txtName" runat="server" /><br />
        性别 <asp:RadioButtonList ID="rblSex" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:RadioButtonList><br />
        生日 <prn:TextBox ID="txtBirthDate" runat="server" /><br />
        微信号 <prn:TextBox ID="txtWeixinNo" runat="server" /><br />
        邮箱 <prn:TextBox ID="txtEmail" runat="server" /><br />
        身份证号 <prn:TextBox ID="txtIDCardNo" runat="server" /><br />
        地区 <select name="province1"><option value="">省份</option></select> <select name="city1"><option value="">城市</option></select> <select name="zone1"><option value="">区县</option></select>
        <script type="text/javascript" src="/scripts/utils/citys.js"></script><script type="text/javascript">areaLists('<%= memberInfo == null ? "" : HttpUtility.JavaScriptStringEncode(memberInfo.Province_Code + "|" + memberInfo.Province_Name) %>', '<%= memberInfo == null ? "" : HttpUtility.JavaScriptStringEncode(memberInfo.City_Code + "|" + memberInfo.City_Name) %>', '<%= memberInfo == null ? "" : HttpUtility.JavaScriptStringEncode(memberInfo.District_Code + "|" + memberInfo.District_Name) %>');</script><br />
        地址 <prn:TextBox ID="txtAddress" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMustCreatePassword" runat="server" />
        <input type="hidden" name="txtPhoto" value="<%= memberInfo == null ? "" : HttpUtility.HtmlAttributeEncode(memberInfo.Photo) %>" />
        <input type="button" value="保存" onclick="return postAct('update')" />
        <a href="member_info.aspx?memberID=<%= HttpUtility.UrlEncode(hfKey.Value) %>">会员信息</a> <a href="member_editlist.aspx">会员查询</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

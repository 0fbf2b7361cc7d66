<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.member.member_create"
    CodeBehind="member_create.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员办理</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员卡号 <prn:TextBox ID="txtCardNo" runat="server" /><br />
        手机号 <prn:TextBox ID="txtMobileNo" runat="server" /><br />
        姓名 <prn:TextBox ID="txtName" runat="server" /><br />
        性别 <asp:RadioButtonList ID="rblSex" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Selected="True">男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:RadioButtonList><br />
        会员级别 <asp:DropDownList ID="ddlMemberLevels" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMustCreatePassword" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" /><br />
        确认密码 <prn:TextBox ID="txtPasswordConfirm" runat="server" TextMode="Password" /><br />
        <input type="button" value="办理" onclick="return addMember()" />
        <a href="member_editlist.aspx">会员查询</a> <a href="../default.aspx">首页</a>
        <input type="hidden" name="pwd" id="pwd" />
        <div id="divResult"></div>
        <script type="text/javascript">
            // 密码随表单的 pwd 提交（页面从表单读它）
            function addMember() {
                var pwd = document.getElementById('txtPassword').value;
                if (pwd != document.getElementById('txtPasswordConfirm').value) { showResult('两次输入的密码不一致！'); return false; }
                document.getElementById('pwd').value = pwd;
                return postAct('add', 'member_create_suc.aspx');
            }
        </script>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.member_reg"
    CodeBehind="member_reg.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员注册</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" id="hfMemberCreateType" name="hfMemberCreateType" value="2" />
        姓名：<asp:TextBox ID="txtMemberName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtMemberName" ErrorMessage="姓名不能为空" />
        密码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtPassword" ErrorMessage="登录密码不能为空" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtPassword" ValidationExpression="^\S{6,20}$" ErrorMessage="登录密码不符合要求" />
        确认密码：<asp:TextBox ID="txtPasswordConfirm" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtPasswordConfirm" ErrorMessage="请再次输入密码" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtPasswordConfirm" ControlToCompare="txtPassword" ErrorMessage="两次输入的密码不一致" />
        手机号：<asp:TextBox ID="txtMobileNo" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtMobileNo" ErrorMessage="手机号不能为空" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtMobileNo" ValidationExpression="^1\d{10}$" ErrorMessage="手机号格式错误" />
        <input type="button" id="btnSendVfyCode" value="获取短信验证码" onclick="post('sendMobileVfyCode')" />
        短信验证码：<asp:TextBox ID="txtMobileVerificationCode" runat="server" />
        <asp:CheckBox ID="ckbAgreement" runat="server" Checked="true" Text="同意会员协议" /> <a href="/shop/member_agreement.aspx" target="_blank">会员协议</a>
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" id="btnReg" value="注册" onclick="post('reg')" />
        <div id="msg"></div>
    </form>
    <script type="text/javascript">
        function post(act) {
            var f = document.getElementById('Form1'), names = ['txtMemberName', 'txtPassword', 'txtPasswordConfirm', 'txtMobileNo', 'txtMobileVerificationCode', 'hfMemberCreateType'], data = [];
            for (var i = 0; i < names.length; i++) data.push(names[i] + '=' + encodeURIComponent(f.elements[names[i]].value));
            var x = new XMLHttpRequest();
            x.open('POST', pageName + '?act=' + act, true);
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.onload = function () {
                var r = x.responseText.split('|');
                if (act == 'reg' && r[0] == 'ok') {
                    location.href = '/mycenter/member_logintrans.aspx?memberid=' + r[1] + '&sign=' + encodeURIComponent(r[2]) + '&timestamp=' + r[3]
                        + (document.getElementById('hfMemberCreateType').value == '3' ? '&device=mobile' : '');
                } else {
                    document.getElementById('msg').innerHTML = r[0] == 'ok' ? '验证码已发送' : x.responseText.replace(/^01\|/, '');
                }
            };
            x.send(data.join('&'));
        }
    </script>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_modify"
    CodeBehind="member_modify.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>修改会员资料</title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtName" runat="server" />
        <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="男" Text="男" /><asp:ListItem Value="女" Text="女" /></asp:DropDownList>
        <prn:TextBox ID="txtBirthDate" runat="server" />
        <prn:TextBox ID="txtMobileNo" runat="server" />
        <prn:TextBox ID="txtWeixinNo" runat="server" />
        <prn:TextBox ID="txtEmail" runat="server" />
        <prn:TextBox ID="txtIDCardNo" runat="server" />
        <prn:TextBox ID="txtPhoto" runat="server" /> <a href="javascript:void(0);" onclick="window.open('member_uploadphoto.aspx', 'uploadphoto', 'width=420,height=240');">上传照片</a>
        <prn:TextBox ID="txtAddress" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('update')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function setMemberPhoto(fileName) { document.getElementById('txtPhoto').value = fileName; }
            function postAct(act) {
                var form = document.getElementById('Form1'), data = [];
                for (var i = 0; i < form.elements.length; i++) {
                    var el = form.elements[i];
                    if (!el.name || el.name.indexOf('__') == 0 || ((el.type == 'checkbox' || el.type == 'radio') && !el.checked)) continue;
                    data.push(encodeURIComponent(el.name) + '=' + encodeURIComponent(el.value));
                }
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=' + act, true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { document.getElementById('divResult').innerHTML = xhr.responseText.indexOf('ok') == 0 ? '操作成功' : xhr.responseText; };
                xhr.send(data.join('&'));
                return false;
            }
        </script>
    </form>
</body>
</html>

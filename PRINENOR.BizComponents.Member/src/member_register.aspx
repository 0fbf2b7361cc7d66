<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_register"
    CodeBehind="member_register.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>新会员登记</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员卡号 <prn:TextBox ID="txtCardNo" runat="server" />
        手机号 <prn:TextBox ID="txtMobileNo" runat="server" />
        姓名 <prn:TextBox ID="txtName" runat="server" />
        性别 <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="男" Text="男" /><asp:ListItem Value="女" Text="女" /></asp:DropDownList>
        出生日期 <prn:TextBox ID="txtBirthDate" runat="server" />
        微信号 <prn:TextBox ID="txtWeixinNo" runat="server" />
        邮箱 <prn:TextBox ID="txtEmail" runat="server" />
        会员级别 <prn:TextBox ID="txtLevel" runat="server" />
        <asp:HiddenField ID="txtLevel_hiddenValue" runat="server" />
        推荐人 <asp:TextBox ID="txtIntroducerName" runat="server" />
        <asp:HiddenField ID="hfIntroducerID" runat="server" />
        推荐人ID <input type="text" onchange="document.getElementById('hfIntroducerID').value=this.value" />
        客户经理 <asp:TextBox ID="txtSalesmanName" runat="server" />
        <asp:HiddenField ID="hfSalesmanCode" runat="server" />
        身份证号 <prn:TextBox ID="txtIDCardNo" runat="server" />
        照片 <prn:TextBox ID="txtPhoto" runat="server" /> <a href="javascript:void(0);" onclick="window.open('member_uploadphoto.aspx', 'uploadphoto', 'width=420,height=240');">上传照片</a>
        地区 <select name="province1"><option value="">省份</option></select> <select name="city1"><option value="">城市</option></select> <select name="zone1"><option value="">区县</option></select>
        <script type="text/javascript" src="/scripts/utils/citys.js"></script><script type="text/javascript">areaLists();</script>
        联系地址 <prn:TextBox ID="txtAddress" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <% if (extendColumns != null) foreach (var col in extendColumns) { %><%= HttpUtility.HtmlEncode(col.Col_Title) %> <input type="text" name="<%= col.Col_Name %>" value="<%= HttpUtility.HtmlAttributeEncode(col.Col_DefaultValue) %>" /><input type="hidden" name="hf_Title_<%= col.Col_Name %>" value="<%= HttpUtility.HtmlAttributeEncode(col.Col_Title) %>" />
        <% } %>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMustCreatePassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        确认密码 <prn:TextBox ID="txtPasswordConfirm" runat="server" TextMode="Password" />
        <input type="button" value="登记" onclick="return register()" />
        <input type="hidden" name="pwd" id="pwd" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function setMemberPhoto(fileName) { document.getElementById('txtPhoto').value = fileName; }
            // the page reads the password from the posted form (pwd)
            function register() {
                document.getElementById('pwd').value = document.getElementById('txtPassword').value;
                return postAct('add');
            }
        </script>
    </form>
</body>
</html>

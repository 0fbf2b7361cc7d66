<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_register"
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
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <br />会员卡号 <prn:TextBox ID="txtCardNo" runat="server" />
        <br />姓名 <prn:TextBox ID="txtName" runat="server" />
        <br />出生日期 <prn:TextBox ID="txtBirthDate" runat="server" />
        <br />手机号 <prn:TextBox ID="txtMobileNo" runat="server" />
        <br />微信号 <prn:TextBox ID="txtWeixinNo" runat="server" />
        <br />电子邮件 <prn:TextBox ID="txtEmail" runat="server" />
        <br />会员级别 <prn:TextBox ID="txtLevel" runat="server" /> <select onchange="document.getElementById('txtLevel_hiddenValue').value=this.value;document.getElementById('txtLevel').value=this.options[this.selectedIndex].text"><option value="">选择级别</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.MemberLevelDict().GetDataList("", "Level_Value ASC").Rows) { %><option value="<%= r["Level_Code"] %>"><%= r["Level_Name"] %></option><% } %></select>
        <br />身份证号 <prn:TextBox ID="txtIDCardNo" runat="server" />
        <br />照片 <prn:TextBox ID="txtPhoto" runat="server" /> <a href="#" onclick="window.open('member_uploadphoto.aspx');return false;">上传照片</a>
        <br />联系地址 <prn:TextBox ID="txtAddress" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <asp:HiddenField ID="txtLevel_hiddenValue" runat="server" />
        <br />性别 <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="男" Text="男" /><asp:ListItem Value="女" Text="女" /></asp:DropDownList>
        <br />推荐人 <asp:TextBox ID="txtIntroducerName" runat="server" />
        <br />客户经理 <asp:TextBox ID="txtSalesmanName" runat="server" />
        <asp:HiddenField ID="hfSalesmanCode" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfIntroducerID" runat="server" />
        推荐人ID <input type="text" onchange="document.getElementById('hfIntroducerID').value=this.value" />
        客户经理代码 <input type="text" onchange="document.getElementById('hfSalesmanCode').value=this.value" />
        <br />地区 <select name="province1"><option value="">省份</option></select> <select name="city1"><option value="">城市</option></select> <select name="zone1"><option value="">区县</option></select>
        <script type="text/javascript" src="/scripts/utils/citys.js"></script><script type="text/javascript">areaLists();</script>
        <br /><input type="button" value="登记" onclick="return postAct('add')" />
        <a href="member_editlist.aspx">会员列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.gift_edit"
    CodeBehind="gift_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        项目类型 <asp:RadioButtonList ID="rbnItemType" runat="server" RepeatLayout="Flow"><asp:ListItem Value="2" Text="商品" /><asp:ListItem Value="1" Text="服务" /></asp:RadioButtonList>
        项目代码 <prn:TextBox ID="txtItemCode" runat="server" />
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        输入码 <prn:TextBox ID="txtInputCode" runat="server" />
        分类 <asp:DropDownList ID="ddlCategory" runat="server" />
        计量单位 <prn:TextBox ID="txtUnit" runat="server" />
        <asp:HiddenField ID="txtUnit_hiddenValue" runat="server" />
        店内兑换分值 <prn:TextBox ID="txtCostPoints" runat="server" />
        图片 <prn:TextBox ID="txtItemImage" runat="server" /> <a href="gift_edit_uploadpic.aspx" onclick="window.open(this.href); return false;">上传图片</a>
        自动库存管理 <asp:DropDownList ID="ddlAutoStockManage" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ddlAutoStockManage" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        描述 <textarea name="txtContent" rows="3" cols="40"><%= HttpUtility.HtmlEncode(giftInfo.Item_Desc) %></textarea>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
        <a href="gift_editlist.aspx">返回列表</a>
    </form>
</body>
</html>

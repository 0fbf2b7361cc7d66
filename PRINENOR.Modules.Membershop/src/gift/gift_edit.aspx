<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_edit"
    CodeBehind="gift_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        类型 <asp:RadioButtonList ID="rbnItemType" runat="server"><asp:ListItem Value="2">商品</asp:ListItem><asp:ListItem Value="1">服务</asp:ListItem></asp:RadioButtonList>
        礼品编码 <prn:TextBox ID="txtItemCode" runat="server" />
        礼品名称 <prn:TextBox ID="txtItemName" runat="server" />
        输入码 <prn:TextBox ID="txtInputCode" runat="server" />
        分类 <asp:DropDownList ID="ddlCategory" runat="server" />
        单位 <prn:TextBox ID="txtUnit" runat="server" />
        <asp:HiddenField ID="txtUnit_hiddenValue" runat="server" />
        兑换积分 <prn:TextBox ID="txtCostPoints" runat="server" />
        图片 <prn:TextBox ID="txtItemImage" runat="server" /> <a href="gift_edit_uploadpic.aspx<%= Request.QueryString["RID"] == null ? "" : "?RID=" + Request.QueryString["RID"] %>" onclick="window.open(this.href, 'upload', 'width=600,height=300'); return false;">上传图片</a>
        库存管理 <asp:DropDownList ID="ddlAutoStockManage" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ddlAutoStockManage" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <asp:HiddenField ID="hfItemCodeCreateType" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        说明 <textarea name="txtContent" rows="4" cols="60"></textarea>
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 0 ? "add" : "update" %>')" /> <a href="gift_editlist.aspx">礼品列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

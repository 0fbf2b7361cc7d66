<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.chargeitem_edit"
    CodeBehind="chargeitem_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品/服务项目</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        项目分类 <asp:DropDownList ID="ddlCategory" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlCategory" />
        项目类型 <asp:RadioButtonList ID="rbnItemType" runat="server" RepeatLayout="Flow"><asp:ListItem Value="2" Text="商品" /><asp:ListItem Value="1" Text="服务" /></asp:RadioButtonList>
        项目代码 <prn:TextBox ID="txtItemCode" runat="server" />
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        输入码 <prn:TextBox ID="txtInputCode" runat="server" />
        单位 <prn:TextBox ID="txtUnit" runat="server" />
        <asp:HiddenField ID="txtUnit_hiddenValue" runat="server" />
        单价 <prn:TextBox ID="txtPrice" runat="server" />
        进价 <prn:TextBox ID="txtPurchasePrice" runat="server" />
        提成类型 <asp:DropDownList ID="ddlCommisionType" runat="server"><asp:ListItem Value="0" Text="不计提" /><asp:ListItem Value="1" Text="按比例计提" /><asp:ListItem Value="2" Text="按金额计提" /></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlCommisionType" />
        提成系数 <prn:TextBox ID="txtCommisionXS" runat="server" />
        会员折扣 <prn:TextBox ID="txtMemberDiscount" runat="server" />
        会员价 <prn:TextBox ID="txtMemberPrice" runat="server" />
        库存管理 <asp:DropDownList ID="ddlStockManage" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ddlStockManage" />
        库存下限 <prn:TextBox ID="txtMinLevelNumber" runat="server" />
        <table><tr id="Tr1" runat="server"><td></td></tr></table>
        支持营销策略 <asp:DropDownList ID="ddlIsSupportSaleStrategy" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ddlIsSupportSaleStrategy" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
        <a href="chargeitem_editlist.aspx">返回列表</a>
    </form>
</body>
</html>

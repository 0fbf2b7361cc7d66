<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_edit"
    CodeBehind="saleactivity_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>促销活动</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        活动类型 <asp:DropDownList ID="ddlBizType" runat="server" />
        活动名称 <prn:TextBox ID="txtActivityName" runat="server" />
        参与对象 <asp:DropDownList ID="ddlLimitCustomerType" runat="server" />
        会员级别 <asp:Repeater ID="rpMemberLevel" runat="server"><ItemTemplate><label><input type="checkbox" name="ckbMemberLevel" value="<%# Eval("Level_Code") %>" <%# SetChecked(Eval("Level_Code").ToString()) %> /><%# Eval("Level_Name") %></label> </ItemTemplate></asp:Repeater><br />
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        活动说明 <prn:TextBox ID="txtActivityDesc" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 0 ? "add" : "update" %>')" /> <a href="SaleActivity_EditList.aspx">活动列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

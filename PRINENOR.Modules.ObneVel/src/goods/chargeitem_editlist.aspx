<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.chargeitem_editlist"
    CodeBehind="chargeitem_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品/服务项目</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlItemType" runat="server" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlChargeItemStatus" runat="server" OnSelectedIndexChanged="ddlChargeItemStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="名称" /><asp:ListItem Value="2" Text="代码" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>代码</td><td>名称</td><td>类型</td><td>单位</td><td>单价</td><td>会员价</td><td>会员折扣</td><td>状态</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(Eval("Item_Type").ToString()) %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Member_Price", "{0:F2}") %></td><td><%# Eval("Member_Discount") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><a href="chargeitem_edit.aspx?RID=<%# Eval("RID") %>">修改</a> <a href="chargeitem_discountsetting_memberlevel.aspx?itemcode=<%# Eval("Item_Code") %>">会员折扣</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="删除" onclick="return listAct('Del')" /> <input type="button" value="转为全局" onclick="return listAct('ConvertToGlobal')" />
        <a href="chargeitem_edit.aspx?shopcode=<%= hfShopCode.Value %>">添加项目</a> <a href="chargeitem_import.aspx">导入</a> <a href="chargeitem_category_editlist.aspx">项目分类</a>
        <div id="divResult"></div>
    </form>
</body>
</html>

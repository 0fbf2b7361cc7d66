<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_editlist"
    CodeBehind="chargeitem_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="chargeitem_editlist.aspx">全局项目</a> <a href="chargeitem_editlist.aspx?range=1">本店项目</a>
        <a href="chargeitem_edit.aspx?shopcode=<%= hfShopCode.Value %>">新增项目</a> <a href="chargeitem_import.aspx">导入</a>
        <a href="chargeitem_in_editlist.aspx">入库单</a> <a href="chargeitem_out_editlist.aspx">出库单</a> <a href="chargeitem_donate_editlist.aspx">赠送单</a>
        <a href="chargeitem_stocklist.aspx">库存</a> <a href="chargeitem_stocktakingbill_editlist.aspx">盘点单</a> <a href="chargeitem_discountsetting_nav.aspx">会员折扣</a>
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <br />项目类型 <asp:DropDownList ID="ddlItemType" runat="server" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" AutoPostBack="true" />
        分类 <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        状态 <asp:DropDownList ID="ddlChargeItemStatus" runat="server" OnSelectedIndexChanged="ddlChargeItemStatus_SelectedIndexChanged" AutoPostBack="true" />
        预约 <asp:DropDownList ID="ddlIsSupportAppointment" runat="server" OnSelectedIndexChanged="ddlIsSupportAppointment_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="项目名称" /><asp:ListItem Value="2" Text="项目编码" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td></td><td>编码</td><td>名称</td><td>分类</td><td>单位</td><td>单价</td><td>会员价</td><td>状态</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Category_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Member_Price") %></td><td><%# PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><a href="chargeitem_edit.aspx?RID=<%# Eval("RID") %>">修改</a> <a href="chargeitem_spec_editlist.aspx?itemID=<%# Eval("RID") %>">规格</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <input type="button" value="库存管理:是" onclick="return listAct('AutoStockManage_1')" />
        <input type="button" value="库存管理:否" onclick="return listAct('AutoStockManage_0')" />
        <input type="button" value="设备号:启用" onclick="return listAct('DeviceIDEnabled_1')" />
        <input type="button" value="设备号:停用" onclick="return listAct('DeviceIDEnabled_0')" />
        <input type="button" value="支持预约" onclick="return listAct('AppointmentSupport_1')" />
        <input type="button" value="不支持预约" onclick="return listAct('AppointmentSupport_0')" />
        <input type="button" value="发布到门户" onclick="return listAct('ReleasedToPortal_1')" />
        <input type="button" value="取消发布" onclick="return listAct('ReleasedToPortal_0')" />
        <input type="button" value="转为全局项目" onclick="return listAct('ConvertToGlobal')" />
        <div id="divResult"></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
    </form>
</body>
</html>

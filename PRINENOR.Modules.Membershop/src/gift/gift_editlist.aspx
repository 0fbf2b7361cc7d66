<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_editlist"
    CodeBehind="gift_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        类型 <asp:DropDownList ID="ddlItemType" runat="server" OnSelectedIndexChanged="ddlItemType_SelectedIndexChanged" AutoPostBack="true" />
        分类 <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        状态 <asp:DropDownList ID="ddlGiftStatus" runat="server" OnSelectedIndexChanged="ddlGiftStatus_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="礼品名称" /><asp:ListItem Value="2" Text="礼品编码" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>礼品编码</th><th>礼品名称</th><th>单位</th><th>兑换分值</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Cost_Points") %></td><td><a href="gift_edit.aspx?RID=<%# Eval("RID") %>">修改</a> <a href="gift_stockbook.aspx?itemcode=<%# Eval("Item_Code") %>">台账</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <a href="gift_editlist.aspx">全局礼品</a> <a href="gift_editlist.aspx?range=1">本店礼品</a> <a href="gift_edit.aspx?shopcode=<%= hfShopCode.Value %>">新增礼品</a> <a href="gift_import.aspx">导入</a> <a href="gift_category_editlist.aspx">礼品分类</a> <a href="gift_in_editlist.aspx">入库单</a> <a href="gift_out_editlist.aspx">出库单</a> <a href="giftdonate_editlist.aspx">赠送单</a> <a href="gift_stocklist.aspx">库存</a> <a href="gift_stocktakingbill_editlist.aspx">盘点单</a>
        <input type="button" value="删除" onclick="return listAct('Del')" /> <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" /> <input type="button" value="库存管理:是" onclick="return listAct('AutoStockManage_1')" /> <input type="button" value="库存管理:否" onclick="return listAct('AutoStockManage_0')" /> <input type="button" value="转为全局礼品" onclick="return listAct('ConvertToGlobal')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

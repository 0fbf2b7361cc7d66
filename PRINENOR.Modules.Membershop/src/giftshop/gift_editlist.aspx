<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.gift_editlist"
    CodeBehind="gift_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>积分商城礼品</title>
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
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>编码</th><th>名称</th><th>单位</th><th>兑换分值</th><th>库存数量</th><th>累计兑换人次</th><th>累计兑换数量</th><th>添加日期</th><th>是否上架</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("ShopGiftID") %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Cost_Points_OnShop") %></td><td><%# Eval("Stock_Count") %></td><td><%# Eval("Total_Order_Times") %></td><td><%# Eval("Total_Order_Count") %></td><td><%# Eval("Add_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.GiftShop.GiftConverter.ReleaseStatusConverter.Convert_Value_ToText(Eval("Is_Released").ToString()) %></td><td><a href="gift_edit.aspx?RID=<%# Eval("ShopGiftID") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <a href="gift_edit.aspx">添加商城礼品</a> <a href="order_editlist.aspx">商城订单</a> <a href="../member/giftshop/notice.aspx">商城公告</a> <a href="gift_orderstat_list.aspx">礼品订购统计</a>
        <input type="button" value="发布" onclick="return listAct('Release')" /> <input type="button" value="取消发布" onclick="return listAct('UnRelease')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
    </form>
</body>
</html>

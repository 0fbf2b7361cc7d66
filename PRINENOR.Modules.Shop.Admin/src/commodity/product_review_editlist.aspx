<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.product_review_editlist"
    CodeBehind="product_review_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <h3><%= productInfo.Product_Name %> 的评论</h3>
        <asp:DropDownList ID="ddlSearchField" runat="server">
            <asp:ListItem Value="1" Text="会员编号" />
            <asp:ListItem Value="2" Text="会员名称" />
            <asp:ListItem Value="3" Text="评论内容" />
        </asp:DropDownList>
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>会员</th><th>评分</th><th>评论内容</th><th>评论时间</th><th>状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Product_Stars") %></td><td><%# Eval("Reviewed_Content") %></td><td><%# Eval("Reviewed_Date") %></td><td><%# Eval("Status").ToString() == "2" ? "已发布" : Eval("Status").ToString() == "3" ? "已关闭" : "待审核" %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="发布" onclick="return listAct('Release')" /> <input type="button" value="关闭" onclick="return listAct('Close')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            // Act answers its actions in plain words (删除成功！, 操作完毕！...): shown, then the rows reloaded
            var listReloading = false;
            function receiveServerResult(r) {
                if (r.indexOf('ERROR|') == 0) { showResult(r.substring(6)); return; }
                var rows = r == '' || r.indexOf('<') >= 0;
                if (rows) document.getElementById('divMainData').innerHTML = r; else showResult(r);
                if (!rows && !listReloading) { listReloading = true; setTimeout(function () { ObvaLinPager_pageTo(listPage); }, 0); } else listReloading = false;
            }
        </script>
    </form>
</body>
</html>

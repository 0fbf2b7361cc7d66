<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.voucher_selectvoucher_step2"
    CodeBehind="voucher_selectvoucher_step2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>选择代金券</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="searchBar" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDonateFlag" runat="server" OnSelectedIndexChanged="ddlDonateFlag_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="赠送标志" /><asp:ListItem Value="0" Text="未赠送" /><asp:ListItem Value="1" Text="已赠送" /></asp:DropDownList>
        <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="代金券编号" /><asp:ListItem Value="2" Text="使用门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>代金券编号</td><td>生效日期</td><td>失效日期</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_TakeEffect_Date", "{0:yyyy-MM-dd}") %></td><td><%# Eval("Voucher_Expire_Date", "{0:yyyy-MM-dd}") %></td><td><a href="#" onclick="return selectVoucher('<%# Eval("VoucherNo") %>')">选择</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <script type="text/javascript">
            // The chosen voucher goes into the donation page that opened the choice.
            function selectVoucher(no) {
                var w = window.opener;
                if (w && w.document.getElementById('txtVoucherNo')) {
                    w.document.getElementById('txtVoucherNo').value = no;
                    w.document.getElementById('hfVoucherNo').value = no;
                    window.close();
                } else showResult('代金券编号：' + no);
                return false;
            }
        </script>
    </form>
</body>
</html>

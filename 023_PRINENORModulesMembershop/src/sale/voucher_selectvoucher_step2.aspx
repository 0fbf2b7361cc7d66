<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.voucher_selectvoucher_step2"
    CodeBehind="voucher_selectvoucher_step2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>选择代金券券号</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="searchBar" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        赠送 <asp:DropDownList ID="ddlDonateFlag" runat="server" OnSelectedIndexChanged="ddlDonateFlag_SelectedIndexChanged" AutoPostBack="true" />
        使用 <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        顾客类型 <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="券号" /><asp:ListItem Value="2" Text="使用门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("VoucherNo") %>" /></td><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_TakeEffect_Date") %></td><td><%# Eval("Voucher_Expire_Date") %></td><td><%# Eval("Customer_Type") %></td><td><%# Eval("MemberID") %></td><td><%# Eval("Using_Flag") %></td><td><a href="#" onclick="return useVoucher('<%# Eval("VoucherNo") %>')">选用</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="voucher_selectvoucher_step1.aspx">返回</a>
        <script type="text/javascript">
            // the chosen number goes into the voucher field of the donation page that opened this one
            function useVoucher(no) {
                var box = window.opener && window.opener.document.getElementById('txtVoucherNo');
                if (box) { box.value = no; window.close(); } else showResult('券号：' + no);
                return false;
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>

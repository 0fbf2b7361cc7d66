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
        赠送 <asp:DropDownList ID="ddlDonateFlag" runat="server" OnSelectedIndexChanged="ddlDonateFlag_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" Text="赠送标志" /><asp:ListItem Value="0" Text="未赠送" /><asp:ListItem Value="1" Text="已赠送" /></asp:DropDownList>
        使用 <asp:DropDownList ID="ddlUsingFlag" runat="server" OnSelectedIndexChanged="ddlUsingFlag_SelectedIndexChanged" AutoPostBack="true" />
        顾客类型 <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="券号" /><asp:ListItem Value="2" Text="使用门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>代金券编号</th><th>有效期-起始时间</th><th>有效期-截止时间</th><th>顾客类型</th><th>会员ID</th><th>使用标志</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("VoucherNo") %>" /></td><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_TakeEffect_Date") %></td><td><%# Eval("Voucher_Expire_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(Eval("Customer_Type").ToString()) %></td><td><%# Eval("MemberID") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td><td><a href="#" onclick="return useVoucher('<%# Eval("VoucherNo") %>')">选用</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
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

<%@ Page Language="C#" AutoEventWireup="true" CodeFile="YX_editsell_type.aspx.cs" Inherits="VipUser_YX_editsell_type" %>
<%@ Register Src="top_vip.ascx" TagName="top_vip" TagPrefix="uc1" %>
<%@ Register Src="Shopclass.ascx" TagName="Shopclass" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>修改商品 - <%= SetUrl() %></title>
    <script src="js/area.js"></script>
    <script>
    // Fills the select selectName (level 1: DropDownList2, 2: select1, 3: select2) with the children of class id.
    function load(id, selectName, level) {
        var names = ['DropDownList2', 'select1', 'select2'];
        for (var i = level - 1; i < names.length; i++) document.getElementsByName(names[i])[0].options.length = 0;
        var xhr = new XMLHttpRequest();
        xhr.open('GET', 'YX_classlist.ashx?id=' + encodeURIComponent(id));
        xhr.onload = function () {
            var select = document.getElementsByName(selectName)[0];
            xhr.responseText.split('\n').forEach(function (line) {
                var comma = line.indexOf(',');
                if (comma > 0) select.options.add(new Option(line.substring(comma + 1), line.substring(0, comma)));
            });
        };
        xhr.send();
    }
    </script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <uc1:top_vip ID="top_vip1" runat="server" />
        <asp:HiddenField ID="yx_id" runat="server" />
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <asp:HiddenField ID="hidpic" runat="server" />
        <asp:HiddenField ID="yx_gmfs" runat="server" />
        <asp:HiddenField ID="yx_classid" runat="server" />
        <asp:Label ID="Error" runat="server" ForeColor="Red" />

        <asp:Panel ID="selectype" runat="server" Visible="false">
            <h3>选择商品分类</h3>
            <table><tr>
                <td><%= display_class() %></td>
                <td><select name="DropDownList2" size="14" style="width:180px" onchange="load(this.value,'select1',2)"></select></td>
                <td><select name="select1" size="14" style="width:180px" onchange="load(this.value,'select2',3)"></select></td>
                <td><select name="select2" size="14" style="width:180px"></select></td>
            </tr></table>
            <input type="hidden" name="YX_classid" value="<%= showid() %>" />
            <asp:Button ID="nextID" runat="server" Text="下一步" OnClick="nextID_Click" />
        </asp:Panel>

        <asp:Panel ID="insertpro" runat="server" Visible="false">
            <h3>修改商品</h3>
            出售方式：<asp:Image ID="Image1" runat="server" AlternateText="出售方式" /><br />
            商品分类：<asp:Label ID="classroot" runat="server" /> <asp:HyperLink ID="HyperLink1" runat="server" Text="修改分类" /><br />
            商品名称：<asp:TextBox ID="sTitle" runat="server" Width="300" /><br />
            <asp:Panel ID="pp" runat="server" Visible="false">品牌：<%= product_pp() %></asp:Panel>
            <asp:Panel ID="sx" runat="server" Visible="false">商品属性：<br /><%= product_sx() %></asp:Panel>
            商品图片：<asp:Image ID="Image2" runat="server" Width="80" AlternateText="商品图片" />
            <asp:FileUpload ID="photo" runat="server" /> (jpg、gif、bmp，500K以内)<br />
            商品说明：<br /><asp:TextBox ID="content" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /><br />
            页面风格：<input type="radio" name="SkinStyle" value="0" checked="checked" />默认 <input type="radio" name="SkinStyle" value="1" />简洁<br />
            新旧程度：<asp:DropDownList ID="cNewType" runat="server">
                <asp:ListItem Value="1">全新</asp:ListItem>
                <asp:ListItem Value="2">二手</asp:ListItem>
                <asp:ListItem Value="3">闲置</asp:ListItem>
            </asp:DropDownList><br />
            商品数量：<asp:TextBox ID="dwNum" runat="server" Width="60" /> 团购数量：<asp:Label ID="Label1" runat="server" /><br />
            <asp:Panel ID="aprice" runat="server" Visible="false">一口价：<asp:TextBox ID="dwPrice_bin" runat="server" Width="60" /> 元</asp:Panel>
            <asp:Panel ID="gmadmin" runat="server" Visible="false">每次购买数量：<asp:TextBox ID="dwOpNum" runat="server" Width="60" /></asp:Panel>
            <asp:Panel ID="Auction" runat="server" Visible="false">
                起拍价：<asp:TextBox ID="dwPrice_auc" runat="server" Width="60" /> 元
                加价幅度：<asp:TextBox ID="dwPriceToAdd" runat="server" Width="60" /> 元
            </asp:Panel>
            有效期：<asp:DropDownList ID="dwValidDuration" runat="server">
                <asp:ListItem Value="7">7天</asp:ListItem>
                <asp:ListItem Value="14">14天</asp:ListItem>
            </asp:DropDownList><br />
            所在地：<select name="prov"></select> <select name="city"></select><br />
            发票：<asp:DropDownList ID="cInvoiceType" runat="server">
                <asp:ListItem Value="1">有发票</asp:ListItem>
                <asp:ListItem Value="0">无发票</asp:ListItem>
            </asp:DropDownList>
            保修：<asp:DropDownList ID="cRepairType" runat="server">
                <asp:ListItem Value="1">有保修</asp:ListItem>
                <asp:ListItem Value="0">无保修</asp:ListItem>
            </asp:DropDownList><br />
            运费：<asp:DropDownList ID="cTransportType" runat="server" onchange="document.getElementById('cdcf').style.display=this.value=='1'?'none':''">
                <asp:ListItem Value="1">卖家承担运费</asp:ListItem>
                <asp:ListItem Value="2">买家承担运费</asp:ListItem>
            </asp:DropDownList>
            <span id="cdcf">
                平邮：<asp:TextBox ID="dwNormalMailPrice" runat="server" Width="50" />
                快递：<asp:TextBox ID="dwExpressMailPrice" runat="server" Width="50" />
                EMS：<asp:TextBox ID="dwEMSMailPrice" runat="server" Width="50" /> 元
            </span><br />
            交易方式：<asp:DropDownList ID="cSendType" runat="server">
                <asp:ListItem Value="1">款到发货</asp:ListItem>
                <asp:ListItem Value="2">货到付款</asp:ListItem>
                <asp:ListItem Value="3">见商品详情描述</asp:ListItem>
            </asp:DropDownList><br />
            店铺分类：<uc1:Shopclass ID="Shopclass1" runat="server" /><br />
            上架时间：<select name="pro_sjsj"><option value="0">立即上架</option></select><br />
            <asp:Button ID="Button1" runat="server" Text="保存修改" OnClick="Button1_Click" />
        </asp:Panel>

        <asp:Panel ID="panel3" runat="server" Visible="false">
            商品已修改。<asp:HyperLink ID="HyperLink2" runat="server" Text="查看商品" />
        </asp:Panel>
    </form>
    <% area(); %>
    <% yh(); %>
</body>
</html>

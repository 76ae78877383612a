<%@ Page Language="C#" AutoEventWireup="true" CodeFile="violation_commodity.aspx.cs" Inherits="VipUser_violation_commodity" %>
<%@ Register Src="top_vip.ascx" TagName="top_vip" TagPrefix="uc1" %>
<%@ Register TagPrefix="cc1" Namespace="Standny.WebControls" Assembly="Standny.WebControls" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>违规商品 - <%= SetUrl() %></title>
    <script>
    function checkedIds() {
        var ids = [], boxes = document.getElementsByName('YX_CH');
        for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) ids.push(boxes[i].value);
        return ids;
    }
    function delSelected() {
        var ids = checkedIds();
        if (ids.length == 0) { alert('请选择要删除的商品'); return; }
        if (confirm('确定删除选中的商品？'))
            location.href = 'violation_commodity.aspx?del=del&submitdel=' + encodeURIComponent('删除') + '&YX_CH=' + ids.join(',');
    }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <uc1:top_vip ID="top_vip1" runat="server" />
        <h3>违规下架的商品</h3>
        商品名称：<input type="text" id="sTitle" value="<%= Server.HtmlEncode(Request.QueryString["sTitle"] ?? "") %>" />
        <input type="button" value="搜索" onclick="location.href='violation_commodity.aspx?sTitle='+encodeURIComponent(document.getElementById('sTitle').value)" />
        <asp:DataGrid ID="dg1" runat="server" AutoGenerateColumns="false" CellPadding="4">
            <Columns>
                <asp:TemplateColumn HeaderText="选择">
                    <ItemTemplate><input type="checkbox" name="YX_CH" value="<%# Eval("YX_ID") %>" /></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="图片">
                    <ItemTemplate><%# dispic(Eval("YX_spic")) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="商品名称">
                    <ItemTemplate><%# Eval("YX_ProductName") %><%# gmfs(Convert.ToInt32(Eval("YX_progmfs"))) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="YX_ProPrice" HeaderText="价格" />
                <asp:BoundColumn DataField="YX_xjsj" HeaderText="下架时间" />
                <asp:BoundColumn DataField="YX_wgyy" HeaderText="违规原因" />
            </Columns>
        </asp:DataGrid>
        <cc1:WebPager ID="WebPager1" runat="server" PageSize="10" OnPageChanged="WebPager1_PageChanged" />
        <input type="button" value="删除" onclick="delSelected()" />
        <asp:Button ID="Button2" runat="server" Text="重新上架" OnClick="Button2_Click" />
    </form>
</body>
</html>

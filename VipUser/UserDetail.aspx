<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UserDetail.aspx.cs" Inherits="UserDetail" %>
<%@ Register Src="top_vip.ascx" TagName="top_vip" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>品牌管理 - <%= SetUrl() %></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc1:top_vip ID="top_vip1" runat="server" />
        <h3>我的品牌</h3>
        <asp:DataGrid ID="dg1" runat="server" AutoGenerateColumns="false" CellPadding="4">
            <Columns>
                <asp:BoundColumn DataField="yx_id" HeaderText="编号" />
                <asp:BoundColumn DataField="yx_classname" HeaderText="分类" />
                <asp:BoundColumn DataField="yx_name" HeaderText="品牌" />
                <asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="yx_id" DataNavigateUrlFormatString="UserDetail.aspx?Flag=edit&amp;YX_ID={0}" />
                <asp:HyperLinkColumn Text="删除" DataNavigateUrlField="yx_id" DataNavigateUrlFormatString="UserDetail.aspx?Flag=Del&amp;YX_ID={0}" />
            </Columns>
        </asp:DataGrid>
        <asp:Panel ID="Panel1" runat="server">
            编号：<asp:Label ID="Label1" runat="server" /><br />
            分类：<asp:Label ID="Label2" runat="server" /><br />
            品牌：<asp:TextBox ID="TextBox1" runat="server" /><br />
            <asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" />
        </asp:Panel>
    </form>
</body>
</html>

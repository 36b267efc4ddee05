<%@ Page Language="C#" MasterPageFile="~/NoAuthorizationMaster.master" Inherits="Enterprise.Certification.Web.Error" %>
<asp:Content ContentPlaceHolderID="NoAuthorizationPlaceHolder" runat="server">
    <p><asp:Literal ID="MessageDescription" runat="server" /></p>
    <asp:HyperLink ID="HomeLink" runat="server" Text="Home" />
</asp:Content>

<%@ Page Language="C#" MasterPageFile="~/NoAuthorizationMaster.master" Inherits="Enterprise.Certification.Web.CreateUser" %>
<asp:Content ContentPlaceHolderID="NoAuthorizationPlaceHolder" runat="server">
    <p><asp:Literal ID="MessageDescription" runat="server" /></p>
</asp:Content>

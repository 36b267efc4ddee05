<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.Default" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <p>No section is open to your account.</p>
</asp:Content>

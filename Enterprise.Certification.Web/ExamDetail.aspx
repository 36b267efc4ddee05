<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.ExamDetail" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <table>
        <tr><td>Test</td><td><z:ZTextLabel runat="server" BindTo="TestName" /></td></tr>
        <tr><td>Status</td><td><z:ZTextLabel runat="server" BindTo="Status" /></td></tr>
        <tr><td>Rating (%)</td><td><z:ZTextLabel runat="server" BindTo="H3_SkillTestRating" /></td></tr>
        <tr><td>Completed</td><td><z:ZTextLabel runat="server" BindTo="CompletionDate" /></td></tr>
    </table>
</asp:Content>

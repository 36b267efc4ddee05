<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.AllAssessments" %>
<%@ Register TagPrefix="uc" TagName="ExaminationList" Src="~/ExaminationListUserControl.ascx" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <uc:ExaminationList ID="ExaminationListUserControl1" runat="server" DataSourceID="AssessmentsDataSource"
        ShowPassMark="true" ShowCompletedDate="true" EmptyDataText="No assessments" />
    <z:BusinessObjectDataSource ID="AssessmentsDataSource" runat="server" SelectMethod="GetApplicantSkillTests"
        TypeName="Enterprise.Certification.Business.CertificationBizODataSourceProvider" />
</asp:Content>

// Replacement written for this project: how business code reports back to the page that called it.
namespace Enterprise.ZArchitecture.Workflow.Business
{
    public interface INotificationHandler
    {
        void ReportError(string message, string caption);
        void ReportInformation(string message, string caption);
    }
}

// Replacement written for this project: the licence usage log.
using System.Diagnostics;
using Enterprise.Licensing;

namespace Enterprise.Integration.Licensing
{
    public interface ILicenceConsumptionLogCreator
    {
        void CreateLog(LicenceCheckpoint checkpoint);
    }

    public class LicenceConsumptionLogCreator : ILicenceConsumptionLogCreator
    {
        public void CreateLog(LicenceCheckpoint checkpoint)
        {
            Trace.TraceInformation("Licence used: {0}", checkpoint.Name);
        }
    }
}

// Replacement written for this project: the licence stand-in. No licence server can be had, so
// every checkpoint is unregistered and every licence check refuses.
namespace Enterprise.Licensing
{
    public class Licence
    {
        public LicenceCheckpoint MobileTransport { get { return new LicenceCheckpoint("MobileTransport"); } }
    }

    public class LicenceCheckpoint
    {
        public LicenceCheckpoint(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsRegisteredAndNotExpired { get { return false; } }
    }
}

using System;

namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// One purchase of the in-app catalogue, identified by its store id.
    /// </summary>
    [Serializable]
    public class SingleIAP
    {
        public string Id;
    }
}

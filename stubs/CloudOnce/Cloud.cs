// Stand-in for CloudOnce: Cloud.Provider, the cloud service. This machine has none: Initialize completes the cloud load at once, reporting that no cloud data was loaded.
using System;

namespace Trollpants.CloudOnce
{
    public static class Cloud
    {
        public static readonly CloudProviderBase Provider = new CloudProviderBase();
    }

    public class CloudProviderBase
    {
        public event Action<bool> OnCloudLoadComplete;

        public void Initialize(bool activateCloudSave)
        {
            if (OnCloudLoadComplete != null) OnCloudLoadComplete(false);
        }
    }
}

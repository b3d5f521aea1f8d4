// Stand-in for Android.Runtime.ResourceIdManager (Mono.Android).
namespace Android.Runtime
{
    /// <summary>
    /// On a device this rewrites library resource ids at start; here the ids of Resource.designer.cs
    /// are the final ones, so there is nothing to update.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

// Stand-in for Unity's UnityEngine.Analytics namespace, which src/ only imports; the engine is not available here.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }
}

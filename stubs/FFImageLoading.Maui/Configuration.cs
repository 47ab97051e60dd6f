// Stand-in for FFImageLoading's settings: FFImageLoading.Config.Configuration, the
// FFImageLoading.Work.InterpolationMode enum and the FFImageLoading.Cache.CacheType enum.
using FFImageLoading.Work;

namespace FFImageLoading.Config
{
    /// <summary>
    /// This stub only stores these settings. Its image service reads only HttpReadTimeout, which it
    /// uses as the whole timeout of each HTTP fetch.
    /// </summary>
    public class Configuration
    {
        public int MaxMemoryCacheSize { get; set; }
        public bool BitmapOptimizations { get; set; } = true;
        public bool FadeAnimationEnabled { get; set; } = true;
        public bool FadeAnimationForCachedImages { get; set; } = true;
        public int FadeAnimationDuration { get; set; } = 500;
        public bool TransformPlaceholders { get; set; } = true;
        public InterpolationMode DownsampleInterpolationMode { get; set; } = InterpolationMode.Default;
        public int HttpHeadersTimeout { get; set; } = 15;
        public int HttpReadTimeout { get; set; } = 30;
        public bool VerbosePerformanceLogging { get; set; }
        public bool VerboseMemoryCacheLogging { get; set; }
        public bool VerboseLoadingCancelledLogging { get; set; }
        public bool VerboseLogging { get; set; }
        public int SchedulerMaxParallelTasks { get; set; } = 4;
        public TimeSpan DiskCacheDuration { get; set; } = TimeSpan.FromDays(30);
        public bool ExecuteCallbacksOnUIThread { get; set; }
        public bool StreamChecksumsAsKeys { get; set; } = true;
    }
}

namespace FFImageLoading.Work
{
    public enum InterpolationMode
    {
        Default = 0,
        None = 1,
        Low = 2,
        Medium = 3,
        High = 4
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

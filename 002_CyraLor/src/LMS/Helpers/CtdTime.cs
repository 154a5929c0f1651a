using System;

namespace LMS.Helpers
{
    /// <summary>
    /// The time the licence library works with: UTC.
    /// </summary>
    public static class CtdTime
    {
        public static DateTime Now()
        {
            return DateTime.UtcNow;
        }
    }
}

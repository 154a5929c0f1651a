/*
 * Stop returns seconds elapsed since the last Start and resets nothing, so it can be called
 * repeatedly.
 */
using System;

namespace CyraLor.classes
{
    public class TimeMeasure
    {
        public DateTime m_start;
        public void Start()
        {
            m_start = DateTime.Now;
        }
        public double Stop()
        {
            TimeSpan span = DateTime.Now - m_start;
            return span.TotalSeconds;
        }
    }
}

using System.Runtime.InteropServices;

namespace Win32
{
    /// <summary>
    /// High Performance Timer
    /// </summary>
    class HiPerfTimer
    {
        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        private long startTime, stopTime;
        private long freq;

        // Constructor
        public HiPerfTimer()
        {
            startTime = 0;
            stopTime = 0;

            // Throws if the system has no performance counter.
            if (QueryPerformanceFrequency(out freq) == false)
            {
                // high-performance counter not supported
                throw new System.ComponentModel.Win32Exception();
            }
        }

        // Start the timer
        public void Start()
        {
            // lets do the waiting threads there work
            System.Threading.Thread.Sleep(0);

            QueryPerformanceCounter(out startTime);
        }

        // Stop the timer
        public void Stop()
        {
            QueryPerformanceCounter(out stopTime);
        }

        // Returns the duration of the timer (in seconds)
        public double Duration
        {
            get
            {
                // Measured from Start to the last Stop.
                // Ticks divided by ticks per second. Example: 3,000,000 ticks at 10,000,000 per
                // second is 0.3 s.
                return (double)(stopTime - startTime) / (double)freq;
            }
        }
    }
}

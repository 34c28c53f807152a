/*
 * Takes a one-time snapshot of machine and process memory: Get reads the process working set and
 * the physical memory totals, converts each to whole megabytes, derives occupied memory and its
 * percentage, and hands them to the private constructor. Values never refresh, so call Get again
 * for current figures.
 */
namespace DRAVEVIO.DriveStartup.Utils.Extensions
{
    using System.Diagnostics;
    using Microsoft.VisualBasic.Devices;
    /// <summary>
    /// Help get informations about computer memory space.
    /// </summary>
    public class MemoryInfo
    {
        private readonly ulong availableMemoryInMb;
        private readonly ulong occupiedMemoryInMb;
        /// <summary>
        /// Always holds a whole number, since the constructor receives it as an int.
        /// </summary>
        private readonly double occupiedMemoryPercentage;
        private readonly int processSize;

        private MemoryInfo(ulong availableMemoryInMb, ulong occupiedMemoryInMb, int occupiedMemoryPercentage, int processSize)
        {
            this.availableMemoryInMb = availableMemoryInMb;
            this.occupiedMemoryInMb = occupiedMemoryInMb;
            this.occupiedMemoryPercentage = occupiedMemoryPercentage;
            this.processSize = processSize;
        }

        /// <summary>
        /// Get informations about computer memory's status.
        /// </summary>
        /// <returns>MemoryInfo instance</returns>
        public static MemoryInfo Get()
        {
            int processSize = 0;

            var currentProcess = Process.GetCurrentProcess();
            // Dividing by 1024 twice converts bytes to MB, dropping any remainder.
            processSize = (int)(currentProcess.WorkingSet64 / 1024 / 1024);

            var info = new ComputerInfo();
            ulong totalPhysicalMemory = info.TotalPhysicalMemory / 1024 / 1024;
            ulong availablePhysicalMemory = info.AvailablePhysicalMemory / 1024 / 1024;
            // Total and available are truncated separately before subtracting, so the result can
            // be off by one MB.
            ulong occupiedMemory = totalPhysicalMemory - availablePhysicalMemory;
            // Truncated, not rounded: 12288 of 16384 MB occupied gives 75, while 74.9 gives 74.
            int occupiedMemoryPercentage = (int)(((double)occupiedMemory / (double)totalPhysicalMemory) * 100);
            return new MemoryInfo(availablePhysicalMemory, occupiedMemory, occupiedMemoryPercentage, processSize);
        }

        /// <summary>
        /// Return the string representation of the current instance
        /// </summary>
        /// <returns>the string representation of the current instance</returns>
        public override string ToString()
        {
            // Process size is in MB, though no unit is printed.
            return "Available Memory: " + this.availableMemoryInMb + " MB\nOccpied Memory: " + this.occupiedMemoryInMb + " MB\n" +
                   "Occupied Memory Percentage: " + this.occupiedMemoryPercentage + " %\nProcess's size: " + this.processSize;
        }
    }
}

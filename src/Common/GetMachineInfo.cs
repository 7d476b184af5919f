/*
 * Four independent getters each build a display string from the runtime or from the Visual Basic
 * ComputerInfo class; they keep no state and can be called in any order.
 */
using System;
using Microsoft.VisualBasic.Devices;

namespace OBVANIA.Net.Common
{
    /// <summary>
    /// Describes this machine for the Environment part of a report.
    /// </summary>
    public class GetMachineInfo
    {
        public string GetSystemName()
        {
            return Environment.MachineName;
        }

        public string GetOperatingSystem()
        {
            return Environment.OSVersion.ToString();
        }

        public string GetProcessorInfo()
        {
            string identifier = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
            if (string.IsNullOrEmpty(identifier))
                identifier = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
            // With 8 processors and the variable unset on a 64-bit system, the result is "8 x
            // 64-bit".
            return Environment.ProcessorCount + " x " + identifier;
        }

        public string GetTotalPhysicalMemory()
        {
            // Bytes are divided by 1,048,576 with integer division, so 8,589,934,592 bytes gives
            // "8192 MB" and any remainder is dropped.
            return (new ComputerInfo().TotalPhysicalMemory / (1024 * 1024)) + " MB";
        }
    }
}

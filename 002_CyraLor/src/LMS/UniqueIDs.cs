/*
 * Builds labelled machine-identity strings from the processor ID, baseboard serial, system product
 * UUID, machine name and current user SID. The three hardware sources go through Wmi.Read, which
 * runs a WMI query, or the wmic command when the caller passes useWmicCmd. A source that reads
 * nothing still yields its label with empty brackets, such as "PROCESSOR_ID[]". A source that
 * throws is logged through UniqueID.logger and yields an empty string, so one failing source does
 * not stop the caller.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Security.Principal;
using CyraLor.classes;

namespace LMS
{
    // Machine data read through WMI, or through the wmic command when WMI cannot be used. Where
    // neither exists (Mono) the value is empty, as MacAddressUniqueID does.
    static class Wmi
    {
        internal static string Read(string wmiClass, string property, string wmicAlias, bool useWmicCmd)
        {
            if (useWmicCmd)
            {
                ProcessStartInfo info = new ProcessStartInfo("wmic", wmicAlias + " get " + property) { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true };
                using (Process process = Process.Start(info))
                {
                    // wmic prints the property name as a header line before the value, and its
                    // line ends leave blank entries. RemoveEmptyEntries drops the blanks and
                    // Skip(1) drops the header, so output "ProcessorId \r\r\nX \r\r\n" yields "X".
                    // With no value line the result is an empty string.
                    return process.StandardOutput.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).FirstOrDefault()?.Trim() ?? string.Empty;
                }
            }
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
            {
                // Only the first instance found is read. Convert.ToString turns a null property
                // into an empty string.
                foreach (ManagementObject item in searcher.Get())
                {
                    return Convert.ToString(item[property]);
                }
            }
            // Reached when the query finds no instances.
            return string.Empty;
        }
    }

    class ProcessorUniqueID : UniqueID
    {
        internal override string Get(bool useWmicCmd)
        {
            try
            {
                return "PROCESSOR_ID[" + Wmi.Read("Win32_Processor", "ProcessorId", "cpu", useWmicCmd) + "]";
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the caller gets an empty string instead of
                // an exception.
                UniqueID.logger.AuditError(ex);
            }
            return string.Empty;
        }
    }

    class MotherboardUniqueID : UniqueID
    {
        internal override string Get(bool useWmicCmd)
        {
            try
            {
                return "MOTHERBOARD_ID[" + Wmi.Read("Win32_BaseBoard", "SerialNumber", "baseboard", useWmicCmd) + "]";
            }
            catch (Exception ex)
            {
                UniqueID.logger.AuditError(ex);
            }
            return string.Empty;
        }
    }

    class UUIDUniqueID : UniqueID
    {
        internal override string Get(bool useWmicCmd)
        {
            try
            {
                return "UUID[" + Wmi.Read("Win32_ComputerSystemProduct", "UUID", "csproduct", useWmicCmd) + "]";
            }
            catch (Exception ex)
            {
                UniqueID.logger.AuditError(ex);
            }
            return string.Empty;
        }
    }

    class MachineNameUniqueID : UniqueID
    {
        internal override string Get(bool useWmicCmd)
        {
            try
            {
                return "MACHINE_NAME[" + Environment.MachineName + "]";
            }
            catch (Exception ex)
            {
                UniqueID.logger.AuditError(ex);
            }
            return string.Empty;
        }
    }

    class UserSidUniqueID : UniqueID
    {
        internal override string Get(bool useWmicCmd)
        {
            try
            {
                return "USER_SID[" + WindowsIdentity.GetCurrent().User.Value + "]";
            }
            catch (Exception ex)
            {
                UniqueID.logger.AuditError(ex);
            }
            return string.Empty;
        }
    }
}

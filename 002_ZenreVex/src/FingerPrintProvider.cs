using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace ZenreVex
{
    /// <summary>
    /// The machine's fingerprint: a hash of the Windows machine id (or /etc/machine-id elsewhere),
    /// the machine name and the processor count, so it stays the same across runs and users of one
    /// machine.
    /// </summary>
    public class FingerPrintProvider : IFingerPrintProvider
    {
        private static readonly Lazy<string> FingerPrint = new Lazy<string>(Compute);

        public string GetFingerPrint()
        {
            return FingerPrint.Value;
        }

        private static string Compute()
        {
            var source = string.Join("|", GetMachineId(), Environment.MachineName, Environment.ProcessorCount);

            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                // 16 bytes as 32 upper-case hex digits.
                return Convert.ToHexString(hash, 0, 16);
            }
        }

        private static string GetMachineId()
        {
            try
            {
                if (OperatingSystem.IsWindows())
                {
                    using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                        return key?.GetValue("MachineGuid") as string ?? string.Empty;
                }

                const string machineIdFile = "/etc/machine-id";
                return File.Exists(machineIdFile) ? File.ReadAllText(machineIdFile).Trim() : string.Empty;
            }
            catch (Exception)
            {
                // Without access to the id the fingerprint rests on the other parts alone.
                return string.Empty;
            }
        }
    }
}

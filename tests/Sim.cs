/*
 * Keeps a simulator offset area in memory and saves it to a temporary file that FSUIPC_SIM points
 * to, where the FSUIPC stub opens it. Calls to set can be chained and copy BitConverter bytes into
 * the array. save writes the whole array, and load reads back what the stub wrote. Dispose deletes
 * the file and clears the variable.
 */
using System;
using System.IO;
using System.Text;

namespace VELBELIX.Blackbox.Tests
{
    /// <summary>
    /// A stand-in simulator file of the test's own: 65536 bytes, values little-endian at their offsets, named by FSUIPC_SIM.
    /// </summary>
    internal sealed class Sim : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly byte[] area = new byte[65536];

        public Sim()
        {
            // The variable is set before any file exists, so a Sim that is never saved makes the
            // stub's Open fail.
            Environment.SetEnvironmentVariable("FSUIPC_SIM", this.path);
        }

        /// <summary>
        /// bytes is how many low-order bytes of value are copied, 2 by default. On a little-endian
        /// machine, 1000L &lt;&lt; 32 with 8 bytes puts 1000 in the upper four bytes.
        /// </summary>
        public Sim set(int address, long value, int bytes = 2)
        {
            Array.Copy(BitConverter.GetBytes(value), 0, this.area, address, bytes);
            return this;
        }

        public Sim set(int address, string text)
        {
            Encoding.ASCII.GetBytes(text).CopyTo(this.area, address);
            return this;
        }

        public Sim save()
        {
            File.WriteAllBytes(this.path, this.area);
            return this;
        }

        public byte[] load()
        {
            return File.ReadAllBytes(this.path);
        }

        public void Dispose()
        {
            File.Delete(this.path);
            Environment.SetEnvironmentVariable("FSUIPC_SIM", null);
        }
    }
}

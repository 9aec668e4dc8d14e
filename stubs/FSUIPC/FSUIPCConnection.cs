// Stand-in for the FSUIPC client library's connection, and for the simulator behind it: the simulator's
// offset area (65536 bytes, values little-endian at their offsets) is kept in the file that FSUIPC_SIM names.
using System;
using System.Collections.Generic;
using System.IO;

namespace FSUIPC
{
    public static class FSUIPCConnection
    {
        private static readonly List<Offset> offsets = new List<Offset>();
        private static readonly PayloadServices payloadServices = new PayloadServices();
        private static string simulator;

        public static PayloadServices PayloadServices
        {
            get { return payloadServices; }
        }

        internal static void Register(Offset offset)
        {
            offsets.Add(offset);
        }

        /// <summary>
        /// Opening twice just takes the file again; the FSUIPC client library throws when already
        /// open.
        /// </summary>
        public static void Open()
        {
            string path = Environment.GetEnvironmentVariable("FSUIPC_SIM");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new FSUIPCException("No simulator is running: FSUIPC_SIM names no file.");
            }
            simulator = path;
        }

        public static void Close()
        {
            simulator = null;
        }

        public static void Process()
        {
            byte[] area = ReadArea();
            bool written = false;
            foreach (Offset offset in offsets)
            {
                written |= offset.Exchange(area);
            }
            if (written)
            {
                File.WriteAllBytes(simulator, area);
            }
        }

        internal static byte[] ReadArea()
        {
            if (simulator == null)
            {
                throw new FSUIPCException("The connection is not open.");
            }
            try
            {
                return File.ReadAllBytes(simulator);
            }
            catch (IOException error)
            {
                throw new FSUIPCException("The simulator has gone: " + error.Message);
            }
        }
    }
}

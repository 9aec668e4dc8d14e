// Stand-in for the FSUIPC client library: the error it raises when the simulator cannot be reached.
using System;

namespace FSUIPC
{
    public class FSUIPCException : Exception
    {
        public FSUIPCException(string message) : base(message)
        {
        }
    }
}

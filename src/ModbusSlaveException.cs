using System;

namespace DortaRia {
    /// <summary>
    /// Base of the exceptions raised when the remote device answers with a Modbus exception reply.
    /// </summary>
    public class ModbusSlaveException : Exception {
    }
}

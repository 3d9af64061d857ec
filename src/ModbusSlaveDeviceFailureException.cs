/*
 * Exception type derived from ModbusSlaveException that adds no members or data.
 */
namespace DortaRia {
    public class ModbusSlaveDeviceFailureException : ModbusSlaveException {
        public ModbusSlaveDeviceFailureException() {
        }
    }
}

namespace DortaRia {

    /*! \ingroup Exceptions
    *  \brief This exception informs that the requested relative address is not allowed in the remote machine.
    *
    */

    public class IllegalModbusDataAddressException : ModbusSlaveException {
        /// <summary>
        /// Raised when the remote device rejects the data address of a request.
        /// </summary>
        public IllegalModbusDataAddressException() {
        }
    }
}

/*
 * Declares an empty public class with no fields, methods or behaviour.
 */
namespace DortaRia {
    public class ModbusRTUThreadService {
    }
}

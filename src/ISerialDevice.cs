/*
 * Declares the serial-link contract for a device: the supported baud rates, async reading and
 * setting of connection parameters, and registering a callback that receives those parameters.
 */
using System;
using System.Threading.Tasks;

namespace DortaRia
{
    public interface ISerialDevice
    {
        int[] SupportedBaudRates();
        Task<SerialConnectionParameters> GetSerialConnectionParameters();
        Task SetSerialConnectionParameters(SerialConnectionParameters parameters);
        void AddListener_SerialConnectionParameters(Action<object, SerialConnectionParameters> callback);
    }
}

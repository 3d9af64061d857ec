namespace DortaRia
{
    /// <summary>
    /// Generic interface for processing byte data into typed objects.
    /// </summary>
    public interface IGenericProcessor
    {
        /// <summary>
        /// Process raw byte data into the appropriate typed object.
        /// </summary>
        /// <param name="data">Raw byte data from device.</param>
        /// <param name="offset">Starting offset in the data array.</param>
        /// <returns>Processed object of the appropriate type.</returns>
        object ProcessToObject(byte[] data, int offset = 0);
    }

    /// <summary>
    /// Strongly-typed generic interface for data processors.
    /// </summary>
    /// <typeparam name="T">The type that this processor produces.</typeparam>
    public interface ITypedProcessor<T>
    {
        /// <summary>
        /// Process raw byte data into the typed object.
        /// </summary>
        /// <param name="data">Raw byte data from device.</param>
        /// <param name="offset">Starting offset in the data array.</param>
        /// <returns>Processed object of type T.</returns>
        T Process(byte[] data, int offset = 0);

        /// <summary>
        /// Convert a typed object back to raw bytes for transmission.
        /// </summary>
        /// <param name="data">The typed object to convert.</param>
        /// <returns>Raw byte representation.</returns>
        byte[] ProcessToBytes(T data);
    }
}

/*
 * Abstract base holding a value-type parameter set given at construction and replaceable later
 * through SetParameters.
 */
namespace DortaRia
{
    public abstract class ParameterizedMessageProtocol<P> where P : struct
    {
        public ParameterizedMessageProtocol(P parameters)
        {
            Parameters = parameters;
        }
        protected P Parameters { get; private set; }

        public P GetParameters() => Parameters;
        public void SetParameters(P p) => Parameters = p;
    }
}

/*
 * Declares a message that gives its bytes either complete or as content only.
 */
namespace DortaRia
{
    public interface IMessage
    {
        byte[] ToCompleteBytes();
        byte[] ToContentBytes();
    }
}

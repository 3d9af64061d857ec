/*
 * Declares an empty abstract class with no members.
 */
namespace DortaRia {
    public abstract class TransmissionType {
    }
}

/*
 * Names the stages of one exchange (writing, waiting for a response, response received) plus a
 * disconnected state, as smart enum entries numbered 1 to 4.
 */
namespace DortaRia
{
    public sealed class CommunicationStatus : Ardalis.SmartEnum.SmartEnum<CommunicationStatus>
    {
        /// <summary>
        /// The private constructor keeps these four entries the only instances.
        /// </summary>
        private CommunicationStatus(string name, int value) : base(name, value) { }

        public static readonly CommunicationStatus Writing = new CommunicationStatus(nameof(Writing), 1);
        public static readonly CommunicationStatus WaitingForResponse = new CommunicationStatus(nameof(WaitingForResponse), 2);
        public static readonly CommunicationStatus ReceivedResponse = new CommunicationStatus(nameof(ReceivedResponse), 3);
        public static readonly CommunicationStatus Disconnected = new CommunicationStatus(nameof(Disconnected), 4);
    }
}

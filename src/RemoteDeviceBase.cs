/*
 * Abstract device base declaring protocol, timeout and response-time queries and holding the
 * scheduler; GetTransmissionType needs MessageScheduler set, since it defaults to null.
 */
using System;

namespace DortaRia {
    public abstract class RemoteDeviceBase {
        public abstract Type[] SupportedMessageProtocols();

        public abstract Type CurrentMessageProtocol();

        public abstract int MaxTimeout();

        public abstract int ExpectedResponseTime();


        protected TransmissionScheduler MessageScheduler { get; set; } = null;

        public TransmissionType GetTransmissionType() {
            return MessageScheduler.GetTransmissionType();
        }
    }
}

/*
 * Sends read and write requests for a field accessor of type F through a message protocol and a
 * transmission scheduler, retrying on timeouts and reporting progress to subscribed status
 * callbacks. Read<T> and Write<T> convert between typed values and bytes by casting the accessor
 * to ITypedProcessor<T>, then call ReadBytes or WriteBytes. Those methods build one request, hold
 * a scheduler operation for every attempt and let only cancellation, failure and timeout
 * exceptions through, replacing any other exception with RequestFailureException. Subclasses
 * supply the timeout through MaxTimeout() and may override ReadBytes and WriteBytes to add
 * behaviour after a successful exchange.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaRia {
    public abstract class RemoteDevice<F> : RemoteDeviceBase, ICommunicationStatusPublisher, IDisposable {

        private static readonly ILog _log = log4net.LogManager.GetLogger("RemoteDevice");

        /// <summary>
        /// With the default of 2, ReadBytes and WriteBytes make up to 3 attempts before giving up.
        /// </summary>
        protected int TimeoutRetries { get; private set; } = 2;

        /// <summary>
        /// Callbacks run synchronously in subscription order each time NotifyStatus is called;
        /// nothing here removes them.
        /// </summary>
        protected List<Action<object, CommunicationStatus>> StatusListenerCallbacks { get; private set; } = new List<Action<object, CommunicationStatus>>();

        protected RemoteDevice(IMessageProtocol<F> protocol, TransmissionScheduler scheduler) : base() {
            MessageProtocol = protocol;
            MessageScheduler = scheduler;
        }


        protected IMessageProtocol<F> MessageProtocol { get; private set; } = null;

        /// <summary>
        /// Duplicates are not filtered, so a callback added twice is called twice per status
        /// change.
        /// </summary>
        public void SubscribeToStatus(Action<object, CommunicationStatus> callback) {
            StatusListenerCallbacks.Add(callback);
        }

        /// <summary>
        /// Runs the action synchronously on the acquired channel and releases the operation
        /// afterwards; returns false for cancellation, failure or timeout and rethrows any other
        /// exception.
        /// </summary>
        public async Task<bool> SafePerformAction(Action<TransmissionChannel, IMessageProtocol<F>> action) {
            try {
                using (var op = await this.MessageScheduler.GetTransmissionOperation()) {
                    action(op.Channel, this.MessageProtocol);
                    return true;
                }
            }
            catch (Exception e) {
                if (e is RequestCancelledException || e is RequestFailureException || e is TimeoutException) {
                    return false;
                }
                throw e;
            }
        }

        /// <summary>
        /// No range check: 0 gives a single attempt, and a negative value skips the retry loop so
        /// reads and writes throw TimeoutException without sending anything.
        /// </summary>
        public void SetMaxRetries(int retries) {
            TimeoutRetries = retries;
        }

        /// <summary>
        /// The protocol and scheduler are disposed only when they implement IDisposable.
        /// </summary>
        public virtual void Dispose() {
            if (MessageProtocol is IDisposable disposableProtocol) {
                disposableProtocol.Dispose();
            }

            if (MessageScheduler is IDisposable disposableScheduler) {
                disposableScheduler.Dispose();
            }
        }

        /// <summary>
        /// A callback that throws stops the remaining callbacks; inside ReadBytes or WriteBytes
        /// that exception usually ends up replaced by RequestFailureException.
        /// </summary>
        protected void NotifyStatus(CommunicationStatus status) {
            foreach (var cb in StatusListenerCallbacks) {
                cb(this, status);
            }
        }

        protected virtual async Task<byte[]> ReadBytes(F fieldAccessor, Action postTransmitAction = null, Action<object, TransmissionChannel> postResponseAction = null) {
            // The request is built before the try block, so errors from GetReadMessage reach the
            // caller unwrapped, and the same request object is resent on every retry.
            var request = MessageProtocol.GetReadMessage(fieldAccessor);
            try {
                using (var op = await MessageScheduler.GetTransmissionOperation()) {
                    // Loop bound example: TimeoutRetries 2 gives retry values 0, 1 and 2, which is
                    // three sends.
                    for (int retry = 0; retry < TimeoutRetries + 1; retry++) {
                        NotifyStatus(CommunicationStatus.Writing);
                        _log.Info(GetType().Name + ".Read() -> " + Utilities.ByteArrayToString(request.ToCompleteBytes(), true));
                        await MessageProtocol.SendRequest(op.Channel, request);
                        // Runs after the request is sent and before listening starts, once per
                        // attempt.
                        postTransmitAction?.Invoke();
                        NotifyStatus(CommunicationStatus.WaitingForResponse);
                        try {
                            // Waits at most MaxTimeout() per attempt; a TimeoutException here is
                            // swallowed below and the request is sent again.
                            var response = await MessageProtocol.ListenResponse(op.Channel, MaxTimeout());
                            NotifyStatus(CommunicationStatus.ReceivedResponse);
                            postResponseAction?.Invoke(response, op.Channel);
                            // Returns the content bytes rather than the complete frame that is
                            // logged for the request.
                            return response.ToContentBytes();
                        }
                        catch (TimeoutException) {
                            // Mute, next loop will throw again if exceeded.
                            // Just a bit of code duplication, but since a retry mechanism could change from protocol to protocol.
                        }
                        catch (Exception) {
                            throw;
                        }
                    }
                    // Reached only after every attempt has timed out.
                    throw new TimeoutException();
                }
            }
            catch (Exception e) {
                // The operation request, sending and callbacks are all inside this try, so any
                // exception from them other than these three types is replaced by
                // RequestFailureException without the original.
                if (e is RequestCancelledException || e is RequestFailureException || e is TimeoutException) {
                    throw;
                }
                throw new RequestFailureException();
            }
        }

        protected virtual async Task<T> Read<T>(F fieldAccessor, Action postTransmitAction = null, Action<object, TransmissionChannel> postResponseAction = null) {
            // The accessor must also implement ITypedProcessor<T>; if it does not, the cast throws
            // InvalidCastException before anything is transmitted.
            var fieldProcessor = (ITypedProcessor<T>)(object)fieldAccessor;
            var rawBytes = await ReadBytes(fieldAccessor, postTransmitAction, postResponseAction);
            return fieldProcessor.Process(rawBytes);
        }

        /// <summary>
        /// Form for typed fields, so T is inferred from the field.
        /// </summary>
        protected Task<T> Read<T>(ITypedProcessor<T> fieldAccessor, Action postTransmitAction = null, Action<object, TransmissionChannel> postResponseAction = null) {
            // The accessor must also be an F, or this cast throws.
            return Read<T>((F)fieldAccessor, postTransmitAction, postResponseAction);
        }

        protected virtual async Task WriteBytes(F fieldAccessor, byte[] data, Action postTransmitAction = null, Action<object, TransmissionChannel> postResponseAction = null) {
            // Same exchange as ReadBytes but with a write message; the response content is not
            // returned, so any response counts as success.
            var request = MessageProtocol.GetWriteMessage(fieldAccessor, data);
            try {
                using (var op = await MessageScheduler.GetTransmissionOperation()) {
                    for (int retry = 0; retry < TimeoutRetries + 1; retry++) {
                        NotifyStatus(CommunicationStatus.Writing);
                        _log.Info(GetType().Name + ".Write() -> " + Utilities.ByteArrayToString(request.ToCompleteBytes(), true));
                        await MessageProtocol.SendRequest(op.Channel, request);
                        postTransmitAction?.Invoke();
                        NotifyStatus(CommunicationStatus.WaitingForResponse);
                        try {
                            var response = await MessageProtocol.ListenResponse(op.Channel, MaxTimeout());
                            NotifyStatus(CommunicationStatus.ReceivedResponse);
                            postResponseAction?.Invoke(response, op.Channel);
                            return;
                        }
                        catch (TimeoutException) {
                            // Mute, next loop will throw again if exceeded.
                            // Just a bit of code duplication, but since a retry mechanism could change from protocol to protocol.
                        }
                        catch (Exception) {
                            throw;
                        }
                    }
                    throw new TimeoutException();
                }
            }
            catch (Exception e) {
                if (e is RequestCancelledException || e is RequestFailureException || e is TimeoutException) {
                    throw e;
                }
                throw new RequestFailureException();
            }
        }

        protected virtual async Task Write<T>(F fieldAccessor, T data, Action postTransmitAction = null, Action<object, TransmissionChannel> postResponseAction = null) {
            // Converts the value with ProcessToBytes before sending; the accessor must implement
            // ITypedProcessor<T>.
            var fieldProcessor = (ITypedProcessor<T>)(object)fieldAccessor;
            await WriteBytes(fieldAccessor, fieldProcessor.ProcessToBytes(data), postTransmitAction, postResponseAction);
        }
    }
}

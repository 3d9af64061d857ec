/*
 * Grants one caller at a time exclusive use of a channel. A request completes at once with a new
 * operation when the channel is free; otherwise its promise joins a FIFO queue. Disposing the
 * operation calls EndOperation, which clears the current operation and grants a new one to the
 * oldest waiting request. Disposing the scheduler fails the requests still waiting and disposes
 * the channel when it is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaRia
{
    /// <summary>
    /// One turn of exclusive channel use. Disposing it, for example at the end of a using block,
    /// gives the turn back.
    /// </summary>
    public class TransmissionOperation : IDisposable
    {
		public TransmissionOperation(TransmissionScheduler scheduler, TransmissionChannel channel)
        {
            Scheduler = scheduler;
            Channel = channel;
        }

        public TransmissionChannel Channel { get; private set; }
        protected TransmissionScheduler Scheduler { get; private set; }

        public void Dispose()
        {
            // A second Dispose has no effect, because EndOperation ignores an operation that is no
            // longer current.
            Scheduler.EndOperation(this);
        }
    }

    public abstract class TransmissionScheduler
    {
        public abstract TransmissionType GetTransmissionType();
        public abstract System.Threading.Tasks.Task<TransmissionOperation> GetTransmissionOperation();
        public abstract void EndOperation(TransmissionOperation op);

		public TransmissionScheduler(TransmissionChannel channel)
		{
			Channel = channel;
		}

		protected TransmissionChannel Channel { get; private set; }
	}

    public class SingleTaskTransmissionScheduler : TransmissionScheduler, IDisposable
    {

        public SingleTaskTransmissionScheduler(TransmissionChannel channel) : base(channel)
        {
        }


        /// <summary>
        /// Pending requests, granted in the order they arrived.
        /// </summary>
        protected Queue<TaskCompletionSource<TransmissionOperation>> AccessRequests { get; private set; } = new Queue<TaskCompletionSource<TransmissionOperation>>();
        /// <summary>
        /// Null while the channel is free. At most one operation holds it at a time.
        /// </summary>
        protected TransmissionOperation CurrentOperation { get; private set; }

        /// <summary>
        /// Callers may come from different threads, so the queue and the current operation are
        /// only read and changed while holding this lock.
        /// </summary>
        private readonly object _lock = new object();

        public override Task<TransmissionOperation> GetTransmissionOperation()
        {

            var promise = new TaskCompletionSource<TransmissionOperation>();
            lock (_lock)
            {
                // Example: A is granted at once, and B and C queue. When A is disposed B is
                // granted, and when B is disposed C is granted.
                if (CurrentOperation == null)
                {
                    promise.SetResult(NewOperation());
                }
                else
                {
                    AccessRequests.Enqueue(promise);
                }
            }


            return promise.Task;
        }

        public override void EndOperation(TransmissionOperation op)
        {
            lock (_lock)
            {
                // Only the current operation can end the turn, so stale or repeated ends change
                // nothing.
                if (op == CurrentOperation)
                {
                    CurrentOperation = null;
                    if (AccessRequests.Count > 0)
                    {
                        // CurrentOperation is cleared first so NewOperation can succeed. The
                        // hand-off happens inside the lock, so no new caller can take the channel
                        // in between.
                        AccessRequests.Dequeue().SetResult(NewOperation());
                    }
                }
            }
        }

        public override TransmissionType GetTransmissionType()
        {
            return Channel.GetTransmissionType();
        }

        public void Dispose()
        {

            // Waiting requests fail with RequestCancelledException and leave the queue, so a later
            // EndOperation has none to grant. The current operation is left as it is.
            lock (_lock)
            {
                while (AccessRequests.Count > 0)
                {
                    AccessRequests.Dequeue().SetException(new RequestCancelledException());
                }
            }

            // The channel is disposed outside the lock, after the waiting requests have been
            // failed.
            if (Channel is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Called only while holding _lock. Throws if a turn is already held, which keeps the
        /// one-operation rule.
        /// </summary>
        private TransmissionOperation NewOperation()
        {
            if (CurrentOperation == null)
            {
                CurrentOperation = new TransmissionOperation(this, Channel);
                return CurrentOperation;
            }
            else
            {
                throw new Exception("Already had an ongoing operation");
            }
        }
    }
}

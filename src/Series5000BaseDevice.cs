/*
 * Adds a per-field byte cache and per-field typed listeners on top of RemoteDevice. Every
 * successful ReadBytes or WriteBytes stores the bytes with a Unix-millisecond timestamp and then
 * notifies that field's listeners, so ReadOrCached can serve a recent value without a transmission
 * and AddTypedListener can replay the last one. Timeouts come from Series5000 constants, and
 * Dispose calls OwnerOnDisposeAction before the protocol and scheduler are disposed.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DortaRia {
    public abstract class Series5000BaseDevice<F> : RemoteDevice<F> where F : IComparable {
        /// <summary>
        /// Raw field bytes paired with the Unix time in milliseconds at which they were stored.
        /// </summary>
        protected struct CachedFieldValue {
            public CachedFieldValue(byte[] value, long cacheTimeUtc) {
                Value = value;
                CacheTimeUtc = cacheTimeUtc;
            }

            public byte[] Value { get; private set; }

            public long CacheTimeUtc { get; private set; }
        }

        /// <summary>
        /// Keyed by accessor equality; holds one entry per field, replaced on every successful read
        /// or write.
        /// </summary>
        private readonly Dictionary<F, CachedFieldValue> _cachedValues = new Dictionary<F, CachedFieldValue>();

        /// <summary>
        /// Each list holds Action&lt;object&gt; wrappers created by AddTypedListener, stored as
        /// object.
        /// </summary>
        protected Dictionary<F, List<object>> mEventHandlers = new Dictionary<F, List<object>>();

        protected Series5000BaseDevice(IMessageProtocol<F> protocol, TransmissionScheduler scheduler) : base(protocol, scheduler) {
        }

        public override Type[] SupportedMessageProtocols() {
            return new Type[] { typeof(ModbusRTU), typeof(DNP3) };
        }

        public override int MaxTimeout() {
            return Series5000.MASTER_TIMEOUT_MS;
        }

        public override int ExpectedResponseTime() {
            return Series5000.UNRESPONSIVE_THRESHOLD_MS;
        }


        public Action<object> OwnerOnDisposeAction { get; set; }

        protected byte[] GetCachedValue(F fieldAccessor) {
            if (_cachedValues.ContainsKey(fieldAccessor)) {
                // Returns the stored array itself regardless of its age.
                return _cachedValues[fieldAccessor].Value;
            }
            return null;
        }

        protected bool TryGetCachedValue<T>(F fieldAccessor, out T target, long maxCacheTime = 0) {
            try {
                if (_cachedValues.ContainsKey(fieldAccessor)) {
                    var msInCache = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - _cachedValues[fieldAccessor].CacheTimeUtc;
                    // A maxCacheTime of 0 or less accepts any age; e.g. stored at 1000 and read at
                    // 1250 gives 250 ms, a hit for a limit of 300 and a miss for 200.
                    if (maxCacheTime <= 0 || msInCache <= maxCacheTime) {
                        var fieldProcessor = (ITypedProcessor<T>)(object)fieldAccessor;
                        target = fieldProcessor.Process(_cachedValues[fieldAccessor].Value);
                        return true;
                    }
                }
            } catch (Exception) {
                // A cast or processing failure drops the entry so later reads fetch fresh bytes; a
                // merely stale entry is kept.
                _cachedValues.Remove(fieldAccessor);
            }
            target = default;
            return false;
        }

        protected void SetCachedValue(F fieldAccessor, byte[] value) {
            if (_cachedValues.ContainsKey(fieldAccessor)) {
                _cachedValues.Remove(fieldAccessor);
            }

            // Storing always resets the timestamp to now.
            _cachedValues.Add(fieldAccessor, new CachedFieldValue(value, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
        }

        protected async Task<T> ReadOrCached<T>(F fieldAccessor, uint? cacheMs = null) {
            // Null always transmits; 0 becomes a maxCacheTime of 0, which accepts a cached value
            // of any age.
            if(cacheMs != null) {
                if(TryGetCachedValue<T>(fieldAccessor, out var cached, cacheMs.GetValueOrDefault())) {
                    return cached;
                }
            }
            // This goes through the overridden ReadBytes, so the result also refreshes the cache
            // and notifies listeners.
            return await Read<T>(fieldAccessor);
        }

        /// <summary>
        /// Form for typed fields, so T is inferred from the field.
        /// </summary>
        protected Task<T> ReadOrCached<T>(ITypedProcessor<T> fieldAccessor, uint? cacheMs = null) {
            return ReadOrCached<T>((F)fieldAccessor, cacheMs);
        }

        protected long? SinceCached(F fieldAccessor) {
            if (_cachedValues.ContainsKey(fieldAccessor)) {
                return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - _cachedValues[fieldAccessor].CacheTimeUtc;
            }
            return null;
        }

        protected bool CheckCacheValid(F fieldAccessor, long msUntilInvalid) {
            // Lifted comparison: with no cache entry, null < x is false, so the result is false;
            // cached 400 ms ago with a limit of 500 gives true.
            return SinceCached(fieldAccessor) < msUntilInvalid;
        }

        protected void AddTypedListener<T>(F fieldAccessor, Action<object, T> a, bool bFireWithLastCached = true) {
            // The wrapper receives the untyped processed value and forwards it only when it is a
            // T.
            var rootAction = new Action<object>((o) => {
                CallIfTypeMatch(a, o);
            });

            if (!mEventHandlers.ContainsKey(fieldAccessor)) {
                mEventHandlers.Add(fieldAccessor, new List<object>());
            }
            mEventHandlers[fieldAccessor].Add(rootAction);

            // No age limit is passed, so a cached value of any age is delivered immediately to the
            // new listener.
            if (bFireWithLastCached && TryGetCachedValue<T>(fieldAccessor, out var cachedValue)) { // Instant sample if there's some recent cached data for us to serve.
                a(this, cachedValue);
            }
        }

        protected void NotifyListeners(F fieldAccessor, byte[] emittedValue) {
            if (mEventHandlers.ContainsKey(fieldAccessor)) {
                // Accessors that do not implement IGenericProcessor never reach their listeners.
                if (fieldAccessor is IGenericProcessor processable) {
                    foreach (var cb in mEventHandlers[fieldAccessor]) {
                        if (cb is Action<object> actInfo) {
                            // ProcessToObject runs again for each handler rather than once per
                            // notification.
                            actInfo(processable.ProcessToObject(emittedValue));
                        }
                    }
                }
            }
        }

        protected void CallIfTypeMatch<T>(Action<object, T> a, object o) {
            // Values of another runtime type are ignored silently; a boxed int, for example, does
            // not match T = long.
            if (o is T value) {
                a(this, value);
            }
        }


        protected override async Task<byte[]> ReadBytes(F fieldAccessor, Action postTransmitAction = null, Action<object, TransmissionChannel> postResponseAction = null) {
            var retBytes = await base.ReadBytes(fieldAccessor, postTransmitAction, postResponseAction);
            // Caching and notification happen only after the base exchange succeeds, since any
            // exception skips both.
            SetCachedValue(fieldAccessor, retBytes);
            NotifyListeners(fieldAccessor, retBytes);
            return retBytes;
        }

        protected override async Task WriteBytes(F fieldAccessor, byte[] value, Action postTransmitAction = null, Action<object, TransmissionChannel> postResponseAction = null) {
            await base.WriteBytes(fieldAccessor, value, postTransmitAction, postResponseAction);
            // The cache holds the bytes that were sent, not anything taken from the device's
            // response.
            SetCachedValue(fieldAccessor, value);
            NotifyListeners(fieldAccessor, value);
        }

        public override void Dispose() {
            // Runs before the protocol and scheduler are disposed, while the device is still
            // intact.
            OwnerOnDisposeAction?.Invoke(this);
            base.Dispose();
        }
    }
}

/*
 * Keeps one DataBusObject per key and passes writes on to two per-key delegate chains. Change
 * listeners run first and only when the key is new or the value is not Equals to the stored one;
 * write listeners run on every write. Subscribing and unsubscribing combine delegates with + and
 * -.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;

namespace DataBus
{
    /// <summary>
    /// Keeps the last value of each key. Change subscribers hear a write only when the value differs
    /// from the stored one; write subscribers hear every write.
    /// </summary>
    public class DataBusService : IDataBus
    {
        private readonly Dictionary<DataBusKey, DataBusObject> _values = new Dictionary<DataBusKey, DataBusObject>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onChange = new Dictionary<DataBusKey, Action<DataBusObject>>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onWrite = new Dictionary<DataBusKey, Action<DataBusObject>>();

        public void Write(DataBusKey key, object value)
        {
            // object.Equals compares boxed values by type and value: writing int 3 twice is no
            // change, but int 3 followed by float 3f is one.
            var changed = !_values.TryGetValue(key, out var old) || !Equals(old.Value, value);
            var dataBusObject = new DataBusObject(key, value);
            // The value is stored before any callback runs, so a listener that calls TryRead
            // already sees it.
            _values[key] = dataBusObject;

            if (changed)
            {
                Callbacks(_onChange, key)?.Invoke(dataBusObject);
            }
            Callbacks(_onWrite, key)?.Invoke(dataBusObject);
        }

        public bool TryRead(DataBusKey key, out DataBusObject dataBusObject)
        {
            return _values.TryGetValue(key, out dataBusObject);
        }

        public void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            // Adding to a null chain yields just the callback. Subscribing the same callback twice
            // makes it run twice per write.
            _onChange[key] = Callbacks(_onChange, key) + callback;
        }

        public void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            // Removing the last callback leaves null, so Callbacks returns null and ?.Invoke skips
            // the key.
            _onChange[key] = Callbacks(_onChange, key) - callback;
        }

        public void SubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback)
        {
            _onWrite[key] = Callbacks(_onWrite, key) + callback;
        }

        public void UnsubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback)
        {
            _onWrite[key] = Callbacks(_onWrite, key) - callback;
        }

        private static Action<DataBusObject> Callbacks(Dictionary<DataBusKey, Action<DataBusObject>> callbacks, DataBusKey key)
        {
            return callbacks.TryGetValue(key, out var found) ? found : null;
        }
    }
}

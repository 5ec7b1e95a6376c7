using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Values shared by key between the vehicle and the dashboard.
    /// </summary>
    public interface IDataBus
    {
        void Write(DataBusKey key, object value);
        bool TryRead(DataBusKey key, out DataBusObject dataBusObject);
        void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback);
        void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback);
        void SubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback);
        void UnsubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback);
    }
}

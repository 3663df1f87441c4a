/*
 * Monitored values: a non-generic base with text, read type, comms state and status, a typed form
 * that adds Value, and a list of values with an overall comms state.
 */
using FenveZa.OfflineCyclicData.Monitoring;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Monitoring
{
    public interface IOnlineValue : INotifyPropertyChanged
    {
        string Identifier { get; set; }
        string Text { get; set; }
        OnlineValueReadType OnlineValueReadType { get; }
        CommsState CommsState { get; }
        OnlineValueStatus Status { get; }
        bool IsVisible { get; set; }

        void DirtyValue();
    }

    /// <summary>
    /// The list holds the non-generic base, so values of different types can share one list.
    /// </summary>
    public interface IOnlineValueCollection : IList<IOnlineValue>
    {
        CommsState OverallCommsState { get; }
        bool IsVisible { set; }
    }

    public interface IOnlineValue<T> : IOnlineValue
    {
        T Value { get; }
    }
}

using System;

namespace Sharp.Domain.ViewModels
{
    /// <summary>
    /// The state of the link with the cpu plugged in by USB.
    /// </summary>
    public enum CommState
    {
        Closed,
        Plugged,
        Connecting,
        OpenOk
    }

    /// <summary>
    /// An entry of the activity log.
    /// </summary>
    public interface ILogDTO
    {
        DateTime Date { get; }
        string Text { get; }
    }
}

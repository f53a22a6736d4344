using Sharp.Domain.ViewModels;
using System;

namespace Sharp.Domain.Models
{
    /// <summary>
    /// One activity that the cpu recorded.
    /// </summary>
    public class LogEntry : ILogDTO
    {
        public DateTime Date { get; set; }
        public string Text { get; set; }
    }
}

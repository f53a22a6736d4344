namespace Sharp.Domain.Models
{
    public class CpuInfo
    {
        /// <summary>
        /// Where the cpu being edited came from: new in the program, opened from a file or read
        /// from the cpu plugged in by USB.
        /// </summary>
        public enum Type
        {
            Memory,
            File,
            External
        }

        public string Name { get; set; }
        public Type SourceType { get; set; }
    }
}

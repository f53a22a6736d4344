using System.Collections;

namespace Sharp.Infra.Services
{
    public class Services
    {
        public static class Enumerable
        {
            /// <summary>
            /// The index of item in items, or -1 when it is not there.
            /// </summary>
            public static int Find(IEnumerable items, object item)
            {
                var index = 0;
                foreach (var current in items)
                {
                    if (Equals(current, item))
                        return index;
                    index++;
                }
                return -1;
            }
        }
    }
}

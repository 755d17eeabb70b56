/*
 * Renders a HashSet as a brace-wrapped, delimiter-joined string of its elements' ToString()
 * values, in the set's enumeration order.
 */
using System.Collections.Generic;

namespace Pelneto.Extensions
{
    public static class HashSetExtensions
    {
        /// <summary>
        /// HashSet2String ()
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="set"></param>
        /// <param name="itemDelimiter"></param>
        /// <returns></returns>
        public static string HashSet2String<T>(this HashSet<T> set, string itemDelimiter = ",")
        {
            List<string> l = new List<string>(set.Count);
            foreach (var item in set)
            {
                l.Add(item.ToString());
            }

            // For {1, 2} with the default delimiter this gives "{ 1,2 }"; an empty set gives "{
            // }".
            return "{ " + string.Join(itemDelimiter, l) + " }";
        }
    }
}

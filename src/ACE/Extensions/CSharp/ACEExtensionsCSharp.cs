using System;
using System.Collections.Generic;

namespace ACE.Extensions.CSharp
{
    public static class ACEExtensionsCSharp
    {
        /// <summary> Rounds to the given number of decimals. </summary>
        public static float Round(this float value, int decimals)
        {
            return (float)Math.Round(value, decimals);
        }

        /// <summary> Puts the items in a random order (Fisher-Yates). </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        /// <summary> Adds the value, or replaces the one that the key already has. </summary>
        public static void Set<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary> The string with the character at index replaced. </summary>
        public static string ReplaceAt(this string text, int index, char c)
        {
            char[] chars = text.ToCharArray();
            chars[index] = c;
            return new string(chars);
        }

        /// <summary> Whether an equal item is in the list; found is that item of the list. </summary>
        public static bool Contains<T>(this IEnumerable<T> list, T item, out T found)
        {
            foreach (T element in list)
            {
                if (Equals(element, item))
                {
                    found = element;
                    return true;
                }
            }
            found = default(T);
            return false;
        }
    }
}

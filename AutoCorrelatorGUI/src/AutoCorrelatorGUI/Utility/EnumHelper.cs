using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace AutoCorrelatorGUI.Utility
{
    public static class EnumHelper
    {
        /// <summary>
        /// Returns a new list of each value of the enum with its [Description],
        /// or its name where it has none.
        /// </summary>
        public static IEnumerable<KeyValuePair<Enum, string>> GetAllValuesAndDescriptions<T>() where T : struct
        {
            var list = new List<KeyValuePair<Enum, string>>();
            // Enum.GetValues throws when T is not an enum. Values come in order of their
            // underlying number, and each call builds a new list.
            foreach (Enum value in Enum.GetValues(typeof(T)))
            {
                var description = typeof(T).GetField(value.ToString()).GetCustomAttribute<DescriptionAttribute>();
                list.Add(new KeyValuePair<Enum, string>(value, description?.Description ?? value.ToString()));
            }
            return list;
        }
    }
}

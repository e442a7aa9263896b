using System;
using System.Collections.Generic;

namespace MyIO
{
    public static class Csv
    {
        /// <summary>
        /// Hands each row of MyTools.ReadLocalCsv(filepath) to action.
        /// </summary>
        public static void ReadLocalCsv(string filepath, Action<Dictionary<string, string>> action)
        {
            foreach (Dictionary<string, string> kv in MyTools.ReadLocalCsv(filepath))
            {
                action(kv);
            }
        }
    }
}

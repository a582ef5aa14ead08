using System;

namespace QuateRa.Databases
{
    public class Utility
    {
        /// <summary>
        /// Returns true if the input contains any listed keyword or character. The match ignores
        /// case, so "SELECT" is caught as "select" is, and any text containing "select", such as
        /// "selection", is flagged. Null or empty input returns false.
        /// </summary>
        public static bool InjectionAttempt(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            string[] commonInjection =
            {
                "'",
                "select",
                "drop",
                ";",
                "--",
                "insert",
                "delete",
                "xp_",
                "#",
                "%",
                "&",
                "(",
                ")",
                "/",
                @"\",
                ":",
                ";",
                "<",
                ">",
                "=",
                "[",
                "]",
                "?",
                "`", 
                "|"
            };

            foreach (string s in commonInjection)
            {
                if (input.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

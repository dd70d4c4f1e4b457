// Small working replacement of the ArabicSupport plug-in's ArabicFixer: gives each Arabic letter its
// contextual presentation form (Unicode Arabic Presentation Forms-B), joins lam and alef into their
// ligature, and puts the line in visual order for a left-to-right renderer.
using System;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        private const string RightJoining = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649";
        private const string Alefs = "\u0622\u0623\u0625\u0627";
        private const char Lam = '\u0644';

        public static string Fix(string str)
        {
            if (!str.Any(c => Forms(c) > 0))
            {
                return str;
            }
            StringBuilder shaped = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (Forms(c) == 0)
                {
                    shaped.Append(c);
                    continue;
                }
                bool joinsPrevious = i > 0 && Forms(str[i - 1]) == 4 && Forms(c) > 1;
                int alef = c == Lam && i + 1 < str.Length ? Alefs.IndexOf(str[i + 1]) : -1;
                if (alef >= 0)
                {
                    shaped.Append((char)(0xFEF5 + 2 * alef + (joinsPrevious ? 1 : 0)));
                    i++;
                    continue;
                }
                bool joinsNext = Forms(c) == 4 && i + 1 < str.Length && Forms(str[i + 1]) > 1;
                // isolated, final, initial, medial
                int form = joinsPrevious ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
                shaped.Append((char)(FirstForm(c) + form));
            }
            char[] line = shaped.ToString().ToCharArray();
            Array.Reverse(line);
            for (int start = 0; start < line.Length; start++)
            {
                int end = start;
                while (end < line.Length && IsLatinOrDigit(line[end]))
                {
                    end++;
                }
                Array.Reverse(line, start, end - start);
                start = end;
            }
            return new string(line);
        }

        // How many presentation forms a letter has: 0 for no Arabic letter, 1 for hamza, 2 for the
        // letters that join only the one before them, 4 for those that join on both sides.
        private static int Forms(char c)
        {
            if (c < '\u0621' || c > '\u064A' || (c > '\u063A' && c < '\u0641'))
            {
                return 0;
            }
            return c == '\u0621' ? 1 : RightJoining.IndexOf(c) >= 0 ? 2 : 4;
        }

        // Presentation Forms-B lists the letters in order from U+FE80, each with all its forms.
        private static int FirstForm(char c)
        {
            int code = 0xFE80;
            for (char letter = '\u0621'; letter < c; letter++)
            {
                code += Forms(letter);
            }
            return code;
        }

        private static bool IsLatinOrDigit(char c)
        {
            return c < '\u0590' && char.IsLetterOrDigit(c);
        }
    }
}

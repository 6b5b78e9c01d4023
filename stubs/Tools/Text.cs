// Stands in for the maker's Tools library (Tools.Text), which is not shipped: only the members the three parts call.
using System.Text;

namespace Tools.Text
{
    public static class Text
    {
        private const string National = "áäčďéěíĺľňóôöŕřšťúůüýžÁÄČĎÉĚÍĹĽŇÓÔÖŔŘŠŤÚŮÜÝŽ";
        private const string Basic = "aacdeeillnooorrstuuuyzAACDEEILLNOOORRSTUUUYZ";

        /// <summary>
        /// Replaces Slovak and Czech letters with diacritics by their plain ASCII letters, letter for letter.
        /// </summary>
        public static string ConvertNationalToBasic(this string text)
        {
            if (text == null) return null;
            StringBuilder sb = new StringBuilder(text);
            for (int i = 0; i < sb.Length; i++)
            {
                int index = National.IndexOf(sb[i]);
                if (index >= 0) sb[i] = Basic[index];
            }
            return sb.ToString();
        }
    }
}

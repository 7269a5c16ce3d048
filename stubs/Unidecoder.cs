// Small replacement for UnidecodeSharp (no package serves it here): only what its caller needs,
// letters lose their diacritics, ASCII stays as it is and null stays null.
using System.Globalization;
using System.Text;

namespace BinaryAnalysis.UnidecodeSharp
{
    public static class Unidecoder
    {
        public static string Unidecode(string input)
        {
            if (input == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char c in input.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}

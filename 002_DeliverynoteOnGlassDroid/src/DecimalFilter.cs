/*
 * Builds the text that an edit would produce and keeps the edit only if that text is a valid
 * decimal. A rejection returns an empty string, so nothing is inserted.
 */
using Android.Text;
using Java.Lang;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeliverynoteOnGlass.Droid
{
    /// <summary>
    /// Ограничивает ввод числом до 6 цифр и до 2 знаков после десятичной точки
    /// </summary>
    class DecimalFilter : Java.Lang.Object, IInputFilter
    {
        private string regex = @"^[0-9]{0,6}(\.[0-9]{1,2})?$";

        public DecimalFilter(int digitsAfterZero)
        {
            regex = @"^[0-9]{0,6}(\.[0-9]{1,2})?$";
        }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // The candidate is the text before the replaced range, then the inserted characters,
            // then the text after it. Typing "5" at the end of "12.3" gives "12.35", which
            // matches; another "5" gives "12.355", which is rejected.
            var input = dest.ToString().Substring(0, dstart) + source.ToString().Substring(start, end - start) + dest.ToString().Substring(dend);
            // A trailing dot is accepted early so "12." can be typed before its decimals, and a
            // second dot is rejected. A dot at index 0 skips this branch and is left to the
            // pattern.
            if (input.IndexOf('.') > 0)
            {
                var occurances = input.ToCharArray().Where(x => x == '.');
                if (occurances.Count() > 1) return new Java.Lang.String();
                if (input.ToCharArray().Last() == '.') return source;
            }

            if (Regex.IsMatch(input, regex)) return source;
            return new Java.Lang.String();
        }
    }
}

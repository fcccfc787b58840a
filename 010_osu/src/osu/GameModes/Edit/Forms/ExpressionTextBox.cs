/*
 * A text box that holds an arithmetic expression (numbers, + - * /, brackets), such as "1.5" or "120/100+0.25".
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using osu.Helpers;

namespace osu.GameModes.Edit.Forms
{
    internal class ExpressionTextBox : TextBox
    {
        /// <summary>
        /// Works out the expression in the box; false when it is no arithmetic expression or gives no finite number.
        /// </summary>
        internal bool GetResult(out double result)
        {
            result = 0;
            try
            {
                object value = new DataTable { Locale = CultureInfo.InvariantCulture }.Compute(Text, null);
                if (value is string || value is bool || value is DBNull)
                    return false;
                result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return OsuMathHelper.IsFinite(result);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

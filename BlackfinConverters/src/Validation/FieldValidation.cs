/*
 * Validation rules for text fields: a fixed inclusive integer range, a range picked by the current
 * measurement unit, and a not-empty check. Each rule returns an invalid result with no message
 * instead of throwing.
 */
using System;
using System.Windows.Controls;

using Global;

namespace BlackfinConverters.Validation
{
    public class MinMaxRule : ValidationRule
    {
        private int m_min;
        private int m_max;

        public int Min
        {
            get { return m_min; }
            set { m_min = value; }
        }

        public int Max
        {
            get { return m_max; }
            set { m_max = value; }
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int inputValue = 0;

            try
            {
                // A null value fails on Length and a non-string value fails the cast; both
                // exceptions are caught below and give an invalid result. int.Parse uses the
                // thread's current culture, not cultureInfo.
                if (((string)value).Length > 0)
                    inputValue = int.Parse((string)value);
                else
                    return new ValidationResult(false, null);
            }

            catch (Exception)
            {
                return new ValidationResult(false, null);
            }

            // Both bounds are inclusive: with Min 1 and Max 10, "10" passes and "11" fails. Min
            // and Max default to 0, so only "0" passes until they are set.
            if ((inputValue < Min) || (inputValue > Max))
            {
                return new ValidationResult(false, null);
            }

            return new ValidationResult(true, null);
        }
    }

    public class MinMaxMeasurementRule : ValidationRule
    {
        private UnitOfMeasurement unitMeasurement;
        
        #region properties
        private int m_minCM;
        public int MinCM
        {
            get { return m_minCM; }
            set { m_minCM = value; }
        }

        private int m_maxCM;
        public int MaxCM
        {
            get { return m_maxCM; }
            set { m_maxCM = value; }
        }

        private int m_minINCH;
        public int MinINCH
        {
            get { return m_minINCH; }
            set { m_minINCH = value; }
        }

        private int m_maxINCH;
        public int MaxINCH
        {
            get { return m_maxINCH; }
            set { m_maxINCH = value; }
        }
        #endregion

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int inputValue = 0;
            // Read at each validation, so switching units applies the other pair of bounds at the
            // next check.
            unitMeasurement = GlobalData.unitmeasurement;

            try
            {

                if (((string)value).Length > 0)
                    inputValue = int.Parse((string)value);
                else
                    return new ValidationResult(false, null);
            }

            catch (Exception)
            {
                return new ValidationResult(false, null);
            }

            // Metric checks against MinCM and MaxCM; any other unit checks against MinINCH and
            // MaxINCH, so entered text is compared in the unit currently shown.
            if (unitMeasurement == UnitOfMeasurement.Metric)
            {
                if ((inputValue < MinCM) || (inputValue > MaxCM))
	            {
                    return new ValidationResult(false, null);
	            }

                return new ValidationResult(true, null);
            }
            else
            {
                if ((inputValue < MinINCH) || (inputValue > MaxINCH))
	            {
                    return new ValidationResult(false, null);
	            }

                return new ValidationResult(true, null);
            }
        }
    }

    public class NotEmptyRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string inputValue = (string)value;

            try
            {
                // Whitespace counts as content, so " " passes. A null value throws
                // NullReferenceException, which is caught and gives an invalid result.
                if (inputValue.Length > 0)
                    return new ValidationResult(true, null);
                else
                    return new ValidationResult(false, null);
            }

            catch (Exception)
            {
                return new ValidationResult(false, null);
            }
        }
    }    
}

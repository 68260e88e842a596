/*
 * String extension methods that check password, mobile number, email, PAN and UPI text against
 * simple length and character rules. Each one returns false at the first rule that fails. Calling
 * any of them on a null string throws when Length is read.
 */
using UnityEngine;

namespace Rummy
{
    #region Validation_Script
    public static class ValidationsScript
    {
        /// <summary>
        /// Only the length is checked, so six or more characters of any kind pass.
        /// </summary>
        public static bool IsValidPassword(this string password)
        {
            if (password.Length < 6)
            {
                return false;
            }
            return true;
        }
        public static bool IsValidMobileNo(this string mobileNo)
        {
            // Requires exactly ten characters, all digits and not all zeros: "0000000000" fails
            // and "0000000001" passes. char.IsDigit also accepts non-ASCII decimal digits.
            if (mobileNo.Length != 10)
            {
                return false;
            }
            int allZeros = 0;
            for (int i = 0; i < mobileNo.Length; i++)
            {
                if (char.IsDigit(mobileNo[i]) == false)
                {
                    return false;
                }
                if (mobileNo[i] == '0')
                {
                    allZeros++;
                }
            }
            if (allZeros == mobileNo.Length)
            {
                return false;
            }
            return true;
        }
        public static bool IsValidEmail(this string email)
        {
            if (email.Length < 2)
            {
                return false;
            }
            if (email.Contains("@") == false)
            {
                return false;
            }
            if (email.Contains(".") == false)
            {
                return false;
            }
            string[] firstSet = email.Split('@');
            if (firstSet.Length != 2)
            {
                return false;
            }
            string[] secondSet = firstSet[1].Split('.');
            if (secondSet[0].Length <= 0)
            {
                return false;
            }
            if (secondSet.Length < 2 || secondSet[1].Length <= 0)
            {
                return false;
            }
            return true;
        }
        public static bool IsValidPan(this string panNo)
        {
            if (panNo.Length != 10)
            {
                return false;
            }
            // Positions are not checked. isFirstFiveDigits becomes true for any digit and
            // isLastFiveDigits for any letter, so ten letters or digits with at least one of each
            // pass, such as "ABCDE1234F".
            bool isFirstFiveDigits = false;
            bool isLastFiveDigits = false;
            for (int i = 0; i < panNo.Length; i++)
            {
                if (char.IsDigit(panNo[i]))
                {
                    isFirstFiveDigits = true;
                }
                else if (char.IsLetter(panNo[i]))
                {
                    isLastFiveDigits = true;
                }
                else
                {
                    return false;
                }
            }
            if (isLastFiveDigits == false || isFirstFiveDigits == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires exactly one @ with at least one character on each side, so "a@b" passes;
        /// errorMessage stays empty on success.
        /// </summary>
        public static bool IsValidUPI(this string enteredText, out string errorMessage)
        {
            errorMessage = "";
            if (enteredText.Length < 3 || enteredText.Contains("@") == false)
            {
                errorMessage = "Please enter valid VPA";
                return false;   
            }
            string[] clauses = enteredText.Split('@');
            if (clauses.Length != 2 || clauses[0].Length < 1 || clauses[1].Length < 1)
            {
                errorMessage = "Please enter valid VPA";
                return false;   
            }
            return true;
        }
    }
    #endregion
}

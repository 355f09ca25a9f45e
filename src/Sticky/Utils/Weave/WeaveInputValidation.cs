/*
 * Static checks for Weave user input: login IDs, usernames, e-mails, passwords and comments. They
 * rely only on length limits, an "@" test and one case-insensitive username pattern.
 * WeaveLoginService uses IsValidEmail and IsValidUsername to decide which form field a login ID
 * goes into.
 */
using System.Text.RegularExpressions;

namespace Sticky.Utils.Weave
{
    public static class WeaveInputValidation
    {
        // a-z A-Z 0-9 _ - % ^ & ! ( )
        public static string UserNameRegex = "^[\\w-%^&!()]+$";

        public static int loginIdMinLenght = 4;
        public static int LoginIdMaxLenght = 255;

        public static int PasswordMinLenght = 6;
        public static int PasswordMaxLength = 255;

        public static int CommentMinLenght = 1;
        public static int CommentMaxLenght = 255;

        //Regex object is expensive to create.
        private static Regex regexUserName;
        public static Regex RegexUserName
        {
            get
            {
                // Built lazily on first access and then cached, so changing UserNameRegex after
                // that has no effect on RegexUserName.
                if(regexUserName == null)
                {
                    regexUserName = new Regex(UserNameRegex, RegexOptions.IgnoreCase);
                }
                return regexUserName;
            }
        }

        public static bool IsValidComment(string text)
        {
            // Length is measured after trimming, so "   " gives 0 and fails the minimum of 1; a
            // null text throws.
            text = text.Trim();
            return text.Length >= CommentMinLenght && text.Length <= CommentMaxLenght;
        }

        public static bool IsValidEmail(string email)
        {
            if(string.IsNullOrEmpty(email.Trim()))
            {
                return false;
            }
            // Any non-blank string containing "@" passes; for example, "a@" is accepted.
            return email.Contains("@");
        }

        public static bool IsValidUsername(string username)
        {
            // Pattern and length must both hold: "abc" matches the pattern but is shorter than 4,
            // so it fails.
            return RegexUserName.IsMatch(username) && username.Length >= loginIdMinLenght && username.Length <= LoginIdMaxLenght;
        }

        public static bool IsValidLoginId(string loginID)
        {
            if (IsValidEmail(loginID))
            {
                return true;
            }
            if (IsValidUsername(loginID))
            {
                return true;
            }
            return false;
        }

        public static bool IsValidPassword(string password)
        {
            // Length is the only rule, measured untrimmed: 6 to 255 characters inclusive.
            return password.Length >= PasswordMinLenght && password.Length <= PasswordMaxLength;
        }
    }
}

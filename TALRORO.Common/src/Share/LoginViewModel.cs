/*
 * Screens sign-up input before it is used. One static method rejects a password that matches or
 * contains the username, is too short, is mostly a listed common word, or has too few distinct
 * characters. Another checks that the email and both password fields are filled in, the email
 * passes a format check, and the two passwords match. Each method stops at the first failing rule
 * and shows one message box for it. The two results point opposite ways: true means weak from the
 * first and acceptable from the second.
 */
using System;
using TALRORO.Common.Util;
using TALRORO.Common.Share;
using System.Windows;
using System.Windows.Controls;

namespace TALRORO.Common.Share
{
    public class LoginViewModel
    {
        /// <summary>
        /// All entries are lower case, because they are compared against the lower-cased password.
        /// A password is rejected when removing every copy of any single entry leaves fewer than
        /// two characters.
        /// </summary>
        public static string[] weakPasswords = new string[]{"password","0123456","1234567","01234567","12345678","012345678","1234567890","0123456789","username","wellano","calrevel","selnetor",
            "abcdefg","abcdefgh","abcdefghi","abcdefghij","qwertyu","qwertyui","qwertyuio","qwertyuiop","asdfghj","asdfghjk","asdfghjkl","zxcvbnm","passw0rd", "pa$$word","test123","test1234","test12345","test123456",
                "test1234567","test12345678","abc1234","abc12345","abc123456","abc1234567","abcd1234","abcd12345","abcd123456","abcde12345","demo123","demo1234","demo123456","7654321"};

        // Whether password is absolutely weak.
        public static bool IsPasswordAbsolutelyWeak(string username, string password)
        {
            // Both inputs are lower-cased before any check, so every later comparison ignores
            // case: "Bob" and "bOB" count as the same.
            username = username.ToLower();
            password = password.ToLower();

            if (username == password)
            {
                System.Windows.MessageBox.Show("The username and password are the same.");
                return true;
            }
            // An empty password ends here, because an empty string is found at index 0 of any
            // username.
            if (username.IndexOf(password) >= 0)
            {
                System.Windows.MessageBox.Show("The password is a substring of username.");
                return true;
            }

            // Removes every copy of the username and measures what is left. With username "bob",
            // the password "bob12bob" leaves "12", which is 2 characters, so it is weak. A
            // password under 5 characters that does not contain the username also fails here,
            // before the 7-character rule is reached.
            if ((password.Replace(username, "")).Length < 5)
            {
                System.Windows.MessageBox.Show("The password is username + very simple string.");
                return true;
            }

            if (password.Length < 7)
            {
                System.Windows.MessageBox.Show("The password requires at least 7 characters.");
                return true;
            }

            for (int i = 0; i < weakPasswords.Length; i++)
            {
                // Example: "password1" leaves "1" and fails. "password12" leaves "12", which
                // passes this entry, and the loop moves on to the next one.
                if ((password.Replace(weakPasswords[i], "")).Length < 2)
                {
                    System.Windows.MessageBox.Show("The new password is too weak. Please use a strong password.");
                    return true;
                }
            }


            // The count comes from the lower-cased string, so "AaBbC" has only 3 distinct
            // characters.
            if (GetNumberOfDifferentChars(password) < 5)
            {
                System.Windows.MessageBox.Show("The password requires at least 5 different characters.");
                return true;
            }


            return false;
        }



        // Get number of different characters in a password.
        private static int GetNumberOfDifferentChars(string password)
        {
            // Empty and one-character strings return their length directly: 0 or 1.
            if (password.Length <= 1)
            {
                return password.Length;
            }

            // A character is counted only at its last occurrence. Each index before the final one
            // adds 1 when that character never appears again, and the starting 1 stands for the
            // final character. For "aabbc": 1, plus 'a' at index 1, plus 'b' at index 3, gives 3.
            int dc = 1;
            for (int i = 0; i < password.Length - 1; i++)
            {
                char c = password[i];
                if (password.IndexOf(c, i + 1) < 0) dc++;
            }

            return dc;
        }

        public static bool CheckSignUpInfo(string email, string password, string confirmPassword)
        {

            // Checks run in a fixed order (email present, email format, password, confirmation,
            // match), so only the earliest problem is reported. Password strength is not checked
            // here.
            if (email == "")
            {
                System.Windows.MessageBox.Show("Please input your email address.");
                return false;
            }

            if (!Zenvivan.Common.Util.LogUtil.IsIsAvailableEmailAddress(email))
            {
                System.Windows.MessageBox.Show("Invalid email address");
                return false;
            }

            if (password == "")
            {
                System.Windows.MessageBox.Show("Please input your password.");
                return false;
            }

            if (confirmPassword == "")
            {
                System.Windows.MessageBox.Show("Please input your password again.");
                return false;
            }

            // Equals is an ordinal, case-sensitive comparison, unlike the lower-casing in
            // IsPasswordAbsolutelyWeak.
            if (!password.Equals(confirmPassword))
            {
                System.Windows.MessageBox.Show("The passwords don't match.");
                return false;
            }

            return true;
        }
    }
}

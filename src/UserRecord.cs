/*
 * Defines user lookup results and account types, each with a fixed numeric value.
 */
namespace P3GUITest
{
    public enum UserStatus
    {
        UserNotFound = 0,
        InvalidPassword = 1,
        OK = 2
    };

    public enum IDType
    {
        Guest = 0,
        Operator = 1,
        Administrator = 2
    };
}

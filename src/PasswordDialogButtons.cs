/*
 * Lists the button sets for a password dialog, each pairing OK with another button.
 */
namespace P3GUITest
{
    public enum PasswordDialogButtons
    {
        OKQuit,
        OKExit,
        OKClose
    }
}

/*
 * Carries a dialog's outcome as a message: whether it was canceled, plus a string value that the
 * single-argument constructor sets to an empty string rather than null.
 */
namespace Reanimator.Welrevex.UI.Messages
{
    class DialogResultMessage
    {
        public readonly bool IsCanceled;
        public readonly string Value;

        public  DialogResultMessage(bool isCanceled, string name)
        {
            IsCanceled = isCanceled;
            Value = name;
        }

        public DialogResultMessage(bool isCanceled)
        {
            IsCanceled = isCanceled;
            Value = string.Empty;
        }

    }
}

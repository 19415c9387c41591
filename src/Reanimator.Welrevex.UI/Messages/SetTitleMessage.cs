/*
 * Immutable message carrying a new title string for whoever handles it.
 */
namespace Reanimator.Welrevex.UI.Messages
{
    public class SetTitleMessage
    {
        public readonly string Title;

        public SetTitleMessage(string title)
        {
            Title = title;
        }
    }
}

/*
 * Wraps an archived Session for display and exposes a command that opens a dialog listing the
 * session's actions. Session must be non-null, because both the command handler and HasReport read
 * it directly.
 */
using System.Linq;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.UI.ViewModel.Dialogs;
using Drabevex.SWP;
using Shuriken;

namespace Reanimator.Welrevex.UI.Model
{
    class SessionArchiveModel
    {
        readonly IFragmentService fragmentService;

        public SessionArchiveModel(Session session, IFragmentService fragmentService)
        {
            Session = session;
            this.fragmentService = fragmentService;
            ShowOperationsCommand = new Command(OnShowOperation);
        }

        void OnShowOperation()
        {
            var dialog = fragmentService.CreateFragment<OperationsListDialog>("Dialog");
            // Operations receives a new list copied from Session.Actions, or null when Actions is
            // null.
            dialog.Operations = Session.Actions?.ToList();

            // The totals are passed only when TaskNumber is greater than 1, the same test that
            // HasReport uses.
            if (Session.TaskNumber > 1)
            {
                dialog.SetReanimationActions(Session.TotalCompressionCount, Session.TotalVentilationCount);
            }
        }

        [Observable]
        public Session Session { get; set; }
        [Observable]
        public Command ShowOperationsCommand { get; set; }

        [Observable]
        public bool HasReport => Session.TaskNumber > 1;
    }
}

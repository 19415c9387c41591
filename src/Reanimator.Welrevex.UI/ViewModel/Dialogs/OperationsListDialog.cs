/*
 * Dialog that lists recorded actions plus optional compression and ventilation counts. The host
 * fills it through the Operations setter and SetReanimationActions; closing resets that state and
 * removes the fragment under the Dialog key.
 */
using System.Collections.Generic;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Dialogs
{
    [View(typeof(View.Dialogs.OperationsListDialogView))]
    public class OperationsListDialog : ObservableFragment
    {
        private readonly IFragmentService fragmentService;

        private List<Common.Entity.Action> operations;

        public List<Common.Entity.Action> Operations
        {
            get => operations;
            set
            {
                operations = value;
                NotifyPropertyChange("Operations");
            }
        }

        public bool HasReanimation { get; set; }
        public int CompressionCount { get; set; }
        public int VentilationCount { get; set; }

        public Command OnCloseCommand { get; set; }

        public OperationsListDialog(IFragmentService fragmentService)
        {
            this.fragmentService = fragmentService;

            OnCloseCommand = new Command(OnClose);
        }

        /// <summary>
        /// The count properties and the flag are plain auto-properties, so each change is raised by
        /// hand here for the view to refresh.
        /// </summary>
        public void SetReanimationActions(int compression, int ventilation)
        {
            CompressionCount = compression;
            VentilationCount = ventilation;
            HasReanimation = true;
            NotifyPropertyChange("CompressionCount");
            NotifyPropertyChange("VentilationCount");
            NotifyPropertyChange("HasReanimation");
        }

        private void OnClose()
        {
            HasReanimation = false;
            // Clears the same list instance the setter stored, so a caller holding that list sees
            // it emptied; Operations must have been set before closing.
            Operations.Clear();
            fragmentService.RemoveFragment("Dialog");
        }
    }
}

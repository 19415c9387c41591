/*
 * Hosts the student archive screen, which swaps one content slot keyed StudentsArchiveContent
 * between a student editor and a student results view. It remembers the group and student carried
 * by the last StudentSelectedMessage. When results are requested, it creates the results fragment
 * and then republishes that selection so the new fragment can pick it up. OnDestroy unsubscribes
 * and removes the content slot and any open dialog.
 */
using System;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.DataAccess;
using Reanimator.Welrevex.UI.Messages;
using Reanimator.Welrevex.UI.ViewModel.Dialogs;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Archive
{
    [View(typeof(View.Archive.ArchiveView))]
    class ArchiveViewModel : ObservableFragment
    {
        private readonly IMessenger messenger;

        public IFragmentService FragmentService { get; }
        private Group selectedGroup;
        private Student selectedStudent;

        public ArchiveViewModel(IFragmentService fragmentService, IMessenger messenger)
        {
            this.messenger = messenger;
            FragmentService = fragmentService;

            StudentResultsCommand = new Command(ShowStudentResults);
            BackCommand = new Command(ShowStudentEditor);

            // Subscribing before ShowStudentEditor means selections made in the editor created
            // next are captured. This instance also receives the message it republishes in
            // ShowStudentResults, which only reassigns the same values.
            messenger.Subscribe<StudentSelectedMessage>(OnStudentSelected);

            ShowStudentEditor();
        }

        private void ShowStudentEditor()
        {
            FragmentService.CreateFragment<StudentsEditorViewModel>("StudentsArchiveContent");
            IsResultsShown = false;
        }

        [Observable]
        public bool CanShowResults => selectedStudent != null;

        [Observable]
        public bool IsResultsShown { get; set; }

        [Observable]
        public Command StudentResultsCommand { get; set; }

        public Command BackCommand { get; set; }

        private void ShowStudentResults()
        {
            FragmentService.CreateFragment<StudentResultsViewModel>("StudentsArchiveContent");
            // Published after CreateFragment so that a subscriber set up by the new results
            // fragment is already listening; the group and student are the last ones received here
            // and may be null.
            messenger.Publish(new StudentSelectedMessage(selectedGroup, selectedStudent));
            IsResultsShown = true;
        }

        private void OnStudentSelected(StudentSelectedMessage studentSelectedMessage)
        {
            selectedGroup = studentSelectedMessage.Group;
            selectedStudent = studentSelectedMessage.Student;
        }

        public override void OnDestroy()
        {
            messenger.Unsubscribe<StudentSelectedMessage>(OnStudentSelected);
            // ContainsKey is checked before the indexer, so a slot that was never created is
            // skipped instead of being looked up.
            if (FragmentService.Fragments.ContainsKey("StudentsArchiveContent") && FragmentService.Fragments["StudentsArchiveContent"] != null)
            {
                FragmentService.RemoveFragment("StudentsArchiveContent");
            }

            if (FragmentService.Fragments.ContainsKey("Dialog") && FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }
        }
    }
}

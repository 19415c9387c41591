/*
 * Lets the user pick a group and a student, and hands the chosen student to StudentChosenAction
 * when Enter runs. The constructor loads the groups from the repository and selects the first one;
 * the SelectedGroup setter then fills the student list and selects the first student. With no
 * groups, or a group without students, an error dialog opens under the Dialog key, and any
 * DialogResultMessage closes it.
 */
using System;
using System.Collections.ObjectModel;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.DataAccess;
using Reanimator.Welrevex.UI.Messages;
using Reanimator.Welrevex.UI.ViewModel.Dialogs;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    [View(typeof(View.Practice.StudentChooseView))]
    internal class StudentChooseViewModel : ObservableFragment
    {
        private readonly IRepo repository;
        private readonly IMessenger messenger;
        public Action<Student> StudentChosenAction;

        public IFragmentService FragmentService { get; }

        private Group selectedGroup;

        public StudentChooseViewModel(IRepo repository, IFragmentService fragmentService, IMessenger messenger)
        {
            FragmentService = fragmentService;
            this.repository = repository;
            this.messenger = messenger;

            // SelectedStudent is read when the command runs, not when it is built, and can be null
            // if the list was empty.
            EnterCommand = new Command(() => StudentChosenAction?.Invoke(SelectedStudent));

            // This subscribes before UpdateGroupCollection because loading may already open the
            // error dialog. The handler reacts to any dialog result, not only to this dialog's.
            messenger.Subscribe<DialogResultMessage>(CloseDialog);

            UpdateGroupCollection();
        }

        private void CloseDialog(DialogResultMessage message)
        {
            FragmentService.RemoveFragment("Dialog");
        }

        private void ShowStudentsEmptyErrorTip()
        {
            var dialog = FragmentService.CreateFragment<ErrorDialogViewModel>("Dialog");
            dialog.Title = "Запуск практики невозможен, т.к. в базе отсутствует информация о студентах. Пожалуйста заполните базу студентов в разделе Архив.";
        }


        [Observable]
        public Group SelectedGroup
        {
            get => selectedGroup;
            set
            {
                // Students is null before the first load, hence the null-conditional clear.
                if (value == null)
                {
                    Students?.Clear();
                }

                selectedGroup = value;
                UpdateStudentCollection();
            }
        }

        [Observable]
        public Student SelectedStudent { get; set; }

        public Command EnterCommand { get; set; }

        public ObservableCollection<Group> Groups { get; set; }
        public ObservableCollection<Student> Students { get; set; }

        [Observable] public bool CanEnter => SelectedStudent != null;

        private void UpdateGroupCollection()
        {
            Groups = new ObservableCollection<Group>(repository.GetGroups());
            if (Groups != null && Groups.Count > 0)
            {
                SelectedGroup = Groups[0];
            }
            else
            {
                SelectedGroup = null;
                ShowStudentsEmptyErrorTip();
            }
        }
        private void UpdateStudentCollection()
        {
            if (SelectedGroup == null)
            {
                return;
            }

            // A group with a null student list clears the selection and shows the error, leaving
            // Students as it was.
            if (SelectedGroup.Students == null)
            {
                SelectedStudent = null;
                ShowStudentsEmptyErrorTip();
                return;
            }

            Students = new ObservableCollection<Student>(SelectedGroup.Students);
            // Students is a plain auto-property, so the view is told about the new collection by
            // hand.
            NotifyPropertyChange("Students");
            if (Students != null && Students.Count > 0)
            {
                SelectedStudent = Students[0];
            }
            else
            {
                SelectedStudent = null;
                ShowStudentsEmptyErrorTip();
            }
        }

        public override void OnDestroy()
        {
            messenger.Unsubscribe<DialogResultMessage>(CloseDialog);
            // If a dialog is still present, it is removed directly, because the subscription that
            // would close it is already gone.
            var dialog = FragmentService.Fragments["Dialog"];
            if (dialog != null)
            {
                CloseDialog(new DialogResultMessage(false));
            }
        }
    }
}

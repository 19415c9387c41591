/*
 * Edits the archive's groups and students and announces which student is selected. Selecting a
 * group copies its Students into the Students list and selects the first student. Every change of
 * SelectedStudent publishes a StudentSelectedMessage, the message type StudentResultsViewModel
 * subscribes to. Create and remove commands ask through a dialog fragment in the "Dialog" slot: a
 * one-shot DialogResultMessage handler is subscribed, the dialog is created and its title
 * published, and the handler writes to the repository before reloading the affected list. Failed
 * creations are reported with an error dialog closed by CloseDialog.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.DataAccess;
using Reanimator.Welrevex.UI.Messages;
using Reanimator.Welrevex.UI.View.Archive;
using Reanimator.Welrevex.UI.ViewModel.Dialogs;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Archive
{
    [View(typeof(StudentsEditorView))]
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class StudentsEditorViewModel : ObservableFragment
    {
        [Observable]
        public Command CreateGroupCommand { get; set; }

        [Observable]
        public Command CreateStudentCommand { get; set; }

        [Observable]
        public Command RemoveGroupCommand { get; set; }

        [Observable]
        public Command RemoveStudentCommand { get; set; }

        private readonly IMessenger messenger;
        private readonly IRepo      repository;
        public           IFragmentService FragmentService { get; }

        private Group   selectedGroup;
        private Student selectedStudent;

        /// <summary>
        /// Setting null clears the student list here, because UpdateStudentCollection returns at
        /// once when no group is selected.
        /// </summary>
        [Observable]
        public Group SelectedGroup
        {
            get => selectedGroup;
            set
            {
                if (value == null)
                {
                    Students?.Clear();
                }

                selectedGroup = value;

                UpdateStudentCollection();
            }
        }

        [Observable]
        public Student SelectedStudent
        {
            get => selectedStudent;
            // Publishes on every assignment, including null and a repeat of the current student,
            // so listeners also learn when the selection is cleared.
            set
            {
                selectedStudent = value;

                messenger.Publish(new StudentSelectedMessage(SelectedGroup, 
                                                             selectedStudent));
            }
        }

        [Observable]
        public ObservableCollection<Group> Groups { get; set; }

        [Observable]
        public ObservableCollection<Student> Students { get; set; }

        [Observable]
        public bool CanCreateStudent => SelectedGroup != null;

        [Observable]
        public bool CanRemoveStudent => SelectedGroup != null && SelectedStudent != null;

        [Observable]
        public bool CanRemoveGroup => SelectedGroup != null;

        public StudentsEditorViewModel(IFragmentService fragmentService,
                                       IMessenger       messenger,
                                       IRepo            repository)
        {
            FragmentService   = fragmentService;
            this.messenger    = messenger;
            this.repository   = repository;

            CreateGroupCommand   = new Command(OnCreateGroupCommand);
            CreateStudentCommand = new Command(OnCreateStudentCommand);
            RemoveGroupCommand   = new Command(OnRemoveGroupCommand);
            RemoveStudentCommand = new Command(OnRemoveStudentCommand);

            // Loading groups selects the first group, which fills the students and selects the
            // first student, so a selection message goes out while the constructor is still
            // running.
            UpdateGroupCollection();

            // Registers the "Dialog" slot with no fragment. The ContainsKey and null checks before
            // each RemoveFragment call treat this state as no open dialog.
            if (!fragmentService.Fragments.ContainsKey("Dialog"))
            {
                fragmentService.Fragments.Add("Dialog", null);
            }
        }

        protected void UpdateStudentCollection()
        {
            if (SelectedGroup == null)
            {
                return;
            }

            // A group without a loaded student collection clears the list and the selection
            // instead of building an empty list.
            if (SelectedGroup.Students == null)
            {
                Students?.Clear();
                SelectedStudent = null;

                return;
            }

            // Students come from the group entity itself, not from a repository query.
            Students = new ObservableCollection<Student>(SelectedGroup.Students);

            // When the group has students, the first is selected; otherwise the selection is
            // cleared, which still publishes a message.
            if (Students != null && Students.Count > 0)
            {
                SelectedStudent = Students[0];
                
                return;
            }

            SelectedStudent = null;
        }

        protected void UpdateGroupCollection()
        {
            // Groups are always reread from the repository, and the first one, if any, becomes
            // selected, which in turn rebuilds the student list.
            Groups = new ObservableCollection<Group>(repository.GetGroups());

            if (Groups != null && Groups.Count > 0)
            {
                SelectedGroup = Groups[0];

                return;
            }

            SelectedGroup = null;
        }

        /// <summary>
        /// Does nothing when no student is selected, so the dialog never opens for a null student.
        /// </summary>
        private void OnRemoveStudentCommand()
        {
            if (SelectedStudent == null)
            {
                return;
            }

            messenger.Subscribe<DialogResultMessage>(OnRemoveStudent);

            FragmentService.CreateFragment<DialogViewModel>("Dialog");

            messenger.Publish(new SetTitleMessage("Вы действительно хотите удалить студента " +
                                                  SelectedStudent.Name + "?"));
        }

        private void OnRemoveStudent(DialogResultMessage dialogResultMessage)
        {
            if (FragmentService.Fragments.ContainsKey("Dialog") && 
                FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }

            // The handler removes itself so that a later dialog result is not taken as another
            // delete confirmation.
            messenger.Unsubscribe<DialogResultMessage>(OnRemoveStudent);

            if (!dialogResultMessage.IsCanceled)
            {
                // Deletes the currently selected student, then rebuilds the list from
                // SelectedGroup.Students.
                repository.DeleteStudent(SelectedStudent);

                UpdateStudentCollection();
            }
        }

        private void OnRemoveGroupCommand()
        {
            if (SelectedGroup == null)
            {
                return;
            }

            messenger.Subscribe<DialogResultMessage>(OnRemoveGroup);

            FragmentService.CreateFragment<DialogViewModel>("Dialog");

            messenger.Publish(new SetTitleMessage("Вы действительно хотите удалить группу " +
                                                  SelectedGroup.Name + "?"));
        }

        private void OnRemoveGroup(DialogResultMessage dialogResultMessage)
        {
            if (FragmentService.Fragments.ContainsKey("Dialog") && 
                FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }

            messenger.Unsubscribe<DialogResultMessage>(OnRemoveGroup);

            if (!dialogResultMessage.IsCanceled)
            {
                // After deleting, the group list is reloaded and the first remaining group, or
                // null, is selected.
                repository.DeleteGroup(SelectedGroup);

                UpdateGroupCollection();
            }
        }

        private void OnCreateStudentCommand()
        {
            if (SelectedGroup == null)
            {
                return;
            }

            messenger.Subscribe<DialogResultMessage>(OnCreateStudent);

            FragmentService.CreateFragment<InputFieldDialogViewModel>("Dialog");

            messenger.Publish(new SetTitleMessage("Введите ФИО студента"));
        }

        private void OnCreateStudent(DialogResultMessage dialogResultMessage)
        {
            // A confirmed but empty entry is ignored: the handler stays subscribed and the dialog
            // stays open, so the user can type a name again. Only a cancel or non-empty text
            // closes it.
            if (dialogResultMessage.IsCanceled || !dialogResultMessage.Value.Equals(string.Empty))
            {
                if (FragmentService.Fragments.ContainsKey("Dialog") && 
                    FragmentService.Fragments["Dialog"] != null)
                {
                    FragmentService.RemoveFragment("Dialog");
                }

                messenger.Unsubscribe<DialogResultMessage>(OnCreateStudent);

                if (!dialogResultMessage.IsCanceled)
                {
                    // A false result from CreateStudent leads to an error dialog whose text says a
                    // student with that name already exists, and the list is not refreshed.
                    var isCreated = repository.CreateStudent(new Student
                    {
                        Name  = dialogResultMessage.Value,
                        Group = SelectedGroup
                    });

                    if (!isCreated)
                    {
                        // The error dialog reuses the "Dialog" slot emptied just above, with
                        // CloseDialog as its one-shot handler.
                        messenger.Subscribe<DialogResultMessage>(CloseDialog);
                        FragmentService.CreateFragment<ErrorDialogViewModel>("Dialog");

                        messenger.Publish(new SetTitleMessage("Произошла ошибка. Студент с таким " + 
                                                              "именем уже существует. Пожалуйста, " + 
                                                              "укажите другое имя либо используйте " + 
                                                              "инициалы."));

                        return;
                    }

                    UpdateStudentCollection();
                }
            }
        }

        /// <summary>
        /// Unlike student creation, this needs no existing selection.
        /// </summary>
        private void OnCreateGroupCommand()
        {
            messenger.Subscribe<DialogResultMessage>(OnCreateGroup);
            FragmentService.CreateFragment<InputFieldDialogViewModel>("Dialog");

            messenger.Publish(new SetTitleMessage("Введите имя группы"));
        }

        private void OnCreateGroup(DialogResultMessage dialogResultMessage)
        {
            if (dialogResultMessage.IsCanceled || !dialogResultMessage.Value.Equals(string.Empty))
            {
                if (FragmentService.Fragments.ContainsKey("Dialog") && 
                    FragmentService.Fragments["Dialog"] != null)
                {
                    FragmentService.RemoveFragment("Dialog");
                }

                messenger.Unsubscribe<DialogResultMessage>(OnCreateGroup);

                if (!dialogResultMessage.IsCanceled)
                {
                    var isCreated = repository.CreateGroup(new Group
                    {
                        Name = dialogResultMessage.Value
                    });

                    if (!isCreated)
                    {
                        messenger.Subscribe<DialogResultMessage>(CloseDialog);
                        FragmentService.CreateFragment<ErrorDialogViewModel>("Dialog");

                        messenger.Publish(new SetTitleMessage("Произошла ошибка. Группа с таким " + 
                                                              "названием уже существует. Пожалуйста, " + 
                                                              "выберите другое название группы."));

                        return;
                    }

                    UpdateGroupCollection();

                    // UpdateGroupCollection selects the first group; this line then switches the
                    // selection to the last group of the reloaded list.
                    SelectedGroup = Groups.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Closes an error dialog without any other action.
        /// </summary>
        private void CloseDialog(DialogResultMessage message)
        {
            messenger.Unsubscribe<DialogResultMessage>(CloseDialog);

            if (FragmentService.Fragments.ContainsKey("Dialog") && 
                FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }
        }

        /// <summary>
        /// Removes any dialog still open in the slot when this fragment is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            if (FragmentService.Fragments.ContainsKey("Dialog") && 
                FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }

            base.OnDestroy();
        }
    }
}

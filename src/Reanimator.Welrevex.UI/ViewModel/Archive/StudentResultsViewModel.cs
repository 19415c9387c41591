/*
 * Shows the training sessions of the student selected in the archive and lets the user export one
 * as an HTML report or delete one or all of them. A StudentSelectedMessage, subscribed in the
 * constructor and released in OnDestroy, triggers a reload from the repository into the Sessions
 * list, newest first. Each action that needs an answer follows the same steps: subscribe a
 * one-shot DialogResultMessage handler, create a dialog fragment in the shared "Dialog" slot, then
 * publish its title. The handler unsubscribes itself, removes the dialog and acts only when the
 * result is not canceled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.Core.Utils;
using Reanimator.Welrevex.DataAccess;
using Reanimator.Welrevex.UI.Messages;
using Reanimator.Welrevex.UI.Model;
using Reanimator.Welrevex.UI.View.Archive;
using Reanimator.Welrevex.UI.ViewModel.Dialogs;
using Shuriken;
using Drabevex.SWP;
using Drabevex.SWP.Shuriken;

namespace Reanimator.Welrevex.UI.ViewModel.Archive
{
    [View(typeof(StudentResultsView))]
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class StudentResultsViewModel : ObservableFragment
    {
        public Student Student { get; private set; }

        private readonly IMessenger messenger;
        private readonly IRepo      repository;
        public  IFragmentService    FragmentService { get; }

        /// <summary>
        /// Raw session entities of the current student, newest first. Deletions look up and iterate
        /// this list rather than the wrapped Sessions collection.
        /// </summary>
        private List<Session> sessions;
        /// <summary>
        /// Path of the last saved report, kept between CreateReport and CloseReportDialog so the
        /// answer handler knows which file to open.
        /// </summary>
        private string        reportPath;

        public Command ReportCommand    { get; set; }
        public Command RemoveCommand    { get; set; }
        public Command RemoveAllCommand { get; set; }

        [Observable]
        public SessionArchiveModel SelectedSession { get; set; }

        [Observable]
        public bool HasSelectedSession => SelectedSession != null;

        /// <summary>
        /// Not marked Observable, so UpdateTrainingSessions raises the change notification for it
        /// explicitly after replacing it.
        /// </summary>
        public ObservableCollection<SessionArchiveModel> Sessions { get; set; }

        [Observable]
        public bool IsLoadingProcess { get; set; }

        public StudentResultsViewModel(IMessenger         messenger,
                                       IFragmentService   fragmentService,
                                       IRepo              repository)
        {
            this.messenger = messenger;
            this.repository = repository;
            FragmentService = fragmentService;

            messenger.Subscribe<StudentSelectedMessage>(OnStudentSelect);

            ReportCommand = new Command(CreateReport);
            RemoveCommand = new Command(RemoveSession);
            RemoveAllCommand = new Command(RemoveAllSessions);
        }

        /// <summary>
        /// Expects SelectedSession to be set, since it supplies both the suggested file name and
        /// the report content.
        /// </summary>
        private void CreateReport()
        {
            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = Environment.GetFolderPath(
                    Environment.SpecialFolder.Personal
                ),
                Title = "Сохранение результатов прохождения практики",
                DefaultExt = "html",
                Filter = "Report (*.html)|*.html",
                FileName = CreateReportName(SelectedSession.Session)
            };

            bool? dialogResult = saveFileDialog.ShowDialog();

            // ShowDialog returns null or false when the user cancels, so the report is built only
            // on an explicit true.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The second argument is true only for sessions whose TaskNumber is 5.
                string html = Report.Create(SelectedSession.Session,
                                            SelectedSession.Session.TaskNumber == 5);

                try
                {
                    File.WriteAllText(saveFileDialog.FileName, html);
                }
                catch (Exception e)
                {
                    // On a write failure, an error dialog with the exception text is shown and the
                    // method returns before reportPath changes, so no offer to open the file
                    // follows.
                    messenger.Subscribe<DialogResultMessage>(CloseDialog);
                    FragmentService.CreateFragment<ErrorDialogViewModel>("Dialog");

                    messenger.Publish(new SetTitleMessage("При сохранении отчета произошла ошибка: " + 
                                                          e.Message + ". Пожалуйста повторите попытку."));
                    return;
                }

                reportPath = saveFileDialog.FileName;

                // Only after a successful write is the user asked whether to open the file;
                // CloseReportDialog handles that answer.
                messenger.Subscribe<DialogResultMessage>(CloseReportDialog);
                FragmentService.CreateFragment<DialogViewModel>("Dialog");

                messenger.Publish(new SetTitleMessage("Отчет успешно сохранен. Открыть файл отчета?"));
            }
        }

        private void CloseReportDialog(DialogResultMessage message)
        {
            messenger.Unsubscribe<DialogResultMessage>(CloseReportDialog);

            // The slot can exist holding null, so a fragment is removed only when one is actually
            // stored there.
            if (FragmentService.Fragments.ContainsKey("Dialog") && 
                FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }

            if (!message.IsCanceled)
            {
                // UseShellExecute hands the .html path to the shell, which opens it with the
                // program associated with that file type.
                Process.Start(new ProcessStartInfo(reportPath) { UseShellExecute = true });
            }
        }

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
        /// Создает имя файла отчета на основе даты и времени старта сессии и имени студента
        /// </summary>
        private string CreateReportName(Session session)
        {
            var builder = new StringBuilder();

            // The name is the session start formatted as yyyyMMdd_HHmm, then an underscore, then
            // the student name with spaces turned into underscores. A student named "First Last"
            // makes the name end in "_First_Last".
            builder.Append(session.StartTime.ToString("yyyyMMdd_HHmm"));
            builder.Append("_");
            builder.Append(session.Student.Name.Replace(" ", "_"));

            return builder.ToString();
        }

        public override void OnDestroy()
        {
            messenger.Unsubscribe<StudentSelectedMessage>(OnStudentSelect);

            base.OnDestroy();
        }

        private void OnStudentSelect(StudentSelectedMessage obj)
        {
            // The student is reloaded from the repository by id instead of using the instance
            // carried by the message; a null student clears the list.
            Student = obj.Student == null ? null : repository.GetStudentById(obj.Student.Id);
            UpdateTrainingSessions();
        }

        private void UpdateTrainingSessions()
        {
            if (Student == null)
            {
                Sessions?.Clear();
            }
            else
            {
                Student.Sessions = repository.GetSessionsByStudent(Student);
                // Sessions are sorted by StartTime descending, and a null result from the
                // repository becomes an empty list, so the wrapping below never sees null.
                sessions         = Student.Sessions?.OrderByDescending(x => x.StartTime).ToList()
                                 ?? new List<Session>();
                Sessions         = new ObservableCollection<SessionArchiveModel>(sessions.Select(ses => 
                    new SessionArchiveModel(ses, FragmentService)));
            }

            // Any previous selection is dropped on every reload, which also makes
            // HasSelectedSession false.
            SelectedSession = null;
            NotifyPropertyChange(nameof(Sessions));
        }

        private void RemoveAllSessions()
        {
            messenger.Subscribe<DialogResultMessage>(OnRemoveAllSessions);

            FragmentService.CreateFragment<DialogViewModel>("Dialog");

            messenger.Publish(new SetTitleMessage("Вы действительно хотите удалить все данные " +
                                                  "студента " + Student.Name + " о прохождении практики? " +
                                                  "Удалённые сессии невозможно восстановить."));
        }

        private void RemoveSession()
        {
            messenger.Subscribe<DialogResultMessage>(OnRemoveSession);

            FragmentService.CreateFragment<DialogViewModel>("Dialog");

            messenger.Publish(new SetTitleMessage("Вы действительно хотите удалить данные студента " +
                                                  Student.Name + " о прохождении практики?"));
        }

        private void OnRemoveSession(DialogResultMessage dialogResultMessage)
        {
            if (FragmentService.Fragments.ContainsKey("Dialog") && 
                FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }

            messenger.Unsubscribe<DialogResultMessage>(OnRemoveSession);

            if (!dialogResultMessage.IsCanceled)
            {
                // The entity to delete is found by Equals in the cached list before that list is
                // reloaded.
                repository.DeleteSession(sessions.FirstOrDefault(x => x.Equals(SelectedSession.Session)));
                UpdateTrainingSessions();
            }
        }

        private void OnRemoveAllSessions(DialogResultMessage dialogResultMessage)
        {
            if (FragmentService.Fragments.ContainsKey("Dialog") && 
                FragmentService.Fragments["Dialog"] != null)
            {
                FragmentService.RemoveFragment("Dialog");
            }

            messenger.Unsubscribe<DialogResultMessage>(OnRemoveAllSessions);

            if (!dialogResultMessage.IsCanceled)
            {
                // The flag is raised before the task starts and stays true until
                // OnRemoveAllSessionsAsync has deleted every session and reloaded the list.
                IsLoadingProcess = true;

                Task.Factory.StartNew(OnRemoveAllSessionsAsync);
            }
        }

        /// <summary>
        /// Started through Task.Factory.StartNew rather than called directly. It deletes each
        /// cached session one by one, reloads the list and then clears the loading flag.
        /// </summary>
        private void OnRemoveAllSessionsAsync()
        {
            foreach (var session in sessions)
            {
                repository.DeleteSession(session);
            }

            UpdateTrainingSessions();

            IsLoadingProcess = false;
        }
    }
}

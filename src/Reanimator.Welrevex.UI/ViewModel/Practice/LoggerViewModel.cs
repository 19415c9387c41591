/*
 * Turns successive dummy states into a stack of log lines, plus a list of timed actions that
 * DummyViewModel copies into the saved session. Update compares each state with the previous one.
 * Head position, broken ribs and scenario errors are logged only when they turn on, while each
 * full breath and each full compression adds success or error lines. A repeated text at the top
 * raises that entry's duplicate count instead of adding a line, but every call still records an
 * action. Mode and expert banners go to the log only. Reset empties both.
 */
using Reanimator.Welrevex.UI.Model;
using Reanimator.Welrevex.UI.Utils;
using Shuriken;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabevex.SWP;

namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    [View(typeof(View.Practice.LoggerView))]
    class LoggerViewModel : ObservableFragment
    {
        [Observable]
        public bool IsExpertMode { get; set; }

        [Observable]
        public ObservableStack<LogModel> LogList { get; set; }

        public List<Common.Entity.Action> Actions { get; private set; }

        /// <summary>
        /// The previous packet, used for change detection. Reset replaces it with a default state.
        /// </summary>
        private Domain.Models.FromDummy.DummyState currentDummyState;

        public LoggerViewModel()
        {
            LogList = new ObservableStack<LogModel>();
            Actions = new List<Common.Entity.Action>();
            currentDummyState = new Domain.Models.FromDummy.DummyState();
        }

        public void Reset()
        {
            LogList.Clear();
            Actions.Clear();
            IsExpertMode = false;
            currentDummyState = new Domain.Models.FromDummy.DummyState();
        }

        public void Update(Domain.Models.FromDummy.DummyState dummyState)
        {
            // Logged on the change to true, not on every packet reporting it.
            if (dummyState.Head && dummyState.Head != currentDummyState.Head)
            {
                AddLog(new LogModel(MessagesStorage.GetMessageByDummyParam(EDummyParam.Head), false, DateTime.Now));
            }
            // For a full breath, a wrong head position logs the head error and also a breath
            // error. With the head right, the ventilation error flag decides between error and
            // success.
            if (dummyState.Breath && dummyState.VentilationSpeed > 0 && dummyState.VentilationVolume > 0)
            {
                if (!dummyState.Head)
                {
                    AddLog(new LogModel(MessagesStorage.GetErrorByDummyParam(EDummyParam.Head, dummyState.Error), true, DateTime.Now));
                }
                if (!dummyState.Head || dummyState.VentilationError)
                {
                    AddLog(new LogModel(MessagesStorage.GetErrorByDummyParam(EDummyParam.Breath, false), true, DateTime.Now));
                }
                else
                {
                    AddLog(new LogModel(MessagesStorage.GetMessageByDummyParam(EDummyParam.Breath), false, DateTime.Now));
                }
            }
            // For a full compression, wrong hands log a hands error and then a massage error,
            // giving two error lines. Success needs right hands, intact ribs and no scenario
            // error.
            if (dummyState.HeartMassage && dummyState.CompressionDepth > 0 && dummyState.CompressionFrequency > 0)
            {
                if(!dummyState.HandPosition)
                {
                    AddLog(new LogModel(MessagesStorage.GetErrorByDummyParam(EDummyParam.Hands, dummyState.Error), true, DateTime.Now));
                }
                if(dummyState.HandPosition && !dummyState.BrokenRibs && !dummyState.Error)
                {
                    AddLog(new LogModel(MessagesStorage.GetMessageByDummyParam(EDummyParam.HeartMassage), false, DateTime.Now));
                }
                else
                {
                    AddLog(new LogModel(MessagesStorage.GetErrorByDummyParam(EDummyParam.HeartMassage, false), true, DateTime.Now));
                }
            }
            if (dummyState.BrokenRibs != currentDummyState.BrokenRibs && dummyState.BrokenRibs)
            {
                AddLog(new LogModel(MessagesStorage.GetErrorByDummyParam(EDummyParam.Ribs, dummyState.Error), true, DateTime.Now));
            }
            if (dummyState.Error && dummyState.Error != currentDummyState.Error)
            {
                AddLog(new LogModel(MessagesStorage.ScenarioError, true, DateTime.Now));
            }
            // With no pulse, breath or error flags, any compression depth or ventilation volume is
            // logged as a massage or breath error.
            if(!dummyState.Pulse && !dummyState.Breath && !dummyState.Error && !dummyState.VentilationError)
            {
                if (dummyState.CompressionDepth > 0)
                {
                    AddLog(new LogModel(MessagesStorage.GetErrorByDummyParam(EDummyParam.HeartMassage, false), true, DateTime.Now));
                }
                if (dummyState.VentilationVolume > 0)
                {
                    AddLog(new LogModel(MessagesStorage.GetErrorByDummyParam(EDummyParam.Breath, false), true, DateTime.Now));
                }
            }

            // Stored after all checks so the next packet's change tests compare against this one.
            currentDummyState = dummyState;
        }

        /// <summary>
        /// A match with the first entry only increments its DuplicateCount. A new text is pushed on
        /// the UI dispatcher. The action is recorded either way: three identical breath errors in a
        /// row give one line whose count rose twice, and three actions.
        /// </summary>
        private void AddLog(LogModel model)
        {
            if(LogList.FirstOrDefault()?.Text.Equals(model.Text) == true)
            {
                LogList.First().DuplicateCount++;
            }
            else
            {
                Application.Current.Dispatcher?.Invoke(() =>
                {
                    LogList.Push(model);
                });
            }
            Actions.Add(new Common.Entity.Action()
            {
                ActionInvokeTime = model.InvokeTime,
                Name = model.Text
            });
        }

        /// <summary>
        /// The banner is pushed directly, without the dispatcher or an action entry. DummyViewModel
        /// calls this from inside a dispatcher Invoke.
        /// </summary>
        public void UpdateMode(int mode)
        {
            LogList.Push(new LogModel(MessagesStorage.GetMessageByMode(mode), false, DateTime.Now));
            NotifyPropertyChange(nameof(LogList));
        }

        /// <summary>
        /// A banner is added only when the flag really changes. For example, repeated false calls
        /// add nothing.
        /// </summary>
        public void UpdateExpertMode(bool isExpert)
        {
            if (IsExpertMode != isExpert)
            {
                LogList.Push(new LogModel(isExpert ? MessagesStorage.ExpertOn : MessagesStorage.ExpertOff, false, DateTime.Now));
            }
            IsExpertMode = isExpert;
            NotifyPropertyChange(nameof(LogList));
        }
    }
}

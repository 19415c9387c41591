using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.Domain.Models.FromDummy;
using Shuriken;

// ReSharper disable InconsistentNaming

namespace Reanimator.Welrevex.UI.Model
{
    public enum EDummyParam
    {
        Head,
        Breath,
        Pulse,
        HeartMassage,
        Hands,
        Ribs
    }

    public class DummyIndicatorParams : ObservableObject
    {
        [Observable]
        public EIndicatorState Pulse { get; set; } = EIndicatorState.Inactive;

        [Observable]
        public EIndicatorState BrokenRibs { get; set; } = EIndicatorState.Inactive;

        [Observable]
        public EIndicatorState HeartMassage { get; set; } = EIndicatorState.Inactive;

        [Observable]
        public EIndicatorState HandPosition { get; set; } = EIndicatorState.Inactive;

        [Observable]
        public EIndicatorState Breath { get; set; } = EIndicatorState.Inactive;

        [Observable]
        public EIndicatorState Head { get; set; } = EIndicatorState.Inactive;

        [Observable]
        public EIndicatorState Error { get; set; } = EIndicatorState.Inactive;

        public void Update(DummyState dummyState)
        {
            if (dummyState.Expert)
            {
                Head = EIndicatorState.Inactive;
                Breath = EIndicatorState.Inactive;
                Pulse = EIndicatorState.Inactive;
                HeartMassage = EIndicatorState.Inactive;
                HandPosition = EIndicatorState.Inactive;
                BrokenRibs = EIndicatorState.Inactive;
                return;
            }

            if (dummyState.Error)
            {
                Head = dummyState.Head ? EIndicatorState.Error : EIndicatorState.Inactive;
                Breath = dummyState.Breath ? EIndicatorState.Error : EIndicatorState.Inactive;
                Pulse = dummyState.Pulse ? EIndicatorState.Error : EIndicatorState.Inactive;
                HeartMassage = dummyState.HeartMassage ? EIndicatorState.Error : EIndicatorState.Inactive;
                HandPosition = dummyState.HandPosition ? EIndicatorState.Error : EIndicatorState.Inactive;
                BrokenRibs = dummyState.BrokenRibs ? EIndicatorState.Error : EIndicatorState.Inactive;
            }
            else
            {
                Head = dummyState.Head ? EIndicatorState.ManualOk : EIndicatorState.AutoOk;
                Breath = dummyState.Breath ? EIndicatorState.ManualOk : EIndicatorState.Inactive;
                Pulse = dummyState.Pulse ? EIndicatorState.OptionalOk : EIndicatorState.Inactive;
                HeartMassage = dummyState.HeartMassage ? (dummyState.HandPosition ? EIndicatorState.ManualOk : EIndicatorState.AutoOk) : EIndicatorState.Inactive;
                HandPosition = dummyState.HeartMassage ? (dummyState.HandPosition ? EIndicatorState.ManualOk : EIndicatorState.AutoOk) : EIndicatorState.Inactive;
                BrokenRibs = dummyState.BrokenRibs ? EIndicatorState.AutoOk : EIndicatorState.Inactive;
            }

            Error = dummyState.Error ? EIndicatorState.Error : EIndicatorState.Inactive;
        }

        public void Reset()
        {
            Pulse = EIndicatorState.Inactive;
            BrokenRibs = EIndicatorState.Inactive;
            HeartMassage = EIndicatorState.Inactive;
            HandPosition = EIndicatorState.Inactive;
            Breath = EIndicatorState.Inactive;
            Head = EIndicatorState.Inactive;
            Error = EIndicatorState.Inactive;
        }
    }
}

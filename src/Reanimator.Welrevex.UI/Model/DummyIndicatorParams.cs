/*
 * Maps a dummy's reported state onto seven observable indicator lamps, each holding an
 * EIndicatorState value, for the UI to bind to. Update is the only translation step. The expert
 * flag blanks every lamp, and the error flag turns the active checks red. Otherwise the active
 * checks show yellow, and some cases blink. Reset returns every lamp to Off, which is also the
 * state each lamp starts in.
 */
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
        public EIndicatorState Pulse { get; set; } = EIndicatorState.Off;

        [Observable]
        public EIndicatorState BrokenRibs { get; set; } = EIndicatorState.Off;

        [Observable]
        public EIndicatorState HeartMassage { get; set; } = EIndicatorState.Off;

        [Observable]
        public EIndicatorState HandPosition { get; set; } = EIndicatorState.Off;

        [Observable]
        public EIndicatorState Breath { get; set; } = EIndicatorState.Off;

        [Observable]
        public EIndicatorState Head { get; set; } = EIndicatorState.Off;

        [Observable]
        public EIndicatorState Error { get; set; } = EIndicatorState.Off;

        public void Update(DummyState dummyState)
        {
            // Expert mode takes priority over every other flag: all lamps, Error included, go Off,
            // and the method returns before the error handling below.
            if (dummyState.Expert)
            {
                Head = EIndicatorState.Off;
                Breath = EIndicatorState.Off;
                Pulse = EIndicatorState.Off;
                HeartMassage = EIndicatorState.Off;
                HandPosition = EIndicatorState.Off;
                BrokenRibs = EIndicatorState.Off;
                Error = EIndicatorState.Off;
                return;
            }

            // In the error branch only true flags light up, in red, and false ones go Off, so Head
            // never blinks here.
            if (dummyState.Error)
            {
                Head = dummyState.Head ? EIndicatorState.Red : EIndicatorState.Off;
                Breath = dummyState.Breath ? EIndicatorState.Red : EIndicatorState.Off;
                Pulse = dummyState.Pulse ? EIndicatorState.Red : EIndicatorState.Off;
                HeartMassage = dummyState.HeartMassage ? EIndicatorState.Red : EIndicatorState.Off;
                HandPosition = dummyState.HandPosition ? EIndicatorState.Red : EIndicatorState.Off;
                BrokenRibs = dummyState.BrokenRibs ? EIndicatorState.Red : EIndicatorState.Off;
            }
            else
            {
                // Outside the expert and error cases Head is never Off: a false Head gives
                // YellowBlink instead.
                Head = dummyState.Head ? EIndicatorState.Yellow : EIndicatorState.YellowBlink;
                Breath = dummyState.Breath ? EIndicatorState.Yellow : EIndicatorState.Off;
                Pulse = dummyState.Pulse ? EIndicatorState.Yellow : EIndicatorState.Off;
                // HeartMassage and HandPosition share one expression, so they always show the same
                // state. For example, HeartMassage true with HandPosition false makes both
                // YellowBlink, and both are Off whenever HeartMassage is false.
                HeartMassage = dummyState.HeartMassage ? (dummyState.HandPosition ? EIndicatorState.Yellow : EIndicatorState.YellowBlink) : EIndicatorState.Off;
                HandPosition = dummyState.HeartMassage ? (dummyState.HandPosition ? EIndicatorState.Yellow : EIndicatorState.YellowBlink) : EIndicatorState.Off;
                // A true BrokenRibs flag blinks rather than showing steady yellow.
                BrokenRibs = dummyState.BrokenRibs ? EIndicatorState.YellowBlink : EIndicatorState.Off;
            }

            // This is set after both branches, so the Error lamp is Red exactly when the error
            // flag is set.
            Error = dummyState.Error ? EIndicatorState.Red : EIndicatorState.Off;
        }

        public void Reset()
        {
            Pulse = EIndicatorState.Off;
            BrokenRibs = EIndicatorState.Off;
            HeartMassage = EIndicatorState.Off;
            HandPosition = EIndicatorState.Off;
            Breath = EIndicatorState.Off;
            Head = EIndicatorState.Off;
            Error = EIndicatorState.Off;
        }
    }
}

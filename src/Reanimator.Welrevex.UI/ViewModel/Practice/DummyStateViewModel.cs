/*
 * Fragment holding one dummy's id and its indicator parameters. Update and Reset pass straight to
 * the parameters object. DummyId stays 0 until Init sets it.
 */
namespace Reanimator.Welrevex.UI.ViewModel.Practice
{
    using Reanimator.Welrevex.Domain.Models.FromDummy;
    using Reanimator.Welrevex.UI.Model;
    using Reanimator.Welrevex.UI.View.Practice;

    using Shuriken;

    using Drabevex.SWP;
    using Drabevex.SWP.Shuriken;

    [View(typeof(DummyStateView))]
    class DummyStateViewModel : ObservableFragment
    {
        public int DummyId { get; private set; }

        [Observable]
        public DummyIndicatorParams DummyIndicatorParams { get; set; }

        public DummyStateViewModel()
        {
            // Created here so Update and Reset can be called before anything else assigns the
            // parameters.
            this.DummyIndicatorParams = new DummyIndicatorParams();
        }

        public void Init(int id)
        {
            this.DummyId = id;
        }

        public void Update(DummyState dummyState)
        {
            DummyIndicatorParams.Update(dummyState);
        }

        public void Reset()
        {
            DummyIndicatorParams.Reset();
        }
    }
}

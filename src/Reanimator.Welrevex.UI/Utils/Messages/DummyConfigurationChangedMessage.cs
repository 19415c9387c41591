namespace Reanimator.Welrevex.UI.Utils.Messages
{
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once InconsistentNaming
    internal class DummyConfigurationChangedMessage
    {
    }
}

namespace Reanimator.Welrevex.Domain.Enums
{
    /// <summary>
    /// Состояния индикации горит или не горит для анимации
    /// </summary>
    public enum EIndicatorState
    {
        /// <summary>
        /// None is the zero default, separate from the explicit Off state.
        /// </summary>
        None = 0,
        Off = 1,
        Red = 2,
        Yellow = 3,
        RedBlink = 4,
        YellowBlink = 5
    }
}

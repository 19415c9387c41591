/*
 * Ways to reach the dummy, implicitly numbered: Comport 0, Bluetooth 1.
 */
using System.ComponentModel;

namespace Reanimator.Welrevex.Domain.Enums
{
    public enum EConnectionType
    {
        [Description("COM-порт")]
        Comport,
        [Description("Bluetooth")]
        Bluetooth
    }
}

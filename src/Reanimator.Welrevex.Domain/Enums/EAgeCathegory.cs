/*
 * Dummy age categories; values 0 and 1 match the configuration property's label.
 */
using System.ComponentModel;

namespace Reanimator.Welrevex.Domain.Enums
{
    public enum EAgeCathegory
    {
        [Description("Взрослый")]
        Adult = 0,

        [Description("Подросток")]
        Teenager = 1
    }
}

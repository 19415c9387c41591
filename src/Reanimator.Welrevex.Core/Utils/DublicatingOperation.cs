/*
 * One entry of the report's action log: a run of consecutive actions with the same name.
 */
using System;

namespace Reanimator.Welrevex.Core.Utils
{
    public class DublicatingOperation
    {
        public TimeSpan RangeStartTime;
        public TimeSpan RangeEndTime;
        public string Operation;
        public int DublicateCount;
    }
}

/*
 * Pairs a dummy id and task number with a DummyState that holds readings such as compression depth
 * and ventilation volume, plus boolean flags. Both classes have a full constructor and an empty
 * one that leaves values at their defaults.
 */
using Reanimator.Welrevex.Domain.Enums;

namespace Reanimator.Welrevex.Domain.Models.FromDummy
{
    public class DummyParams
    {
        public int Id { get; set; }
        public int TaskNumber { get; set; }
        /// <summary>
        /// The initializer gives the parameterless constructor a non-null state; the full
        /// constructor replaces it with whatever is passed, including null.
        /// </summary>
        public DummyState DummyState { get; set; } = new DummyState();

        public DummyParams(int id, DummyState dummyState, int taskNumber)
        {
            Id = id;
            DummyState = dummyState;
            TaskNumber = taskNumber;
        }

        public DummyParams()
        {

        }
    }

    public class DummyState
    {
        public bool Pulse { get; set; }
        public EAgeCathegory AgeCathegory { get; set; }
        public bool BrokenRibs { get; set; }
        public bool HeartMassage { get; set; }
        public double CompressionDepth { get; set; }
        public int CompressionFrequency { get; set; }
        public bool HandPosition { get; set; }
        public bool Breath { get; set; }
        public bool Head { get; set; }
        public double VentilationVolume { get; set; }
        public double VentilationSpeed { get; set; }
        public bool VentilationError { get; set; }
        public bool Error { get; set; }
        public bool Expert { get; set; }

        /// <summary>
        /// Argument order differs from property order: ventilationError follows isExpert and
        /// ageCathegory comes last, and since most parameters are bool, a misplaced positional
        /// argument still compiles.
        /// </summary>
        public DummyState(bool isHead, bool isBreath, bool isPulse, bool isHeartMassage,
           bool isHandPosition, bool isBrokenRibs, double compressionDepth, int compressionFrequency,
           double ventilationVolume, double ventilationSpeed, bool isError, bool isExpert, bool ventilationError, EAgeCathegory ageCathegory)
        {
            Head = isHead;
            Breath = isBreath;
            Pulse = isPulse;
            HeartMassage = isHeartMassage;
            HandPosition = isHandPosition;
            BrokenRibs = isBrokenRibs;
            CompressionDepth = compressionDepth;
            CompressionFrequency = compressionFrequency;
            VentilationVolume = ventilationVolume;
            VentilationSpeed = ventilationSpeed;
            Error = isError;
            Expert = isExpert;
            VentilationError = ventilationError;
            AgeCathegory = ageCathegory;
        }

        /// <summary>
        /// Leaves every flag false, every number zero and AgeCathegory at Adult, since Adult is the
        /// enum's zero value.
        /// </summary>
        public DummyState()
        {

        }
    }
}

/*
 * Turns a received frame into DummyParams. The id and command come from GetLowNibble of bytes 0
 * and 1, the flags from single bits of bytes 1 and 2, and the measured values from bytes 3 to 6,
 * each taken raw in the range 0 to 255.
 */
using Reanimator.Welrevex.Core.Extensions;
using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.Domain.Models.FromDummy;

namespace Reanimator.Welrevex.Core.DataProvider.Commands
{
    public static class CommandParser
    {
        public static DummyParams Parse(byte[] bytes)
        {
            // The array must hold at least 7 bytes, or indexing throws IndexOutOfRangeException.
            // Byte 7 and bit 5 of byte 2 are never read.
            var id = bytes[0].GetLowNibble();
            var command = bytes[1].GetLowNibble();

            var shouldBePaused = bytes[1].GetBitValue(4);

            var ageCathegory = bytes[1].GetBitValue(5)
                ? EAgeCathegory.Teenager
                : EAgeCathegory.Adult;

            var isReady = bytes[1].GetBitValue(6);

            var isActiveIndicationOn= bytes[2].GetBitValue(0);
            var isPressingThresholdValueOn = bytes[2].GetBitValue(1); 
            var isAgeAttentionCallOn = bytes[2].GetBitValue(2); 
            var isIncorrectAfterVentHandsRemovedOn = bytes[2].GetBitValue(3);
            var isBreathTooSoonOn = bytes[2].GetBitValue(4);
            var isAgeCategoryChoiceOn = bytes[2].GetBitValue(6);
            var isAgeIndicationOn = bytes[2].GetBitValue(7);

            var compressionDepth = (double) bytes[3];
            var ventilationVolume = (int) bytes[4];
            var ventilationSpeed = (double) bytes[5];
            var frequency = (int) bytes[6];

            // A frame with command 13 yields null, so callers must check the result before they
            // use it.
            if (command == 13)
            {
                return null;
            }

            return new DummyParams
            {
                Id = id,
                DummyState = new DummyState(isActiveIndicationOn, isPressingThresholdValueOn, isAgeAttentionCallOn,
                    isIncorrectAfterVentHandsRemovedOn, isBreathTooSoonOn, isAgeCategoryChoiceOn, compressionDepth,
                    frequency, ventilationVolume, ventilationSpeed, isReady, shouldBePaused, isAgeIndicationOn, ageCathegory),
                TaskNumber = command
            };
        }
    }
}

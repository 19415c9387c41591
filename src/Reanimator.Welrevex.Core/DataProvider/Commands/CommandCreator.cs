/*
 * Builds an outgoing command frame from the byte 177, the action code, one parameter byte for
 * Enter only, and a trailing checksum computed over the bytes before it.
 */
using System;
using System.Collections.Generic;

using Reanimator.Welrevex.Domain.Enums;
using Reanimator.Welrevex.Core.Extensions;

namespace Reanimator.Welrevex.Core.DataProvider.Commands
{
    public static class CommandCreator
    {
        public static byte[] Create(byte id, EDummyAction action, int param)
        {
            var bytes = new List<byte> {177};

            switch (action)
            {
                case EDummyAction.VolumeUp:
                case EDummyAction.VolumeDown:
                case EDummyAction.SetTeenager:
                case EDummyAction.SetAdult:
                case EDummyAction.Reset:
                case EDummyAction.CalibrationStart:
                case EDummyAction.CalibrationStep1:
                case EDummyAction.CalibrationStep2:
                case EDummyAction.CalibrationStop:
                case EDummyAction.Expert:
                case EDummyAction.ConfigurationRequest:
                    // These actions give a 3-byte frame: 177, the action code, then the checksum.
                    bytes.Add((byte) action);
                    break;
                case EDummyAction.Enter:
                    bytes.Add((byte) action);
                    // In the default unchecked context the cast keeps only the low 8 bits, so a
                    // param of 300 becomes 44. Enter frames are 4 bytes long.
                    bytes.Add((byte) param);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(action), action, "Action not identified");
            }

            bytes.Add(bytes.ToArray().ComputeChecksum());
            return bytes.ToArray();
        }
    }
}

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
                case EDummyAction.CompressionActiveIndicationOn:
                    bytes.Add(8);
                    break;
                case EDummyAction.CompressionActiveIndicationOff:
                    bytes.Add(9);
                    break;
                case EDummyAction.CompressionThresholdAssesmentIndicationOn:
                    bytes.Add(6);
                    break;
                case EDummyAction.CompressionThresholdAssesmentIndicationOff:
                    bytes.Add(7);
                    break;
                case EDummyAction.ChangeId:
                    bytes.Add((byte) param);
                    break;
                case EDummyAction.RequestGet:
                    bytes.Add(0);
                    break;
                case EDummyAction.AgeCathegoryIndicationAdultOn:
                    bytes.Add(8);
                    break;
                case EDummyAction.AgeCathegoryIndicationAdultOff:
                    bytes.Add(9);
                    break;
                case EDummyAction.ExhalationRepeatHelpMessageOn:
                    bytes.Add(10);
                    break;
                case EDummyAction.ExhalationRepeatHelpMessageOff:
                    bytes.Add(11);
                    break;
                case EDummyAction.AttentionCallAndCallOn:
                    bytes.Add(12);
                    break;
                case EDummyAction.GetFirmware:
                    bytes.Add(221);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(action), action, "Action not identified");
            }

            bytes.Add(bytes.ToArray().ComputeChecksum());
            return bytes.ToArray();
        }
    }
}

/*
 * Checks three things: the dummy configuration is saved as a JSON file with Russian keys,
 * CommandCreator lays out command bytes ending in a checksum, and CommandParser turns an
 * eight-byte dummy frame into an id, a task number and state flags.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.Core.DataProvider.Commands;
using Reanimator.Welrevex.Domain.Enums;
using Xunit;

namespace Reanimator.Welrevex.Tests
{
    public class ConfigurationAndCommandTests
    {
        [Fact]
        public void DummysConfigurationSaveWritesFileAndNotifies()
        {
            var configuration = DummysConfiguration.Default;
            var notified = false;
            // The callback is cleared in finally, so it stops pointing at this test's local even
            // if Save throws.
            configuration.ConfigurationChangedAction = () => notified = true;
            configuration.SecondClient.Name = "Сохраненный";
            try
            {
                configuration.Save();
            }
            finally
            {
                configuration.ConfigurationChangedAction = null;
            }

            Assert.True(notified);
            // Save writes under Configs, relative to the working directory, and the keys are read
            // back in their Russian form.
            var json = JObject.Parse(File.ReadAllText("Configs/DummysConfiguration.conf"));
            Assert.Equal("Сохраненный", (string)json["Клиент 2"]["Имя"]);
            Assert.NotNull(json["Клиент 1"]["Тип подключения"]);
            Assert.NotNull(json["Клиент 1"]["COM - порт"]);
            Assert.NotNull(json["Наличие второго клиента (true - да, false - нет)"]);
        }

        [Fact]
        public void CommandCreatorBuildsHeaderCommandAndChecksum()
        {
            // Each last byte is the low byte of the sum of the others: 177+0 = 177, 177+9 = 186,
            // and 177+4+200 = 381, which wraps to 125. The third argument is written only for
            // Enter here.
            Assert.Equal(new byte[] { 177, 0, 177 }, CommandCreator.Create(1, EDummyAction.VolumeUp, 0));
            Assert.Equal(new byte[] { 177, 9, 186 }, CommandCreator.Create(1, EDummyAction.CalibrationStop, 7));
            // номер задачи после команды, контрольная сумма - младший байт суммы
            Assert.Equal(new byte[] { 177, 4, 200, 125 }, CommandCreator.Create(2, EDummyAction.Enter, 200));
            // An action value outside the enum is rejected with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => CommandCreator.Create(1, (EDummyAction)99, 0));
        }

        [Fact]
        public void CommandParserReadsIdsAndBits()
        {
            // 0xA2 has high nibble 0xA, marking a message from the dummy, and low nibble 2, the
            // id. The low nibble 0101 of the second byte gives task number 5.
            var parsed = CommandParser.Parse(new byte[] { 0xA2, 0b0111_0101, 0b1101_0101, 48, 55, 13, 105, 0 });
            var state = parsed.DummyState;
            Assert.Equal((2, 5), (parsed.Id, parsed.TaskNumber));
            Assert.True(state.Expert);
            Assert.Equal(EAgeCathegory.Teenager, state.AgeCathegory);
            Assert.True(state.Error);
            // In both frames, Head through HandPosition match bits 0 to 4 of the third byte, and
            // BrokenRibs and VentilationError match bits 6 and 7.
            Assert.Equal((true, false, true, false, true, true, true),
                (state.Head, state.Breath, state.Pulse, state.HeartMassage, state.HandPosition, state.BrokenRibs,
                    state.VentilationError));

            var cleared = CommandParser.Parse(new byte[] { 0xA1, 0b0000_0011, 0b0010_1010, 0, 0, 0, 0, 0 }).DummyState;
            Assert.False(cleared.Expert || cleared.Error);
            Assert.Equal(EAgeCathegory.Adult, cleared.AgeCathegory);
            Assert.Equal((false, true, false, true, false, false, false),
                (cleared.Head, cleared.Breath, cleared.Pulse, cleared.HeartMassage, cleared.HandPosition,
                    cleared.BrokenRibs, cleared.VentilationError));

            // A frame whose second byte is 13 yields null instead of throwing.
            Assert.Null(CommandParser.Parse(new byte[] { 0xA1, 13, 0, 0, 0, 0, 0, 0 }));
        }
    }
}

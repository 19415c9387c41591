/*
 * Tests the archive: storing groups, students and sessions in an SQLite file through Repo, and
 * turning one sample session into quality figures and an HTML report. Every test builds its
 * session through CreateSession, so the expected counts, averages and percentages below all follow
 * from that one data set. The storage test reopens the database through new contexts between
 * steps, so each check reads what was written to the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.Common.Entity.SessionModels;
using Reanimator.Welrevex.Core.Extensions;
using Reanimator.Welrevex.Core.Utils;
using Reanimator.Welrevex.DataAccess;
using Xunit;
using Action = Reanimator.Welrevex.Common.Entity.Action;

namespace Reanimator.Welrevex.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Builds a sample session with four compressions, two ventilations and three actions. The
        /// compressions and ventilations all share the start time, while the actions are one second
        /// apart, which lets the report merge the two consecutive compressions.
        /// </summary>
        private static Session CreateSession(Student student, int taskNumber)
        {
            var start = new DateTime(2026, 12, 1, 10, 0, 0);
            return new Session
            {
                Student = student,
                Name = "Задание " + taskNumber,
                TaskNumber = taskNumber,
                StartTime = start,
                Duration = new DateTime(1, 1, 1, 0, 2, 5),
                TotalCompressionCount = 30,
                TotalVentilationCount = 2,
                Compressions = new List<Compression>
                {
                    new Compression { IsHandsTrue = true, CompressionForce = 5.0, CompressionFrequency = 110, DateTime = start },
                    new Compression { IsHandsTrue = true, CompressionForce = 6.0, CompressionFrequency = 100, DateTime = start },
                    new Compression { IsHandsTrue = false, CompressionForce = 5.0, CompressionFrequency = 120, DateTime = start },
                    new Compression { IsHandsTrue = true, CompressionForce = 4.0, CompressionFrequency = 90, DateTime = start }
                },
                Ventilations = new List<Ventilation>
                {
                    new Ventilation { VentilationValue = 500, VentilationSpeed = 1.2, DateTime = start },
                    new Ventilation { VentilationValue = 300, VentilationSpeed = 1.0, DateTime = start }
                },
                Actions = new List<Action>
                {
                    new Action { Name = "Запрокидывание головы", ActionInvokeTime = start.AddSeconds(1) },
                    new Action { Name = "Компрессия", ActionInvokeTime = start.AddSeconds(2) },
                    new Action { Name = "Компрессия", ActionInvokeTime = start.AddSeconds(3) }
                }
            };
        }

        [Fact]
        public void RepoStoresGroupsStudentsAndSessions()
        {
            // A new temporary folder per run makes the database file start empty. The folder is
            // removed at the end only if every assertion before that passes.
            var folder = Directory.CreateTempSubdirectory("welrevex").FullName;
            // Each call builds new options, and each Repo below gets its own DataContext. Reads
            // therefore go to the file rather than to entities the writing context still tracks.
            DbContextOptions<DataContext> Options() => new DbContextOptionsBuilder<DataContext>()
                .UseSqlite($"Data Source={Path.Combine(folder, "archive.db")}").Options;

            var repo = new Repo(new DataContext(Options()));
            var group = new Group { Name = "Группа 1" };
            var student = new Student { Name = "Иванов", Group = group };
            Assert.True(repo.CreateGroup(group));
            // A second group with the same name is refused with false rather than with an
            // exception.
            Assert.False(repo.CreateGroup(new Group { Name = "Группа 1" }));
            Assert.True(repo.CreateStudent(student));
            // The same holds for a student with the same name in the same group.
            Assert.False(repo.CreateStudent(new Student { Name = "Иванов", Group = group }));
            repo.CreateSession(CreateSession(student, 2));

            var readRepo = new Repo(new DataContext(Options()));
            // Single also proves that the refused duplicate student was not stored.
            var stored = readRepo.GetStudents().Single();
            Assert.Equal("Группа 1", stored.Group.Name);
            var session = readRepo.GetSessionsByStudent(stored).Single();
            // The child lists come back loaded with the session, with the same sizes as in
            // CreateSession.
            Assert.Equal((4, 2, 3), (session.Compressions.Count, session.Ventilations.Count, session.Actions.Count));

            // Deleting the only group must also remove its students, their sessions and the
            // sessions' actions; this is checked through a third, new context.
            readRepo.DeleteGroup(readRepo.GetGroups().Single());
            var afterDelete = new Repo(new DataContext(Options()));
            Assert.Empty(afterDelete.GetStudents());
            Assert.Empty(afterDelete.GetSessions());
            Assert.Empty(afterDelete.GetActions());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SessionReportByQualityLimits()
        {
            // The expected figures come from CreateSession. Correct hands in 3 of 4 compressions
            // gives 75. Frequency (110+100+120+90)/4 = 105. Force (5+6+5+4)/4 = 5.0. Ventilation
            // volume (500+300)/2 = 400 and speed (1.2+1.0)/2 = 1.1.
            var report = CreateSession(new Student(), 2).CreateReport();

            Assert.Equal((4, 2), (report.CompressionCount, report.VentilationCount));
            Assert.Equal(75, report.HandsPercent);
            Assert.Equal(105, report.AverageCompressionFrequency);
            Assert.Equal(5.0, report.AverageCompressionForce);
            // 4.5..5.5 см и правильные руки: только первая компрессия
            Assert.Equal(25, report.CompressionEfficiency);
            Assert.Equal(400, report.AverageVentilationValue);
            Assert.Equal(1.1, report.AverageVentilationSpeed, 6);
            // взрослый: 400..700 мл, 1.0..1.5 с
            Assert.Equal(50, report.VentilationEfficiency);
        }

        [Fact]
        public void ReportFillsTemplate()
        {
            var student = new Student { Name = "Петров", Group = new Group { Name = "Группа 2" } };
            // Report.Create returns the filled HTML as a string, and values are checked as element
            // text between > and <.
            var html = Report.Create(CreateSession(student, 5), true);

            Assert.Contains(">Петров<", html);
            Assert.Contains(">Группа 2<", html);
            // Duration holds 2 min 5 s in a DateTime and is printed as 00:02:05. The 30 is
            // TotalCompressionCount, not the four stored compressions.
            Assert.Contains(">00:02:05<", html);
            Assert.Contains(">30<", html);
            // Commas are replaced so the check holds whether the current culture writes 25,0 or
            // 25.0.
            Assert.Contains("<td>25.0</td>", html.Replace(",", "."));
            // Consecutive actions with the same name at 10:00:02 and 10:00:03 merge into one line
            // with a time range and a count, while a lone action keeps a single time.
            Assert.Contains("10:00:02-10:00:03 Компрессия (x2)", html);
            Assert.Contains("10:00:01 Запрокидывание головы", html);
            Assert.True(html.IndexOf("compressionsParams") < html.IndexOf("ventilationsParams"));

            // With all three lists empty, the session body and action table are left out and the
            // compression count shows a dash.
            var empty = CreateSession(student, 1);
            empty.Compressions.Clear();
            empty.Ventilations.Clear();
            empty.Actions.Clear();
            html = Report.Create(empty, false);
            Assert.DoesNotContain("sessionBody", html);
            Assert.DoesNotContain("actsTable", html);
            Assert.Contains("id=\"compressionsCount\">-<", html);
        }
    }
}

/*
 * Builds the HTML report for one session from Resources/template.html in the application base
 * directory. Header cells are filled by element id, the compression and ventilation figures come
 * from CreateReport, and sections with nothing to show are removed. Actions are sorted by time,
 * and consecutive ones with the same name are merged into one line with a time range and count.
 * The template must contain every element id looked up here, because the lookups are used without
 * null checks.
 */
using System.IO;
using System.Linq;
using HtmlAgilityPack;
using Reanimator.Welrevex.Common.Entity;
using Reanimator.Welrevex.Core.Extensions;
using Action = Reanimator.Welrevex.Common.Entity.Action;

namespace Reanimator.Welrevex.Core.Utils
{
    public static class Report
    {
        /// <summary>
        /// Resolved once from the application base directory rather than the current working
        /// directory.
        /// </summary>
        private static string templatePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources",
            "template.html");

        public static string Create(Session session, bool compressionsGoesFirst)
        {
            var doc = new HtmlDocument();
            // The template is loaded afresh on each call, so edits made below never carry over to
            // the next report.
            doc.Load(templatePath);

            doc.GetElementbyId("name").InnerHtml = session.Student.Name;
            doc.GetElementbyId("group").InnerHtml = session.Student.Group.Name;
            doc.GetElementbyId("startTime").InnerHtml = session.StartTime.ToString("f");
            doc.GetElementbyId("duration").InnerHtml = session.Duration.ToString("HH:mm:ss");
            // Totals are shown only when the task number is above 1; otherwise the cell shows a
            // dash.
            doc.GetElementbyId("compressionsCount").InnerHtml = session.TaskNumber > 1 ? 
                session.TotalCompressionCount.ToString() : "-";
            doc.GetElementbyId("ventilationsCount").InnerHtml = session.TaskNumber > 1 ? 
                session.TotalVentilationCount.ToString() : "-";
            doc.GetElementbyId("task").InnerHtml = session.Name;

            var sessionReport = session.CreateReport();
            // With no compressions and no ventilations, the whole results section is removed.
            if (sessionReport.CompressionCount == 0 && sessionReport.VentilationCount == 0)
            {
                doc.GetElementbyId("sessionBody").Remove();
            }
            else
            {
                // The row blocks are the child nodes of the tbody found in the table under
                // sessionBody.
                var sessionResultsNodeTableCollection = doc.GetElementbyId("sessionBody")
                    .ChildNodes.FindFirst("table")
                    .ChildNodes.FindFirst("tbody").ChildNodes;

                var compressionsParams = sessionResultsNodeTableCollection
                    .FirstOrDefault(x => x.Id.Equals("compressionsParams"));
                var ventilationParams = sessionResultsNodeTableCollection
                    .FirstOrDefault(x => x.Id.Equals("ventilationsParams"));

                // If the template has no ventilation block, this part is skipped. A session
                // without ventilations drops the block instead of showing zeros.
                if (ventilationParams != null)
                {
                    if (session.Ventilations.Count == 0)
                    {
                        sessionResultsNodeTableCollection.Remove(ventilationParams);
                    }
                    else
                    {
                        // Each child with a known id gets the text of its first td set, and
                        // children with other ids keep the template text. Values are written with
                        // one decimal; for example, 66.666 becomes 66.7.
                        foreach (var node in ventilationParams.ChildNodes)
                        {
                            if (node.Id.Equals("ventilationCount"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml =
                                    sessionReport.VentilationCount.ToString();
                            }
                            else if (node.Id.Equals("averageVentilationValue"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml = 
                                    sessionReport.AverageVentilationValue.ToString("F1");
                            }
                            else if (node.Id.Equals("averageVentilationSpeed"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml =
                                    sessionReport.AverageVentilationSpeed.ToString("F1");
                            }
                            else if (node.Id.Equals("ventilationEfficiency"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml =
                                    sessionReport.VentilationEfficiency.ToString("F1");
                            }
                        }
                    }
                }

                if (compressionsParams != null)
                {
                    // Mirrors the ventilation block: it is removed when there are no compressions
                    // and filled by child id otherwise.
                    if (session.Compressions.Count == 0)
                    {
                        sessionResultsNodeTableCollection.Remove(compressionsParams);
                    }
                    else
                    {
                        foreach (var node in compressionsParams.ChildNodes)
                        {
                            if (node.Id.Equals("compressionCount"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml =
                                    sessionReport.CompressionCount.ToString();
                            }
                            else if (node.Id.Equals("handsPercent"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml = 
                                    sessionReport.HandsPercent.ToString("F1");
                            }
                            else if (node.Id.Equals("averageCompressionFrequency"))
                            {
                                // The average frequency is an integer, so F1 always ends in .0;
                                // for example, 100 becomes 100.0.
                                node.ChildNodes.FindFirst("td").InnerHtml = 
                                    sessionReport.AverageCompressionFrequency.ToString("F1");
                            }
                            else if (node.Id.Equals("averageCompressionForce"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml = 
                                    sessionReport.AverageCompressionForce.ToString("F1");
                            }
                            else if (node.Id.Equals("compressionEfficiency"))
                            {
                                node.ChildNodes.FindFirst("td").InnerHtml = 
                                    sessionReport.CompressionEfficiency.ToString("F1");
                            }
                        }
                    }
                }

                // Swaps the two blocks' positions in the tbody, so with the flag set the
                // compressions take the place the template gave the ventilations, and the reverse.
                // Both blocks must exist in the template when this runs.
                if (compressionsGoesFirst && session.Ventilations.Count != 0 && session.Compressions.Count != 0)
                {
                    var compressionsIndex = sessionResultsNodeTableCollection.IndexOf(compressionsParams);
                    var ventilationsIndex = sessionResultsNodeTableCollection.IndexOf(ventilationParams);

                    sessionResultsNodeTableCollection[compressionsIndex] = ventilationParams;
                    sessionResultsNodeTableCollection[ventilationsIndex] = compressionsParams;
                }
            }

            if (session.Actions.Count > 0)
            {
                var actsNode = doc.GetElementbyId("acts");
                
                var dublicatingOperations = new System.Collections.Generic.List<DublicatingOperation>();
                // Sorting by invoke time puts runs in time order, and only neighbours with equal
                // names merge. For example, A at 10:00:01, A at 10:00:05 and B at 10:00:07 give
                // two entries: A with count 2 from 10:00:01 to 10:00:05, and B alone.
                foreach (var action in session.Actions.ToList().OrderBy(x => x.ActionInvokeTime))
                {
                    if (dublicatingOperations.Count > 0 && dublicatingOperations.Last().Operation.Equals(action.Name))
                    {
                        dublicatingOperations.Last().DublicateCount++;
                        // Only the time of day is kept, so the date of an action does not appear
                        // in the report.
                        dublicatingOperations.Last().RangeEndTime = action.ActionInvokeTime.TimeOfDay;
                    }
                    else
                    {
                        dublicatingOperations.Add(new DublicatingOperation
                        {
                            Operation = action.Name,
                            RangeStartTime = action.ActionInvokeTime.TimeOfDay,
                            DublicateCount = 1
                        });
                    }
                }

                dublicatingOperations.ForEach(operation =>
                {
                    string nestedElementText;
                    // A run prints a start-end range and the count, e.g. 10:00:01-10:00:05 A (x2).
                    // A single action prints just its start time and name, e.g. 10:00:07 B.
                    if (operation.DublicateCount > 1)
                    {
                        nestedElementText =
                            $"{operation.RangeStartTime.Hours:00}:{operation.RangeStartTime.Minutes:00}:{operation.RangeStartTime.Seconds:00}-" +
                            $"{operation.RangeEndTime.Hours:00}:{operation.RangeEndTime.Minutes:00}:{operation.RangeEndTime.Seconds:00} {operation.Operation} " +
                            $"(x{operation.DublicateCount})";
                    }
                    else
                    {
                        nestedElementText = $"{operation.RangeStartTime.Hours:00}:{operation.RangeStartTime.Minutes:00}:" +
                            $"{operation.RangeStartTime.Seconds:00} {operation.Operation}";
                    }

                    // Each entry becomes its own paragraph, appended inside the acts element.
                    actsNode.ChildNodes.Add(HtmlNode.CreateNode("<p>" + nestedElementText + "</p>"));
                });
            }
            else
            {
                // Without actions, the whole actions table is removed.
                doc.GetElementbyId("actsTable").Remove();
            }

            // Returns the HTML of the whole edited document as a string; the template file on disk
            // is left unchanged.
            return doc.DocumentNode.WriteContentTo();
        }
    }
}

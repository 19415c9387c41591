/*
 * A student's practice session: its timing, task number, age category, and the actions,
 * compressions and ventilations recorded during it, each of which points back to this session.
 */
using System;
using System.Collections.Generic;
using Reanimator.Welrevex.Common.Entity.SessionModels;

namespace Reanimator.Welrevex.Common.Entity;

using Base;

public class Session : Entity
{
    public DateTime StartTime { get; set; }
    
    public DateTime EndTime { get; set; }
    
    public DateTime Duration { get; set; }

    public ICollection<Action> Actions { get; set; }
    
    public Student Student { get; set; }

    public int TaskNumber { get; set; }
    
    public string Name { get; set; }
    
    public int AgeCathegory { get; set; }

    public ICollection<Compression> Compressions { get; set; }
    
    public ICollection<Ventilation> Ventilations { get; set; }
    
    /// <summary>
    /// Held as its own field, separate from the Compressions collection.
    /// </summary>
    public int TotalCompressionCount { get; set; }
    
    /// <summary>
    /// Likewise held apart from the Ventilations collection.
    /// </summary>
    public int TotalVentilationCount { get; set; }
}

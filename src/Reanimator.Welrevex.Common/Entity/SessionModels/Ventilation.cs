/*
 * One ventilation recorded in a Session, with its value, speed, correctness flag and timestamp.
 */
namespace Reanimator.Welrevex.Common.Entity.SessionModels;

using System;
using Base;

public class Ventilation : Entity
{
    public bool IsCorrect { get; set; }
    
    public int VentilationValue { get; set; }
    
    public double VentilationSpeed { get; set; }
    
    public DateTime DateTime { get; set; }
    
    public Session Session { get; set; }
}

/*
 * One compression recorded in a Session, with its force, frequency, hands flag, correctness flag
 * and timestamp.
 */
namespace Reanimator.Welrevex.Common.Entity.SessionModels;

using System;
using Base;

public class Compression : Entity
{
    public bool IsCorrect { get; set; }
    
    public double CompressionForce { get; set; }
    
    public int CompressionFrequency { get; set; }
    
    public bool IsHandsTrue { get; set; } /* Ruki pravilnie */
    
    public DateTime DateTime { get; set; }
    
    public Session Session { get; set; }
}

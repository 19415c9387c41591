/*
 * A named action, with its invoke time, belonging to one Session.
 */
namespace Reanimator.Welrevex.Common.Entity;

using System;
using Base;

public class Action : Entity
{
    public string Name { get; set; }
    
    public DateTime ActionInvokeTime { get; set; }

    public Session Session { get; set; }
}

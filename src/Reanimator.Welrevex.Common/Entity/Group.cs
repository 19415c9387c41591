/*
 * A named group holding the students that belong to it.
 */
namespace Reanimator.Welrevex.Common.Entity;

using System.Collections.Generic;
using Base;

public class Group : Entity
{
    public string Name { get; set; }
    
    public ICollection<Student> Students { get; set; }
}

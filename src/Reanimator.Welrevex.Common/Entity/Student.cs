/*
 * A student, by name and surname, in one Group, with the Sessions they performed.
 */
namespace Reanimator.Welrevex.Common.Entity;

using System.Collections.Generic;
using Base;

public class Student : Entity
{
    public string Name { get; set; }
    
    public string Surname { get; set; }
    
    public Group Group { get; set; }
    
    public ICollection<Session> Sessions { get; set; }
}

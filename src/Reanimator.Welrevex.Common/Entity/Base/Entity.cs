/*
 * Base type supplying the integer Id that derived entities inherit.
 */
namespace Reanimator.Welrevex.Common.Entity.Base;

public class Entity
{
    public int Id { get; set; }
}

/*
 * Chooses which Unity callback, Awake or Start, triggers an Employee's movement.
 */
namespace GARTADOR.Enum
{
    public enum ActiveType { Awake, Start }
}

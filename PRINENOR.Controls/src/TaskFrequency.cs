/*
 * How often a task repeats; Once comes last, with value 4.
 */
namespace PRINENOR.Controls
{
    public enum TaskFrequency
    {
        Daily,
        Weekly,
        Monthly,
        Yearly,
        Once
    }
}

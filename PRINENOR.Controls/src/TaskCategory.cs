/*
 * Three task categories, with implicit values 0, 1 and 2.
 */
namespace PRINENOR.Controls
{
    public enum TaskCategory
    {
        Diagnostic,
        Configuration,
        System
    }
}

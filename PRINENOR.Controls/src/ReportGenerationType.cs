/*
 * Names three report generation choices, numbered implicitly from 0 to 2.
 */
namespace PRINENOR.Controls
{
    public enum ReportGenerationType
    {
        Quick,
        Custom,
        Current
    }
}

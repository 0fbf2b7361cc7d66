/*
 * Actuator models visible only inside this assembly, numbered implicitly, with None last at value
 * 6.
 */
namespace PRINENOR.Controls.ViewModels
{
    internal enum ActuatorModel
    {
        ICON_Fiorenzuola,
        XTE_Fiorenzuola,
        XTE_Crossridge,
        XTE_Wuquing,
        F01_Fiorenzuola,
        EFS_Fiorenzuola,
        None
    }
}

// PRINENOR.FX.Exceptions: namespace that this part names in its using lines but uses no type from
namespace PRINENOR.FX.Exceptions
{
}

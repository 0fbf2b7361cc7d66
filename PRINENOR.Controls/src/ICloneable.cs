/// <summary>
/// Typed copy contract: Clone returns a T rather than an object.
/// </summary>
public interface ICloneable<T>
{
	T Clone();
}

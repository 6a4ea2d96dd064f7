/// <summary>
/// Declares one member, DeepCopy, which returns a value of type TValue.
/// </summary>
public interface ICloneableCache<TValue> 
{
	TValue DeepCopy();
}

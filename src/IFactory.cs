/// <summary>
/// Declares a contract for objects that can create a new IFactory instance.
/// </summary>
public interface IFactory 
{
    IFactory CreateInstance();
}

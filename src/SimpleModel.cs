/// <summary>
/// Plain singleton: Instance is made on first use.
/// </summary>
public class SimpleModel<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}

// Stand-in for the Android Native plugin's singleton base: one instance a type.
using UnionAssets.FLE;

public class SA_Singleton<T> : EventDispatcher where T : new()
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}

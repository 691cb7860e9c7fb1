/// <summary>
/// Makes one instance of T on first access and hands out that same instance afterwards.
/// </summary>
public class Singleton<T> where T : class, new() {
	private static T _instance;

	public static T instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new T();
			}
			return _instance;
		}
	}
}

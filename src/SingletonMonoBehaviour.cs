/*
 * Looks up the first active object of type T on first access and caches it. If none is found, it
 * logs an error and returns null, and the search repeats on the next access.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance ;
	
	public static T Instance
	{
		get
		{
			if( instance == null )
			{
				instance = (T)FindObjectOfType(typeof(T));
				
				if( instance == null )
				{
					Debug.LogError( typeof(T) + "is nothing" );
				}
			}
			
			return instance;
		}
	}
}

/*
 * Checks a condition and, when it is false, logs the message as an error and pauses play through
 * the project's Debug wrapper, so both take effect only in debug builds; execution then continues,
 * since nothing is thrown.
 */
using UnityEngine;

public class Assert 
{
	public static void Test(bool comparison, string message)
	{
		if (!comparison)
			Throw(message);
	}
	
	public static void Test(bool comparison)
	{
		if (!comparison)
			Throw("Assert failed");
	}
	
	public static void Throw(string message, Object thrower)
	{
		Debug.LogError(message);	
		Debug.Break();
	}
	
	public static void Throw(string message)
	{
		Throw(message, null);
	}
}

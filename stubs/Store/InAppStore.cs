// Stands in for the in-app purchase plugin: answers unpaid unless a test calls SetPaidForTest(true).
using System;
using System.Collections.Generic;

public static class InAppStore
{
	static bool paid;
	static List<string> bought = new List<string>();

	public static void SetPaidForTest(bool value)
	{
		paid = value;
	}

	public static void Reset()
	{
		paid = false;
		bought.Clear();
	}

	public static void Purchase(string productId, Action<bool> done)
	{
		if (paid && !bought.Contains(productId))
			bought.Add(productId);
		done(paid);
	}

	public static void Restore(Action<string[]> done)
	{
		done(bought.ToArray());
	}
}

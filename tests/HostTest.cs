/*
 * Each test gets fresh static host state: the constructor resets the store, marks video ads
 * unavailable and starts the host, and the helpers find objects by hierarchy path. Because that
 * state is shared, the assembly runs tests one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host afresh, as the game starts, and sends it host events.
public abstract class HostTest
{
	protected const string A = Scenes.A;

	protected HostTest()
	{
		InAppStore.Reset();
		AdColony.videoAvailable = HZIncentivizedAd.videoAvailable = UnityEngine.Advertisements.Advertisement.videoAvailable = false;
		Host.Start();
	}

	/// <summary>
	/// Outputs of the command lines are joined in order, so callers can search the result for
	/// logged text such as warnings or "refused".
	/// </summary>
	protected static string Do(params string[] lines) => string.Concat(lines.Select(Host.Do));

	protected static GameObject Find(string path) => Host.Find(path);

	protected static T Get<T>(string path) where T : Component => Host.Find(path).GetComponent<T>();

	protected static string Text(string path) => Get<UILabel>(path).text;

	protected static bool Active(string path) => Host.Find(path).activeInHierarchy;
}

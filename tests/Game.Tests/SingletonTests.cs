/*
 * Checks that Notifications.Instance returns a component already in the loaded scene, even on an
 * inactive object, and that once that object is destroyed it instantiates the Notifications prefab
 * a single time and keeps returning that copy.
 */
using UnityEngine;
using Xunit;

public class SingletonTests : GameTest
{
	[Fact]
	public void PrefabSingletonTakesTheOneInTheSceneEvenInactiveElseInstantiatesItsPrefab()
	{
		StandIn.RegisterScene("Empty", () => { });
		UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
		StandIn.Step();
		GameObject placed = new GameObject("Placed");
		placed.SetActive(false);
		Notifications inScene = placed.AddComponent<Notifications>();
		Assert.Same(inScene, Notifications.Instance);

		Object.DestroyImmediate(placed);
		Notifications loaded = Notifications.Instance;
		Assert.NotSame(inScene, loaded);
		Assert.Equal("Notifications(Clone)", loaded.name);
		Assert.Same(loaded, Notifications.Instance);
	}
}

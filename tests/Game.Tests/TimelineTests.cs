/*
 * Exercises Timeline and its parts. TimedReceiver records currentTime whenever a
 * TimelineEffectTrigger fires it, and the helpers build small timelines from plain GameObjects. A
 * Timeline gathers its effects when it wakes, so the builders add effects before adding the
 * Timeline. The tests cover screen fades, sampling between keys and at labels, effect windows with
 * platform conditions and groups, time modes under pause, backwards play, animations during pause,
 * platform sections, and UI and material keyframe targets that can switch target. Frame is the
 * time of one step, used as the tolerance on fire times.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Records the playhead of its timeline each time a TimelineEffectTrigger fires it.</summary>
public class TimedReceiver : EventReceiver
{
	public List<float> Fired = new List<float>();
	/// <summary>
	/// Reads the playhead from the nearest Timeline above, so a trigger on a nested effect reports
	/// its timeline's time.
	/// </summary>
	public override void Trigger() { Fired.Add(GetComponentInParent<Timeline>().currentTime); }
}

public class TimelineTests : GameTest
{
	/// <summary>
	/// The asserts treat one StandIn.Step as 1/60 s, so 15 steps are 0.25 s.
	/// </summary>
	const float Frame = 1f / 60f;

	[Fact]
	public void ScreenTransitionFadesThePanelsOverItsKeyframes()
	{
		// With the help marked as seen, the first Return goes straight to Play.
		PlayerPrefs.SetInt("SeenHelp", 2);
		Boot(60);
		CanvasGroup menu = GameObject.Find("MainMenu(Clone)").transform.Find("Panel").GetComponent<CanvasGroup>();
		Assert.Equal(1f, menu.alpha);
		// 8 frames into a 15-frame crossfade, about 0.53 of the way: the menu is near 0.47 and the
		// lobby near 0.53, and the ranges allow for frame timing.
		Press(KeyCode.Return, 8);
		CanvasGroup lobby = GameObject.Find("Lobby(Clone)").transform.Find("Panel").GetComponent<CanvasGroup>();
		Assert.InRange(menu.alpha, 0.4f, 0.7f);
		Assert.InRange(lobby.alpha, 0.3f, 0.6f);
		// 20 more frames pass the end, so the lobby is fully shown and the menu panel is
		// deactivated.
		StandIn.Step(20);
		Assert.Equal(1f, lobby.alpha);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Contains("[Panel] alpha 1 -> 0 in 15 frames", Log.ToString());
		Assert.Contains("[Panel] alpha 0 -> 1 in 15 frames", Log.ToString());
	}

	[Fact]
	public void KeyframesAreSampledBetweenAndAfterKeysAndAtLabels()
	{
		// Show, Hide and State are sibling timelines under Notification that all drive the same
		// Content.
		Transform n = Object.Instantiate(Resources.Load<GameObject>("Notifications")).transform.Find("Notification");
		Timeline show = n.Find("Show").GetComponent<Timeline>(), hide = n.Find("Hide").GetComponent<Timeline>();
		Timeline state = n.Find("State").GetComponent<Timeline>();
		CanvasGroup content = n.Find("Content").GetComponent<CanvasGroup>();
		GameObject joined = n.Find("Content/Player/Joined").gameObject, left = n.Find("Content/Player/Left").gameObject;

		// Show gives alpha 0.4 at 0.1 s, and a time past its last key holds the last value, 1.
		show.GotoTime(0.1f);
		Assert.Equal(0.4f, content.alpha, 4);
		show.GotoTime(5f);
		Assert.Equal(1f, content.alpha);
		// Hide gives alpha 0.2 at 0.2 s and leaves Content active; only its end switches Content
		// off.
		hide.GotoTime(0.2f);
		Assert.Equal(0.2f, content.alpha, 4);
		Assert.True(content.gameObject.activeSelf);
		hide.GoToEnd();
		Assert.False(content.gameObject.activeSelf);

		// Three keys (Join 0, Disconnect 1, FreeText 2) on the visibility track, which steps. Label
		// jumps sample at once, also while paused.
		Time.timeScale = 0;
		// At 0.99 s the playhead is still before the Disconnect key at 1, and the stepped track
		// holds the Join state until then.
		state.GotoTime(0.99f);
		Assert.True(joined.activeSelf && !left.activeSelf);
		state.GotoLabel("Disconnect");
		Assert.True(!joined.activeSelf && left.activeSelf);
		// 1.5 s lies between Disconnect and FreeText and shows the Disconnect state unblended.
		state.GotoTime(1.5f);
		Assert.True(!joined.activeSelf && left.activeSelf);
		state.GotoLabel("FreeText");
		Assert.True(n.Find("Content/FreeText").gameObject.activeSelf);
		Assert.False(n.Find("Content/Player").gameObject.activeSelf);
		Assert.True(state.HasLabel("Join"));
		// Label lookup is case-sensitive.
		Assert.False(state.HasLabel("join"));
		// A missing label logs a warning and jumps to the start, which the visibility track shows
		// as the Join state.
		state.GotoLabel("Missing");
		Assert.True(joined.activeSelf && n.Find("Content/Player").gameObject.activeSelf);
		Assert.Contains("Couldn't find label 'Missing'", Log.ToString());
	}

	static GameObject Effect(Transform parent, string name, float start, float duration)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		TimelineEffect effect = go.AddComponent<TimelineEffect>();
		effect.start = start;
		effect.duration = duration;
		return go;
	}

	static TimedReceiver Fires(GameObject effect)
	{
		// The trigger fires the receiver added beside it on the same object.
		effect.AddComponent<TimelineEffectTrigger>();
		return effect.AddComponent<TimedReceiver>();
	}

	// As the prefab's data fills it: no debug override.
	static PlatformTimelineCondition Condition(GameObject effect)
	{
		PlatformTimelineCondition condition = effect.AddComponent<PlatformTimelineCondition>();
		condition._DebugPlatformOverride = new EnumDebugVariable();
		return condition;
	}

	[Fact]
	public void EffectsSwitchOnInTheirWindowWhenTheirConditionsPassAndFireTheirEvents()
	{
		GameObject root = new GameObject("Countdown");
		// Go is active from 0.5 s to 0.75 s and fires once as it switches on.
		GameObject go = Effect(root.transform, "Go", 0.5f, 0.25f);
		TimedReceiver goFired = Fires(go);
		GameObject tvOnly = Effect(root.transform, "TvOnly", 0f, 2f);
		// TvOnly needs tvOS, which the run does not match, so it never switches on or fires.
		// Android's condition is left at its default platform and passes.
		Condition(tvOnly)._Platform = PlatformTimelineCondition.ePlatform.tvOS;
		TimedReceiver tvFired = Fires(tvOnly);
		GameObject android = Effect(root.transform, "Android", 0f, 2f);
		Condition(android);
		GameObject group = new GameObject("NotAndroid");
		group.transform.SetParent(root.transform, false);
		group.AddComponent<TimelineEffectGroup>();
		// _Not inverts the group's condition, and the group's effects run only when it passes, so
		// InGroup stays off.
		Condition(group)._Not = true;
		GameObject inGroup = Effect(group.transform, "InGroup", 0f, 2f);
		// Added last: the timeline gathers its effects when it wakes.
		Timeline timeline = root.AddComponent<Timeline>();
		timeline.length = 1f;
		int finished = 0;
		// With length 1 and no loop, the timeline is expected to finish once.
		timeline.OnFinishedPlaying += () => finished++;

		timeline.Play();
		// 20 steps are 0.33 s: Android is inside its window and Go is not yet.
		StandIn.Step(20);
		Assert.True(android.activeSelf);
		Assert.False(go.activeSelf || tvOnly.activeSelf || inGroup.activeSelf);
		// At 35 steps, 0.58 s, Go is on, and its single fire lands within one frame after 0.5 s.
		StandIn.Step(15);
		Assert.True(go.activeSelf);
		Assert.Single(goFired.Fired);
		Assert.InRange(goFired.Fired[0], 0.5f, 0.5f + Frame);
		// At 50 steps, 0.83 s, the playhead is past 0.75 s, so Go is off.
		StandIn.Step(15);
		Assert.False(go.activeSelf);
		// At 65 steps, past length 1, the timeline stops and switches its effects off, including
		// Android, whose window runs to 2 s.
		StandIn.Step(15);
		Assert.Equal(1, finished);
		Assert.False(timeline.isPlaying);
		Assert.False(android.activeSelf);
		Assert.Single(goFired.Fired);
		Assert.Empty(tvFired.Fired);
		Assert.False(tvOnly.activeSelf || inGroup.activeSelf);

		// Effects destroyed with their objects all leave the list.
		Object.Destroy(tvOnly);
		Object.Destroy(android);
		// Object.Destroy takes effect at the end of the frame, so a step must pass before
		// RemoveDeletedEffects can prune the entries that are now null.
		StandIn.Step(1);
		timeline.RemoveDeletedEffects();
		Assert.DoesNotContain(timeline.effects, effect => effect == null);
	}

	static TimedReceiver Build(Timeline.TimeMode mode, out Timeline timeline)
	{
		GameObject root = new GameObject(mode.ToString());
		TimedReceiver fired = Fires(Effect(root.transform, "Effect", 0.2f, 0.1f));
		timeline = root.AddComponent<Timeline>();
		timeline.length = 0.5f;
		timeline._Loop = true;
		timeline._TimeMode = mode;
		timeline.Play(true);
		return fired;
	}

	[Fact]
	public void OnlyIgnorePauseTimelinesRunWhilePausedAndLoopsFireAgain()
	{
		Time.timeScale = 0;
		TimedReceiver ignorePause = Build(Timeline.TimeMode.IGNORE_PAUSE, out Timeline running);
		TimedReceiver normal = Build(Timeline.TimeMode.NORMAL, out Timeline held);
		TimedReceiver slowMo = Build(Timeline.TimeMode.IGNORE_SLOW_MO, out Timeline _);
		// After 40 steps (0.67 s) the IGNORE_PAUSE timeline has crossed 0.2 s once. After 70 steps
		// (1.17 s) the second loop has crossed it at 0.7 s, which its playhead reports as 0.2.
		StandIn.Step(40);
		Assert.Single(ignorePause.Fired);
		StandIn.Step(30);
		Assert.Equal(2, ignorePause.Fired.Count);
		Assert.InRange(ignorePause.Fired[1], 0.2f, 0.2f + Frame);
		Assert.True(running.isPlaying && held.isPlaying);
		// At timeScale 0, NORMAL stays at 0 even though it counts as playing, and IGNORE_SLOW_MO
		// does not advance either.
		Assert.Equal(0f, held.currentTime);
		Assert.Empty(normal.Fired);
		Assert.Empty(slowMo.Fired);
		Time.timeScale = 1;
		// Once unpaused, 15 steps (0.25 s) pass 0.2 s, so both fire once.
		StandIn.Step(15);
		Assert.Single(normal.Fired);
		Assert.Single(slowMo.Fired);
	}

	[Fact]
	public void BackwardsTimelinesSwitchEffectsOffBeforeTheirStart()
	{
		TimedReceiver fired = Build(Timeline.TimeMode.BACKWARDS, out Timeline _);
		// Backwards play starts at the end, 0.5 s. After 15 steps the playhead is at 0.25, inside
		// the window; after 25 steps it is near 0.08, below the start of 0.2, so the effect is
		// off.
		StandIn.Step(15);
		Assert.True(fired.gameObject.activeSelf);
		StandIn.Step(10);
		Assert.False(fired.gameObject.activeSelf);
		Assert.Single(fired.Fired);

		// Set up before it wakes, a backwards timeline plays from its end on its first Play too.
		GameObject go = new GameObject("Fresh");
		// Added while inactive, the Timeline does not wake until the object is activated, so its
		// mode is set before it wakes.
		go.SetActive(false);
		Timeline fresh = go.AddComponent<Timeline>();
		fresh._TimeMode = Timeline.TimeMode.BACKWARDS;
		go.SetActive(true);
		fresh.Play();
		StandIn.Step(5);
		// Still playing after 5 steps shows that it started from its end rather than finishing at
		// once.
		Assert.True(fresh.isPlaying);
	}

	[Fact]
	public void PausedAnimationsAdvanceByTheRealTimeSinceTheyWereShown()
	{
		Time.timeScale = 0;
		// 120 paused frames pass before the menu exists, so real time is already well along when
		// it is shown.
		StandIn.Step(120);
		GameObject menu = new GameObject("PauseMenu");
		Animation animation = menu.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = "Pulse" };
		// AnimationIgnoreTimescale advances the animation by real time while timeScale is 0.
		menu.AddComponent<AnimationIgnoreTimescale>();
		StandIn.Step(1);
		AnimationState pulse = animation["Pulse"];
		// After one step the pulse has moved one frame, not the 121 frames since startup.
		Assert.Equal(Frame, pulse.time, 4);
		menu.SetActive(false);
		StandIn.Step(60);
		menu.SetActive(true);
		StandIn.Step(1);
		// The 60 frames spent inactive are not counted: after reactivation the pulse moves just
		// one more frame, to 2 * Frame.
		Assert.Equal(2 * Frame, pulse.time, 4);
	}

	static Timeline PlatformSections(SetTimelineToPlatform.PlatformOverride platform)
	{
		GameObject go = new GameObject("Sections");
		Timeline timeline = go.AddComponent<Timeline>();
		timeline.length = 3;
		// Labels at 0, 1 and 2 mark the Amazon, Android and tvOS sections; SetTimelineToPlatform
		// jumps to the label for the platform it resolves.
		timeline._Labels = new List<Timeline.Label> { new Timeline.Label("Amazon", 0), new Timeline.Label("Android", 1), new Timeline.Label("tvOS", 2) };
		go.AddComponent<SetTimelineToPlatform>()._DebugPlatformOverride = new EnumDebugVariable { _Value = (int)platform };
		return timeline;
	}

	[Fact]
	public void PlatformSectionFollowsTheOverrideElseAndroid()
	{
		Timeline overridden = PlatformSections(SetTimelineToPlatform.PlatformOverride.tvOS);
		Timeline device = PlatformSections(SetTimelineToPlatform.PlatformOverride.None);
		StandIn.Step(1);
		// A tvOS override lands at 2; with no override the device resolves to Android, at 1.
		Assert.Equal(2f, overridden.currentTime);
		Assert.Equal(1f, device.currentTime);
		// A platform condition follows the same override.
		PlatformTimelineCondition tvOnly = Condition(overridden.gameObject);
		tvOnly._Platform = PlatformTimelineCondition.ePlatform.tvOS;
		// The new condition has its own debug variable with no override, so tvOS fails; setting
		// that variable to tvOS makes it pass.
		Assert.False(tvOnly.ShouldTrigger());
		tvOnly._DebugPlatformOverride._Value = (int)PlatformTimelineCondition.PlatformOverride.tvOS;
		Assert.True(tvOnly.ShouldTrigger());

		// A timeline whose label list was never set warns and jumps to the start.
		Timeline unlabelled = new GameObject("Unlabelled").AddComponent<Timeline>();
		// After moving to 1, a label lookup on a timeline with no label list logs a warning and
		// returns to 0.
		unlabelled.GotoTime(1);
		unlabelled.GotoLabel("Android");
		Assert.Equal(0f, unlabelled.currentTime);
		Assert.Contains("Couldn't find label 'Android'", Log.ToString());
	}

	[Fact]
	public void UiTracksHoldASingleKeyAndFollowTheirNewTarget()
	{
		GameObject bar = new GameObject("Bar", typeof(RectTransform)), other = new GameObject("Other", typeof(RectTransform));
		Image fill = bar.AddComponent<Image>(), otherFill = other.AddComponent<Image>();
		RectTransform rect = (RectTransform)bar.transform;
		fill.fillAmount = 0.25f;
		rect.sizeDelta = new Vector2(100, 10);
		TL_UGUIKeyframeTarget target = new TL_UGUIKeyframeTarget(bar);
		// Key 0 stores bar's current fill amount and size.
		target.StoreCurrentDataAtIndex(0, false);
		fill.fillAmount = 1;
		rect.sizeDelta = Vector2.zero;
		// Evaluating key 0 alone writes the stored values back over the later changes.
		target.EvaluateProgressAtFrame(0, 0, -1, false);
		Assert.Equal(0.25f, fill.fillAmount);
		Assert.Equal(new Vector2(100, 10), rect.sizeDelta);

		fill.color = Color.red;
		rect.sizeDelta = new Vector2(50, 5);
		// Key 1 stores red and a size of 50 by 5.
		target.StoreCurrentDataAtIndex(1, false);
		fill.color = Color.blue;
		// After SwitchTarget, evaluating key 1 writes its stored colour and size to other, while
		// bar keeps its own blue.
		target.SwitchTarget(other);
		target.EvaluateProgressAtFrame(0, 1, -1, false);
		Assert.Equal(Color.red, otherFill.color);
		Assert.Equal(new Vector2(50, 5), ((RectTransform)other.transform).sizeDelta);
		Assert.Equal(Color.blue, fill.color);
	}

	[Fact]
	public void MaterialTracksTintTheirTargetsRendererAfterALoadAndARetarget()
	{
		GameObject root = new GameObject("Tint"), car = new GameObject("Car"), fx = new GameObject("Fx");
		car.transform.SetParent(root.transform, false);
		fx.transform.SetParent(root.transform, false);
		Renderer body = car.AddComponent<MeshRenderer>();
		// The renderer has no material yet.
		TL_MaterialKeyframeTarget target = new TL_MaterialKeyframeTarget(car);
		// Reading material on a renderer with none gives it a material, so the colours below can
		// be stored.
		body.material.color = Color.red;
		target.StoreCurrentDataAtIndex(0, false);
		body.material.color = Color.blue;
		target.StoreCurrentDataAtIndex(1, false);
		body.material.color = Color.white;
		TL_MaterialKeyframeEffect effect = fx.AddComponent<TL_MaterialKeyframeEffect>();
		// Keys at 0 s and 1 s hold red and blue.
		effect._KeyInfoList = new List<TL_KeyframeEffect.KeyInfo> { new TL_KeyframeEffect.KeyInfo { mTime = 0 }, new TL_KeyframeEffect.KeyInfo { mTime = 1 } };
		// As the prefab's data fills it.
		typeof(TL_MaterialKeyframeEffect).GetField("_MaterialTargetObjects", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(effect, new List<TL_MaterialKeyframeTarget> { target });
		root.AddComponent<Timeline>();

		// A loaded copy: its target's renderer (not serialized) is looked up when sampled.
		GameObject copy = Object.Instantiate(root);
		// The copy's target finds its renderer when sampled; halfway between red and blue gives
		// (0.5, 0, 0.5, 1).
		copy.GetComponent<Timeline>().GotoTime(0.5f);
		Material copyBody = copy.transform.Find("Car").GetComponent<Renderer>().material;
		Assert.Equal(new Color(0.5f, 0, 0.5f, 1), copyBody.color);

		GameObject rival = new GameObject("Rival");
		Material rivalBody = rival.AddComponent<MeshRenderer>().material;
		// FixupTimeline points the copy's material track at the rival's renderer, so at 1 s the
		// rival turns blue while the copy's car keeps its last colour.
		copy.GetComponentInChildren<TL_MaterialKeyframeEffect>().FixupTimeline(rival);
		copy.GetComponent<Timeline>().GotoTime(1);
		Assert.Equal(Color.blue, rivalBody.color);
		Assert.Equal(new Color(0.5f, 0, 0.5f, 1), copyBody.color);
	}
}

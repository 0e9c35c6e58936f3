/*
 * xUnit tests that build the game with Program.levels on a freshly reset Engine and step it at
 * 1/60 s, checking rounds, colours, hits, food, player input, computer fighters and name tags.
 * Start clears all static engine and input state, seeds the random numbers and queues level 0.
 * Level1 steps until the fighters exist and can strip away those not named. Run and Engine.Step
 * then move the clock. Every test begins with Start or Level1 because the engine is static and
 * shared; xUnit runs the tests of one class one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, then the rules they rest on; the game is built by the start's own level builders.</summary>
public class JobTests {
	/// <summary>
	/// The same step as Program uses, so frame counts and timings match the host.
	/// </summary>
	const float dt = 1 / 60f;

	static void Start () {
		Engine.Reset();
		// Seed 1 makes every Random.Range roll, such as colours, repeat from run to run.
		Random.InitState(1);
		Engine.levels = Program.levels;
		Application.LoadLevel(0);
	}

	static void Run (double seconds) {
		// The same 1e-6 margin as Program keeps 1 s at 60 frames. Unlike Program's Run, there is
		// no end time here.
		for (double stop = Engine.time + seconds - 1e-6; Engine.time < stop; )
			Engine.Step(dt);
	}

	static IEnumerable<GameObject> Fighters () => GameObject.FindGameObjectsWithTag("Player").Concat(GameObject.FindGameObjectsWithTag("NPC"));

	/// <summary>Level 1 started, with only the fighters named (all when none is named).</summary>
	static void Level1 (params string[] keep) {
		Start();
		// Steps until a Player-tagged object is in the scene, meaning the level-1 builders have
		// run.
		while (!GameObject.FindGameObjectWithTag("Player"))
			Engine.Step(dt);
		// An empty keep list keeps everyone. A fighter not named is deactivated at once, so it
		// leaves Scene and the tag searches before its destroy takes effect at the end of the
		// frame.
		foreach (GameObject g in Fighters().Where(g => keep.Length > 0 && !keep.Contains(g.name))) {
			g.SetActive(false);
			Object.Destroy(g);
		}
		// Lets the queued destroys happen and the kept fighters settle before the test acts.
		Engine.Step(dt);
	}

	/// <summary>
	/// First throws if no fighter of that name remains, which fails the test.
	/// </summary>
	static T Of<T> (string fighter) where T : Component => Fighters().First(g => g.name == fighter).GetComponent<T>();

	static Rounds_Controller Rounds => Camera.main.GetComponent<Rounds_Controller>();

	static void BurstAllBut (string survivor) {
		foreach (GameObject g in Fighters().Where(g => g.name != survivor))
			g.GetComponent<Health>().DealWithHealth(100);
	}

	[Fact]
	public void Rounds_CardThenLevelThenNextCardCreditsTheSurvivor () {
		Start();
		// By 1.05 s the round-1 card is up over the black screen with the particles. After another
		// 2.05 s it is hidden and the level is live.
		Run(1.05);
		Rounds_Controller rounds = Rounds;
		Assert.Equal(("ROUND", "1", true, true), (rounds.titleText.text, rounds.roundText.text, rounds.blackScreen.enabled, rounds.meatPart.gameObject.activeSelf));
		Run(2.05);
		Assert.False(rounds.titleText.enabled);
		Assert.Equal(5, Fighters().Count());
		BurstAllBut("Kiwi");
		Run(1.05);
		// The survivor is credited on the next card. Assert.Same shows the same controller
		// outlived the level reload.
		Assert.Equal(("ROUND", "2", 1), (rounds.titleText.text, rounds.roundText.text, rounds.winners["Kiwi"]));
		Assert.Same(rounds, Rounds);
		// The last fighters burst together: one next card, and nobody is credited.
		Run(2.05);
		BurstAllBut("");
		Run(1.05);
		// The round still advances to 3, but the win total stays at Kiwi's single win.
		Assert.Equal(("3", 1), (rounds.roundText.text, rounds.winners.Values.Sum()));
	}

	[Fact]
	public void Rounds_AfterTheThirdTheWinnerCardShowsAndNoLevelLoads () {
		Level1();
		// After three rounds won by Kiwi, Steve and Kiwi, the winner card shows Kiwi with 2 wins,
		// and only Kiwi is left because no new level loads.
		foreach (string survivor in new[] { "Kiwi", "Steve", "Kiwi" }) {
			BurstAllBut(survivor);
			Run(3.1);
		}
		Assert.Equal(("Kiwi", "2 wins!"), (Rounds.titleText.text, Rounds.roundText.text));
		Assert.Equal("Kiwi", Fighters().Single().name);
	}

	/// <summary>
	/// Keyed by body name, which Fighter sets to the fighter's own name. ToDictionary would throw
	/// if two bodies shared one name.
	/// </summary>
	static Dictionary<string, (Color, Color, Color)> BodyColors () => GameObject.FindGameObjectsWithTag("Food Fighter").Select(g => g.GetComponent<SpriteRendererController>())
		.ToDictionary(c => c.name, c => (c.mySkin[0].color, c.myClothes[0].color, c.myPants[0].color));

	[Fact]
	public void Colours_EachFighterIsTintedWithTheSetRolledForItsName () {
		Level1();
		CharacterCreator creator = Camera.main.GetComponent<CharacterCreator>();
		Dictionary<string, (Color skin, Color clothes, Color pants)> colors = BodyColors();
		Assert.Equal(5, colors.Count);
		foreach (var (name, c) in colors) {
			// Colour keys have no spaces: "Moon Pie" gives "MoonPieSkin", "MoonPieClothes" and
			// "MoonPiePants".
			string key = name.Replace(" ", "");
			Assert.Equal((creator.colorDict[key + "Skin"], creator.colorDict[key + "Clothes"], creator.colorDict[key + "Pants"]), c);
			Assert.Contains(c.skin, creator.skinColors);
			Assert.Contains(c.pants, creator.clothingColors);
		}
	}

	[Fact]
	public void Colours_StayTheSameInTheNextRound () {
		Level1();
		var before = BodyColors();
		BurstAllBut("Kiwi");
		Run(3.1);
		Assert.Equal(before, BodyColors());
	}

	[Fact]
	public void Hits_SwellThenAfterRegenTimeShrinkPukeAndHeal () {
		Level1("Moon Pie");
		Health h = Of<Health>("Moon Pie");
		// With fullHealth 3 and growthRate 0.1, one hit leaves health 2 and scale 1.1. After
		// regenTime 6 s, plus a frame margin, health is back to 3, scale to 1, and one puke is
		// left.
		h.DealWithHealth(1);
		Assert.Equal(2, h.health);
		Assert.Equal(1.1f, h.transform.localScale.x, 4);
		Run(6.1);
		Assert.Equal((3f, 1f), (h.health, h.transform.localScale.x));
		Assert.Single(GameObject.FindGameObjectsWithTag("Puke"));
	}

	[Fact]
	public void Hits_InsideRecoveryTimeAreIgnored () {
		Level1("Moon Pie");
		Health h = Of<Health>("Moon Pie");
		h.DealWithHealth(1);
		// At 0.2 s the second hit falls inside recoveryTime 0.5 and is ignored. At 0.6 s the third
		// one lands and leaves health 1.
		Run(0.2);
		h.DealWithHealth(1);
		Assert.Equal(2, h.health);
		Run(0.4);
		h.DealWithHealth(1);
		Assert.Equal(1, h.health);
	}

	[Fact]
	public void Hits_ANewHitRestartsTheRegenWait () {
		Level1("Moon Pie");
		Health h = Of<Health>("Moon Pie");
		h.DealWithHealth(1);
		// The second hit at 4 s brings the scale to 1.2. At 7 s only 3 s have passed since it, so
		// nothing shrinks. At 10.2 s, 6.2 s after it, the scale is back to 1.
		Run(4);
		h.DealWithHealth(1);
		Run(3);
		Assert.Equal(1.2f, h.transform.localScale.x, 4);
		Run(3.2);
		Assert.Equal(1, h.transform.localScale.x);
	}

	[Fact]
	public void Bursting_LeavesAStuffedBodyInItsOwnColoursAndCountsDown () {
		Level1();
		Health steve = Of<Health>("Steve");
		Vector3 at = steve.transform.position;
		Color skin = steve.myColors.mySkin[0].color, clothes = steve.myColors.myClothes[0].color, pants = steve.myColors.myPants[0].color;
		// A hit of 3 equals fullHealth and bursts Steve. The following step lets the spawned body
		// and the destroy take effect.
		steve.DealWithHealth(3);
		Engine.Step(dt);
		SpriteRendererController body = GameObject.FindGameObjectWithTag("Stuffed").GetComponent<SpriteRendererController>();
		Assert.True(body.transform.position == at);
		Assert.Equal((skin, clothes, pants), (body.mySkin[0].color, body.myClothes[0].color, body.myPants[0].color));
		// The prefab is still white, so the colours went onto the clone alone.
		Assert.Equal(new Color(1, 1, 1), steve.stuffed.GetComponent<SpriteRendererController>().mySkin[0].color);
		Assert.Single(GameObject.FindGameObjectsWithTag("Puke"));
		Assert.Equal(3, Rounds.currentFighters);
		// A destroyed component converts to false through Object's bool operator.
		Assert.False(steve);
	}

	[Fact]
	public void Food_FreshFoodHurtsOnlyAfterCTime () {
		Level1("Moon Pie");
		ThrowFood player = Of<ThrowFood>("Moon Pie");
		// The food spawns on the player's own spot. It does no harm within its first 0.05 s but
		// has hit once by 0.15 s, past cTime 0.1.
		Object.Instantiate(player.food, player.transform.position, Quaternion.identity);
		Run(0.05);
		Assert.Equal(3, player.GetComponent<Health>().health);
		Run(0.1);
		Assert.Equal(2, player.GetComponent<Health>().health);
	}

	static GameObject CollectableFoodBeside (ThrowFood fighter) {
		// Spawned 3 units away so it touches nothing. Waiting 1.05 s takes it past lifeTime 1.
		var food = (GameObject)Object.Instantiate(fighter.food, fighter.transform.position + new Vector3(3, 0, 0), Quaternion.identity);
		Run(1.05);
		// The 1-unit fighter box and the 0.3 food box overlap when twice the gap is under 1 + 0.3.
		// Here 2 × 0.5 = 1 < 1.3, so the contact starts on the next step.
		food.transform.position = fighter.transform.position + new Vector3(0.5f, 0, 0);
		Engine.Step(dt);
		return food;
	}

	[Fact]
	public void Food_CollectableFoodFeedsItsCollectorAndFliesToIt () {
		Level1("Moon Pie");
		ThrowFood player = Of<ThrowFood>("Moon Pie");
		GameObject food = CollectableFoodBeside(player);
		// The pickup raises ammo from 5 to 6, updates the text and leaves health untouched.
		Assert.Equal((6, "6", 3f), (player.ammo, player.ammoText.text, player.GetComponent<Health>().health));
		Assert.True((food.transform.position - player.transform.position).sqrMagnitude < 0.25f);
		Run(0.2);
		Assert.False(food);
	}

	[Fact]
	public void Food_DropsCollectableAgainWhenItsCollectorIsGone () {
		Level1("Moon Pie", "Steve");
		ThrowFood steve = Of<ThrowFood>("Steve");
		Food_Controller food = CollectableFoodBeside(steve).GetComponent<Food_Controller>();
		Assert.Equal((1, false), (steve.ammo, food.collectable));
		Object.Destroy(steve.gameObject);
		// Once the collector is gone, the food turns collectable again and its collider is
		// re-enabled.
		Run(0.05);
		Assert.True(food.collectable && food.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void PlayerMovement_AxesSetTheVelocityWithNoMomentum () {
		Level1("Moon Pie");
		Rigidbody2D body = Of<Rigidbody2D>("Moon Pie");
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", -0.5f);
		Engine.Step(dt);
		// With mSpeed 4, axes (1, -0.5) give velocity (4, -2). Zero axes give zero velocity at
		// once, with no drift.
		Assert.Equal((4f, -2f), (body.velocity.x, body.velocity.y));
		Input.SetAxis("Horizontal", 0);
		Input.SetAxis("Vertical", 0);
		Engine.Step(dt);
		Assert.Equal((0f, 0f), (body.velocity.x, body.velocity.y));
	}

	[Fact]
	public void PlayerAim_CrosshairFollowsTheMouseAndTheArmFacesIt () {
		Level1("Moon Pie");
		ThrowFood player = Of<ThrowFood>("Moon Pie");
		// 37.5 pixels a unit around the camera at the origin: (550, 611.25) is (4, 8.3) in the world.
		Input.mousePosition = new Vector3(550, 611.25f, 5);
		Run(0.05);
		// The mouse's z of 5 does not show in the crosshair's world position.
		Assert.True(player.target.position == new Vector3(4, 8.3f, 0));
		Assert.True(player.arm.transform.position == new Vector3(0, 4.3f, 0));
		// The offset from the arm at (0, 4.3) to (4, 8.3) is (4, 4). Since the hand lies along the
		// arm's local y, turning by -45° points it that way: (0, 1) becomes (0.707, 0.707).
		Assert.Equal(-45, player.arm.GetComponent<Rigidbody2D>().rotation, 3);
	}

	static ThrowFood PlayerAimingAt (float x, float y) {
		Level1("Moon Pie");
		Input.mousePosition = new Vector3(x, y, 0);
		Run(0.05);
		return Of<ThrowFood>("Moon Pie");
	}

	static GameObject[] ClickAndStep () {
		Input.Click();
		Engine.Step(dt);
		return GameObject.FindGameObjectsWithTag("Food");
	}

	[Fact]
	public void PlayerThrow_AClickThrowsFoodFromTheHandTowardTheCrosshair () {
		ThrowFood player = PlayerAimingAt(550, 611.25f);
		GameObject food = ClickAndStep().Single();
		Assert.Equal((4, "4", true), (player.ammo, player.ammoText.text, player.arm.enabled));
		Assert.True(food.transform.position == player.hand.position);
		Vector2 v = food.GetComponent<Rigidbody2D>().velocity;
		Assert.Equal(10, v.x, 3);
		Assert.Equal(10.75f, v.y, 3);
	}

	[Fact]
	public void PlayerThrow_NoFurtherThrowUntilFireRateHasPassed () {
		PlayerAimingAt(550, 611.25f);
		ClickAndStep();
		// With fireRate 0.5, a click about 0.3 s after the first throw adds no food. One about 0.6
		// s after it throws again.
		Run(0.3);
		Assert.Single(ClickAndStep());
		Run(0.3);
		Assert.Equal(2, ClickAndStep().Length);
	}

	[Fact]
	public void PlayerThrow_AClickWithNoAmmoDoesNothing () {
		ThrowFood player = PlayerAimingAt(550, 611.25f);
		player.ammo = 0;
		Assert.Empty(ClickAndStep());
		Assert.False(player.arm.enabled);
	}

	[Fact]
	public void ComputerThrow_AboutHalfTheTurnsThrowWithTheArmShownBriefly () {
		Level1("Moon Pie", "Steve");
		// The huge health keeps the player from bursting, so Steve keeps a target for all 20 s.
		Of<Health>("Moon Pie").health = 1000;
		SpriteRenderer arm = Of<ThrowFood>("Steve").arm;
		int throws = 0, shown = 0;
		for (int frame = 0; frame < 20 * 60; frame++) {
			bool was = arm.enabled;
			Engine.Step(dt);
			throws += arm.enabled && !was ? 1 : 0;
			shown += arm.enabled ? 1 : 0;
		}
		// One turn a second (fireRate 0.5, waited twice), so about ten throws, each shown for twelve frames.
		Assert.InRange(throws, 5, 15);
		Assert.InRange(shown, throws * 12, throws * 13);
	}

	[Fact]
	public void ComputerMovement_MovesTowardAFarTargetWithASidewaysDrift () {
		Level1("Moon Pie", "Steve");
		NPCMovement move = Of<NPCMovement>("Steve");
		move.target = Of<Transform>("Moon Pie");
		Engine.Step(dt);
		Vector3 offset = move.target.position - move.transform.position;
		// The velocity is the offset to the target scaled by mSpeed, plus randX added to x alone.
		Assert.True((Vector3)move.GetComponent<Rigidbody2D>().velocity == new Vector3(offset.x * move.mSpeed + move.randX, offset.y * move.mSpeed, 0));
	}

	[Fact]
	public void ComputerMovement_BacksAwayFromANearTarget () {
		Level1("Moon Pie", "Steve");
		NPCMovement move = Of<NPCMovement>("Steve");
		move.target = Of<Transform>("Moon Pie");
		// At 1 unit away the sign flips, and the fighter backs off along the same line.
		move.target.position = move.transform.position + new Vector3(1, 0, 0);
		Engine.Step(dt);
		Vector3 offset = move.target.position - move.transform.position;
		Assert.True((Vector3)move.GetComponent<Rigidbody2D>().velocity == new Vector3(-offset.x * move.mSpeed + move.randX, -offset.y * move.mSpeed, 0));
	}

	static void AssertTargets (NPC_Target selector, Transform target) {
		Assert.Same(target, selector.mTarget);
		Assert.Same(target, selector.myMove.target);
		Assert.Same(target, selector.myThrow.target);
		Assert.Same(target, selector.myPThrow.mTarget);
	}

	[Fact]
	public void ComputerTargeting_AnotherFighterOnWakingAndANewOneWhenItIsGone () {
		Level1();
		foreach (NPC_Target npc in GameObject.FindGameObjectsWithTag("NPC").Select(g => g.GetComponent<NPC_Target>())) {
			Assert.NotSame(npc.transform, npc.mTarget);
			AssertTargets(npc, npc.mTarget);
		}
		NPC_Target steve = Of<NPC_Target>("Steve");
		Transform gone = steve.mTarget;
		Object.Destroy(gone.gameObject);
		Run(0.1);
		Assert.DoesNotContain(gone, steve.possibleTargets);
		// Every remaining candidate still converts to true, so none is a destroyed fighter.
		Assert.All(steve.possibleTargets, t => Assert.True(t));
		Assert.Contains(steve.mTarget, steve.possibleTargets);
		AssertTargets(steve, steve.mTarget);
	}

	[Fact]
	public void ComputerTargeting_TheNearestIsChosenEachSecond () {
		Level1();
		NPC_Target steve = Of<NPC_Target>("Steve");
		// Picks a fighter that is neither Steve nor his current target. Holding it 0.5 units from
		// Steve for 63 frames, just over a second, must make it his target.
		Transform near = Fighters().Select(g => g.transform).First(t => t != steve.transform && t != steve.mTarget);
		for (int frame = 0; frame < 63; frame++) {
			near.position = steve.transform.position + new Vector3(0.5f, 0, 0);
			Engine.Step(dt);
		}
		AssertTargets(steve, near);
	}

	[Fact]
	public void ComputerTargeting_TheLastFighterLeftTargetsItselfAndStopsSearching () {
		Level1("Steve");
		NPC_Target steve = Of<NPC_Target>("Steve");
		Run(1.1);
		AssertTargets(steve, steve.transform);
		// Within four more frames, searching reads false at least once.
		Assert.Contains(false, Enumerable.Range(0, 4).Select(_ => { Engine.Step(dt); return steve.searching; }).ToList());
	}

	[Fact]
	public void NameTag_ShowsTheNameAndFollowsTheNameSpotOnScreen () {
		Level1("Moon Pie");
		NameTag tag = Of<NameTag>("Moon Pie");
		Input.SetAxis("Horizontal", 1);
		Run(0.5);
		Vector3 spot = tag.transform.position + new Vector3(0, 0.8f, 0);
		Assert.Equal("Moon Pie", tag.myNameTag.text);
		// The tag follows the name spot 0.8 above the root at 37.5 pixels per unit around the
		// screen centre (400, 300). Its z of 10 is the spot's distance in front of the camera at z
		// -10.
		Assert.True(tag.myNameTag.transform.position == new Vector3(spot.x * 37.5f + 400, spot.y * 37.5f + 300, 10));
	}
}

/*
 * Checks level items in loaded scenes: item falling and identity, the kill and see-through zones,
 * pedestrians walking the road and coming back after being swallowed, and the effect helpers.
 * xUnit makes a new instance for each test, so the constructor calls Play.Reset and loads City
 * before every one. Play.Run and Engine.Step advance time, and the stub's == makes a destroyed
 * item equal null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests
{
    public ItemTests()
    {
        Play.Reset();
        Play.Load("City");
    }

    [Fact]
    public void ItemsStartFrozenFallWhenUnlockedAndAreEqualOnlyToThemselves()
    {
        // Items start frozen, with gravity off and kinematic on; StartFallDown returns true when
        // it starts the fall and false once unlocked is cleared.
        ItemInfo item = LevelItemManager.Instance.elementContainer[0];
        Rigidbody body = item.GetComponent<Rigidbody>();
        Assert.False(body.useGravity);
        Assert.True(body.isKinematic);

        Assert.True(item.StartFallDown(0));
        Assert.True(body.useGravity && !body.isKinematic);
        item.unlocked = false;
        Assert.False(item.StartFallDown(0));

        Assert.True(item.Equals(item));
        Assert.False(item.Equals(LevelItemManager.Instance.elementContainer[1]));
    }

    [Fact]
    public void KillZoneKillsItemsAndTheSeeThroughZoneSwapsTheirMaterial()
    {
        KillZone zone = Play.Find<KillZone>();
        ItemInfo item = LevelItemManager.Instance.elementContainer[0];
        ItemInfo other = LevelItemManager.Instance.elementContainer[1];

        // The zone's own collider goes in first and only has to return; the item's child collider
        // then kills the item.
        zone.SendMessage("OnTriggerEnter", zone.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
        zone.SendMessage("OnTriggerEnter", item.GetComponentInChildren<Collider>(), SendMessageOptions.RequireReceiver);
        // The destroyed item compares equal to null and must also be gone from the container.
        Assert.True(item == null);
        Assert.DoesNotContain(item, LevelItemManager.Instance.elementContainer);

        // Entering swaps the shared material to one named SeeThrough, and leaving restores
        // LowPoly.
        ItemTransparent seeThrough = new GameObject("SeeThrough").AddComponent<ItemTransparent>();
        Collider collider = other.GetComponentInChildren<Collider>();
        seeThrough.SendMessage("OnTriggerEnter", collider, SendMessageOptions.RequireReceiver);
        Assert.Equal("SeeThrough", collider.GetComponent<Renderer>().sharedMaterial.name);
        seeThrough.SendMessage("OnTriggerExit", collider, SendMessageOptions.RequireReceiver);
        Assert.Equal("LowPoly", collider.GetComponent<Renderer>().sharedMaterial.name);
    }

    [Fact]
    public void PedestriansWalkTheRoadInChildOrderAndASwallowedOneComesBackAfterItsTime()
    {
        Play.Load("SoloMode");
        Transform[] road = Play.Find<HumanRoadPositions>().humanRoadPointsPositions;
        Assert.Equal(new[] { "RoadPoint0", "RoadPoint1", "RoadPoint2", "RoadPoint3" }, road.Select(t => t.name));
        RevivableItemInfo[] walkers = LevelItemManager.Instance.elementContainer.OfType<RevivableItemInfo>().ToArray();
        Assert.Equal(3, walkers.Length);
        // After 10.1 seconds the walker has reached road[next] and its index has moved on by one,
        // wrapping over four points (3 becomes 0); 0.1 is a squared limit, about 0.32 units.
        RevivableItemInfo walker = walkers.First(w => w.theNextRoadPointIndex != 0);
        int next = walker.theNextRoadPointIndex;
        Play.Run(10.1f);
        Assert.Equal((next + 1) % 4, walker.theNextRoadPointIndex);
        Assert.InRange((walker.transform.position - road[next].position).sqrMagnitude, 0, 0.1f);

        // The player's hole swallows it and leaves the road.
        PlayerController player = ScoreViewModel.Instance.player;
        // One frame step with the player on the walker lets the trigger check see the overlap
        // before the player moves away.
        player.transform.position = walker.transform.position;
        Engine.Step(Play.Frame);
        player.transform.position = Vector3.zero;
        Play.Run(1.5f);
        // 1.5 seconds later the walker is destroyed and two remain; 4.7 seconds after that a third
        // is back.
        Assert.True(walker == null);
        Assert.Equal(2, LevelItemManager.Instance.elementContainer.OfType<RevivableItemInfo>().Count());
        Play.Run(4.7f);
        Assert.Equal(3, LevelItemManager.Instance.elementContainer.OfType<RevivableItemInfo>().Count());
    }

    [Fact]
    public void EffectsPlayAndStopIgnoringMissingOnes()
    {
        ParticleSystem fx = new GameObject("Fx").AddComponent<ParticleSystem>();
        GameObject bare = new GameObject("Bare");
        bare.SetActive(false);

        // Each form, ParticleSystem or GameObject, plays or stops the effect and also activates or
        // deactivates its object.
        ParticleHelper.PlayFx(fx);
        Assert.True(fx.isPlaying);
        ParticleHelper.StopFx(fx.gameObject);
        Assert.False(fx.isPlaying || fx.gameObject.activeSelf);
        ParticleHelper.PlayFx(fx.gameObject);
        Assert.True(fx.isPlaying && fx.gameObject.activeSelf);
        ParticleHelper.StopFx(fx);
        Assert.False(fx.isPlaying || fx.gameObject.activeSelf);

        // Null arguments must not throw, and PlayFx on an object with no ParticleSystem leaves it
        // inactive.
        ParticleHelper.PlayFx((ParticleSystem)null);
        ParticleHelper.StopFx((GameObject)null);
        ParticleHelper.PlayFx(bare);
        Assert.False(bare.activeSelf);
    }
}

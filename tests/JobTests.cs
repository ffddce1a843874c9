// One test a job of ../shared/jobs.md, played on the start's level from typed input through the frame
// loop, then the rules that the jobs rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    public JobTests()
    {
        // xUnit builds a new JobTests for every fact, so each test starts from a freshly loaded
        // level and sees nothing left by another test.
        Level.Load();
    }

    static void Play(params string[] lines)
    {
        // A line that Level.Play rejects fails the test, and the line itself becomes the assert
        // message, so the failing input is named.
        foreach (string line in lines)
            Assert.True(Level.Play(line), line);
    }

    // Plays the lines and returns what Debug.Log wrote meanwhile.
    static string Logged(params string[] lines)
    {
        TextWriter stderr = Console.Error;
        var log = new StringWriter();
        // Debug.Log output lands on Console.Error, so it is swapped for a StringWriter and
        // restored in the finally even when an assert in Play throws.
        Console.SetError(log);
        try { Play(lines); }
        finally { Console.SetError(stderr); }
        return log.ToString();
    }

    static Vector3 Position => Level.Player.transform.position;
    static string Ammo => Level.HudText("AmmoCount");
    static string Hand => Level.InHand().GetType().Name;
    /// <summary>
    /// FirstOrDefault yields null once the target has been destroyed, which
    /// TargetIsDestroyedAtZeroHealth checks.
    /// </summary>
    static Shootable Target => Object.FindObjectsOfType<Shootable>().FirstOrDefault(s => s.name == "Target");
    /// <summary>
    /// Names are sorted so that array comparisons do not depend on the order in which objects are
    /// found.
    /// </summary>
    static string[] Pickups => Object.FindObjectsOfType<Pickup>().Select(p => p.pickupItem.name).OrderBy(n => n).ToArray();

    // Distance walked forward in a tenth of a second.
    static float Step()
    {
        float z = Position.z;
        // Six frames are a tenth of a second at sixty frames a second, so normal speed gives about
        // 1.2, or 12 units a second.
        Play("6 Vertical=1");
        return Position.z - z;
    }

    [Fact]
    public void WalkMovesAlongTheFacingOnTheGround()
    {
        // Sixty frames of walking cover one second, so z ends near 12, while y stays at 1, on the
        // ground.
        Play("60 Vertical=1");
        Assert.InRange(Position.z, 11.8f, 12.2f);
        Assert.InRange(Position.y, 0.99f, 1.01f);
    }

    [Fact]
    public void JumpRisesThenFallsBack()
    {
        // Twenty frames after the jump y is above 2.2, and sixty frames later it is back at 1.
        Play("20 Jump");
        Assert.True(Position.y > 2.2f);
        Play("60");
        Assert.InRange(Position.y, 0.99f, 1.01f);
    }

    [Fact]
    public void PadsChangeSpeedThatDriftsBackToNormal()
    {
        // The pad to the left halves speed to a step of about 0.6, and ninety frames later the
        // step is back to 1.2.
        Play("40 Horizontal=-1");
        Assert.InRange(Step(), 0.55f, 0.65f);
        Play("30 Vertical=1", "60");
        Assert.InRange(Step(), 1.19f, 1.21f);

        Level.Load();
        // The pad behind roughly doubles speed to about 2.4. Half a second later the step lies
        // between 1.8 and 2.2, and after two more seconds it is back to 1.2.
        Play("40 Vertical=-1");
        Assert.InRange(Step(), 2.3f, 2.45f);
        Play("6 Vertical=1", "30");
        Assert.InRange(Step(), 1.8f, 2.2f);
        Play("120");
        Assert.InRange(Step(), 1.19f, 1.21f);
    }

    [Fact]
    public void WallRunAlongTheWallThenJumpOffWithoutRerunning()
    {
        // Jumping while pressing right against the wall keeps x near 2 as z passes 4. Jumping off
        // moves x back by more than 0.1, and pressing right again leaves z unchanged.
        Play("9 Horizontal=1", "1 Jump Horizontal=1", "30 Horizontal=1");
        Assert.True(Position.z > 4f);
        Assert.InRange(Position.x, 1.9f, 2.01f);
        float x = Position.x, z = Position.z;
        Play("1 Jump");
        Assert.True(Position.x < x - 0.1f);
        Play("20 Horizontal=1");
        Assert.Equal(z, Position.z, 2);
    }

    [Fact]
    public void LookTurnsAndPitchStopsAtNinety()
    {
        // A second of MouseX=1 turns yaw to 100. Looking up clamps pitch at -90, and two seconds
        // of looking down clamp it at 90.
        Play("60 MouseX=1", "60 MouseY=1");
        Assert.Contains("yaw=100 pitch=-90", Level.Status());
        Play("120 MouseY=-1");
        Assert.Contains("pitch=90", Level.Status());
    }

    [Fact]
    public void ScrollCyclesTheSlotsWrappingAroundAndShowsOnlyTheSelected()
    {
        // From the pistol, Scroll=1 selects the rifle and wraps back to the pistol, and Scroll=-1
        // wraps back to the rifle. Only the selected item exists as a Usable.
        Play("1", "1 Scroll=1", "1");
        Assert.Equal("Rifle", Hand);
        Assert.Equal("15/15", Ammo);
        Play("1 Scroll=1");
        Assert.Equal("Pistol", Hand);
        Play("1 Scroll=-1");
        Assert.Equal("Rifle", Hand);
        Assert.Single(Object.FindObjectsOfType<Usable>());
    }

    [Fact]
    public void PistolFiresOncePerPressAndHitsTheTarget()
    {
        // One press spends one of seven rounds and takes 15 from the target's 100. Holding the
        // button for thirty frames fires no second shot, and the hit marker turns off.
        Play("1", "1 Mouse0");
        Assert.Equal("6/7", Ammo);
        Assert.Equal(85f, Target.health);
        Assert.True(Level.Hud("HitMarker").enabled);
        Play("30 Mouse0");
        Assert.Equal("6/7", Ammo);
        Assert.False(Level.Hud("HitMarker").enabled);
    }

    [Fact]
    public void RifleFiresWhileHeldOnceEachFireRate()
    {
        // Holding fire for one second fires four rifle shots: 15 rounds become 11, and health
        // drops by 60 to 40. The HUD shows --- while reloading.
        Play("1", "1 Scroll=1", "1", "60 Mouse0");
        Assert.Equal("11/15", Ammo);
        Assert.Equal(40f, Target.health);
        Play("1 R");
        Assert.Equal("---", Ammo);
    }

    [Fact]
    public void FireIsHeldBackByFireRateAnEmptyClipAndAReload()
    {
        // Thirty frames of turning aim away first. Each press after sixteen idle frames fires once
        // until the clip reads 0/7. The next press starts a reload, which refills within sixty
        // frames. Four seconds of held rifle fire outlast its 15 rounds.
        Play("30 MouseX=1", "1 Mouse0", "1", "1 Mouse0");
        Assert.Equal("6/7", Ammo);
        for (int i = 0; i < 6; i++)
            Play("16", "1 Mouse0");
        Assert.Equal("0/7", Ammo);
        Play("16", "1 Mouse0");
        Assert.Equal("---", Ammo);
        Play("16", "1 Mouse0", "60");
        Assert.Equal("7/7", Ammo);

        Play("1 Scroll=1", "1", "240 Mouse0");
        Assert.Equal("---", Ammo);
    }

    [Fact]
    public void ReloadRefillsWhenTheSoundEndsAndIsSkippedWhenFull()
    {
        // R on a full clip does nothing. After one shot it starts a reload that blocks fire, so
        // health stays 85. The clip still reads --- about 57 frames in and 7/7 ten frames later.
        Play("1", "1 R");
        Assert.Equal("7/7", Ammo);
        Play("1 Mouse0", "1", "1 R");
        Assert.Equal("---", Ammo);
        Play("20", "1 Mouse0", "35");
        Assert.Equal(85f, Target.health);
        Assert.Equal("---", Ammo);
        Play("10");
        Assert.Equal("7/7", Ammo);
    }

    [Fact]
    public void DropLeavesThePickupNearbyAndAnUnarmedSlotDropsNothing()
    {
        // Dropping the pistol leaves the hand Unarmed beside the rifle pickup already in the
        // level. A second Q from the empty slot adds nothing.
        Play("1", "1 Q");
        Assert.Equal("---", Ammo);
        Assert.Equal("Unarmed", Hand);
        Assert.Equal(new[] { "Pistol", "Rifle" }, Pickups);
        Play("1", "1 Q");
        Assert.Equal(new[] { "Pistol", "Rifle" }, Pickups);
        Assert.Single(Object.FindObjectsOfType<Usable>());
        Pickup dropped = Object.FindObjectsOfType<Pickup>().First(p => p.pickupItem.name == "Pistol");
        Assert.True(Vector3.Distance(dropped.transform.position, Position) < 2f);
    }

    [Fact]
    public void PickupFillsTheFirstEmptySlotThenTheSecondThenSwaps()
    {
        // F refills the emptied pistol slot, then the emptied rifle slot, leaving one rifle
        // pickup. With both slots full, F near that rifle swaps it for the held pistol.
        Play("1", "1 Q", "1", "1 F");
        Assert.Equal("Pistol", Hand);
        Play("1 Scroll=1", "1 Q", "1", "1 F", "1");
        Assert.Equal("Rifle", Hand);
        Assert.Equal("15/15", Ammo);
        Assert.Equal(new[] { "Rifle" }, Pickups);

        Play("1 Scroll=-1", "15 Horizontal=-1");
        Assert.Contains("prompt=\"PRESS F TO PICKUP Rifle\"", Level.Status());
        Play("1 F");
        Assert.Equal("Rifle", Hand);
        Assert.Equal(new[] { "Pistol" }, Pickups);
    }

    [Fact]
    public void TargetIsDestroyedAtZeroHealth()
    {
        // Seven hits of 15 take the target's 100 health below zero. One further frame passes
        // before the target is looked for.
        for (int i = 0; i < 7; i++)
            Play("16", "1 Mouse0");
        Play("1");
        Assert.Null(Target);
        Assert.Contains("targets=[]", Level.Status());
    }

    [Fact]
    public void HazardHurtsThePlayerWhoComesBackAtASpawnPoint()
    {
        // Standing in the hazard brings health to about 74. Three seconds later the player is back
        // at 100 health at x of ±20 and z of 20, and then walks at normal speed, 6 units in half a
        // second.
        Play("30 Horizontal=-1 Vertical=-1", "60");
        Assert.InRange(float.Parse(Level.HudText("Health")), 73f, 75f);
        Play("180");
        Assert.Equal("100", Level.HudText("Health"));
        Assert.Equal(20f, Math.Abs(Position.x), 2);
        Assert.Equal(20f, Position.z, 2);
        Play("30 Vertical=1");
        Assert.Equal(26f, Position.z, 1);
    }

    [Fact]
    public void RegenerationWaitsThreeSecondsAndStopsAt100()
    {
        // After one hit, 170 frames pass without regeneration. Thirty more frames begin it, and
        // sixty more cap health at 100.
        Play("1", "1 Mouse0", "170");
        Assert.Equal(85f, Target.health);
        Play("30");
        Assert.InRange(Target.health, 85.1f, 99f);
        Play("60");
        Assert.Equal(100f, Target.health);
    }

    [Fact]
    public void HudPromptFollowsRangeAndHidePickupPromptHidesIt()
    {
        Play("15 Horizontal=-1");
        Assert.True(Level.Hud("PickupText").enabled);
        Level.Player.GetComponent<UIManager>().HidePickupPrompt();
        Assert.False(Level.Hud("PickupText").enabled);
        Play("15 Horizontal=1");
        Assert.False(Level.Hud("PickupText").enabled);

        // Another client's player, hurt and beside the pickup, has no authority and no camera here.
        Level.Load();
        // The copy next to the pickup loses authority, and its camera is detached before Destroy
        // so it is no longer a child at once. Damaging it must leave the local HUD's health and
        // prompt alone and log no exception.
        GameObject remote = Object.Instantiate(Level.Player, new Vector3(-5, 1, 5), Quaternion.identity);
        foreach (Mirror.NetworkBehaviour b in Object.FindObjectsOfType<Mirror.NetworkBehaviour>().Where(b => b.gameObject == remote))
            b.hasAuthority = false;
        Transform view = remote.transform.Find("Main Camera");
        view.parent = null;
        Object.Destroy(view.gameObject);
        remote.GetComponent<Shootable>().Damage(60f);
        string log = Logged("2");
        Assert.Equal("100", Level.HudText("Health"));
        Assert.False(Level.Hud("PickupText").enabled);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void RightMouseButtonCallsSecondaryUse()
    {
        // The right mouse button on the starting pistol writes this line through Debug.Log.
        Assert.Contains("Pistol secondary use!", Logged("1", "1 Mouse1"));
    }
}

/*
 * Tests that build the game's scenes, run frames and check the level, vehicle, pickup, hoop, radar
 * and HUD behaviour against fixed numbers. Nearly every test starts with Play, which clears the
 * scene, resets the static flags and loads level 2, so each test begins from the same state. The
 * code under test keeps its state in static fields, so the tests can't run side by side; the
 * assembly attribute below runs them one at a time. Output captures console text so that warnings
 * and errors can be asserted. Live, Pickup and Dot find objects in the running scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, with the branches and error paths it rests on, through the scenes
// that the start builds and the frames that the stand-in engine runs.
public class JobTests
{
    // The game as the start plays it: the persistent scene, then a level entered through LevelManager.
    private static void Play()
    {
        // Clearing first and then resetting every static flag keeps one test's leftovers, such as
        // an online room or the pause menu, from changing the next test.
        Application.ClearScene();
        Application.isPlaying = true;
        // The chained assignment sets all four flags to false.
        PhotonNetwork.inRoom = NetplayManager.onlineMode = Persistent.forceTestLevels = false;
        Moo_PauseMenu.inPauseMenu = RaceManager.isAIHidden = false;
        Program.BuildPersistentScene();
        Application.RunFrame();
        // LoadLevel runs before the level scene is built, so when the level starts it finds a load
        // in progress and finishes it; the first test checks this with playing set and loading
        // cleared.
        LevelManager.LoadLevel(2);
        Program.BuildLevelScene();
        Application.RunFrame();
    }

    /// <summary>
    /// Runs the action with Console.Out redirected and returns everything it wrote. The finally
    /// block puts the old writer back even if the action throws, so a failing assert can't leave
    /// later tests writing into a dead buffer.
    /// </summary>
    private static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    private static T[] Live<T>() where T : Component
    {
        // FindObjectsOfType returns base Objects, so Cast turns them back into T for the caller.
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    private static CObject Pickup(string name)
    {
        // Single throws if no pickup, or more than one, has this name, so a level that spawns
        // duplicates fails here.
        return Live<CObject>().Single(pickup => pickup.name == name);
    }

    [Fact]
    public void LevelStartFinishesTheLoadOrRemovesARogueLevel()
    {
        Play();
        Assert.Equal("Level", LevelDetails.self.name);
        Assert.True(LevelManager.playing && !LevelManager.loading);
        Assert.Equal(2, LevelDetails.self.spawnedCars.Count);

        // Building a second level scene while one is playing must log a warning and remove the
        // newcomer. One LevelDetails remains, and with no CObject left, the level's pickups are
        // gone too.
        string log = Output(() => { Program.BuildLevelScene(); Application.RunFrame(); });
        Assert.Contains("Warning: Rogue Level left in scene", log);
        Assert.Single(Live<LevelDetails>());
        Assert.Empty(Live<CObject>());

        // With forceTestLevels set, the extra level is kept instead, so there are two LevelDetails
        // and two pickups.
        Persistent.forceTestLevels = true;
        log = Output(() => { Program.BuildLevelScene(); Application.RunFrame(); });
        Assert.Contains("Warning: Test level left in scene", log);
        Assert.Equal(2, Live<LevelDetails>().Length);
        Assert.Equal(2, Live<CObject>().Length);
    }

    [Fact]
    public void LevelStartStandaloneAsksForScene1AndWithoutASelectedLevelDoesNothing()
    {
        Play();
        // Clearing the scene removes the persistent objects, so this level starts on its own and
        // asks for scene 1, which also clears the loading flag.
        Application.ClearScene();
        LevelManager.loading = true;
        string log = Output(() => { new GameObject("Level").AddComponent<LevelDetails>(); Application.RunFrame(); });
        Assert.Contains("scene 1 asked for", log);
        Assert.False(LevelManager.loading);

        // Without a selected level, the new level does nothing: loading stays set and it doesn't
        // become LevelDetails.self.
        LevelManager.has_selected_one_level = false;
        LevelManager.loading = true;
        LevelDetails unselected = new GameObject("Level").AddComponent<LevelDetails>();
        Application.RunFrame();
        Assert.True(LevelManager.loading);
        Assert.NotSame(unselected, LevelDetails.self);
    }

    [Fact]
    public void SinglePlayerSpawnPlacesOneVehicleAnActiveStartPoint()
    {
        Play();
        Motorcycle_Controller[] cars = LevelDetails.self.spawnedCars.ToArray();
        Assert.Equal(new[] { "MAINBOOTY_police1(Clone)0", "MAINBOOTY_police1(Clone)1" }, cars.Select(car => car.name));
        // The second car stands at its start point, (20, 1, 0), and the cars get IDs 0 and 1 in
        // spawn order.
        Assert.Equal(new Vector3(20, 1, 0), cars[1].transform.position);
        Assert.Equal(new[] { 0, 1 }, cars.Select(car => car.myID));
        Assert.Same(cars[0], Motorcycle_Controller.self);

        // Turning on a third start point and rotating it gives three cars. The expected head
        // starts of 0, 2 and 6 and the copied rotation show the per-point values carried over, and
        // isAIHidden leaves only the first car active.
        LevelDetails.self.m_startPoints[1].SetActive(true);
        LevelDetails.self.m_startPoints[2].transform.eulerAngles = new Vector3(0, 90, 0);
        RaceManager.isAIHidden = true;
        LevelDetails.loadVehicles();
        cars = LevelDetails.self.spawnedCars.ToArray();
        Assert.Equal(new[] { 0f, 2f, 6f }, cars.Select(car => car.headStartAmount));
        Assert.Equal(new Vector3(0, 90, 0), cars[2].transform.eulerAngles);
        Assert.Equal(new[] { true, false, false }, cars.Select(car => car.gameObject.activeSelf));

        int vehicles = Live<Motorcycle_Controller>().Length;
        // Once the level is deleted, loadVehicles has no self, so it logs an error and the vehicle
        // count stays the same.
        LevelDetails.DeleteLevelAndObjects();
        Assert.Contains("Error: LevelDetails.loadVehicles(): No self", Output(LevelDetails.loadVehicles));
        Assert.Equal(vehicles, Live<Motorcycle_Controller>().Length);
    }

    [Fact]
    public void OnlineSpawnMakesThePlayersVehicleAtACoopStartPoint()
    {
        Play();
        // In a room only the local player's car is spawned: a single car named for player 1,
        // placed at one of the coop start points.
        PhotonNetwork.inRoom = true;
        LevelDetails.loadVehicles();
        Motorcycle_Controller car = Assert.Single(LevelDetails.self.spawnedCars);
        Assert.EndsWith("player 1", car.name);
        Assert.Contains(car.transform.position, LevelDetails.self.m_coopStartPoints.Select(point => point.transform.position));
    }

    [Fact]
    public void PickupRegistryRefusesDuplicatesResetsAndDeletesFlaggedPickups()
    {
        Play();
        CObject near = Pickup("Pickup near"), far = Pickup("Pickup far");
        string log = Output(() =>
        {
            // The level start has already registered near, so RegisterObject reports a duplicate.
            // The first persistent registration succeeds and the second is refused. The expected
            // text matches the logged message exactly.
            LevelDetails.RegisterObject(near);
            LevelDetails.RegisterPersistentObject(near);
            LevelDetails.RegisterPersistentObject(near);
        });
        Assert.Contains("Error: RegisterObject: Attempt to add duplicate", log);
        Assert.Contains("Error: RegisterPersistentObject: Attempt to add dupliate", log);

        near.transform.position = new Vector3(1, 2, 3);
        // ResetObjects moves a registered pickup back to its start position, (0, 0, 20) for near.
        LevelDetails.ResetObjects();
        Assert.Equal(new Vector3(0, 0, 20), near.transform.position);

        // Clearing the destroy flag and unparenting far lets it outlive the level. After the
        // delete, ResetObjects leaves it where it is, because the registry no longer holds it.
        far.m_mustDestroyOnClear = false;
        far.transform.parent = null;
        GameObject level = LevelDetails.self.gameObject;
        LevelDetails.DeleteLevelAndObjects();
        // Unity's bool conversion is false for destroyed objects, so these asserts check
        // destruction.
        Assert.False(near);
        Assert.False(level);
        Assert.True(far);
        far.transform.position = Vector3.zero;
        LevelDetails.ResetObjects();
        Assert.Equal(Vector3.zero, far.transform.position);
    }

    [Fact]
    public void DeleteLevelAndObjectsOnlineDestroysPhotonPickupsThroughTheNetwork()
    {
        Play();
        NetplayManager.onlineMode = true;
        CObject near = Pickup("Pickup near"), far = Pickup("Pickup far");
        // Only near has a PhotonView, so only near goes through PhotonNetwork.Destroy, which logs
        // its name. Far is still destroyed, but locally and without a log line.
        near.gameObject.AddComponent<PhotonView>();
        string log = Output(LevelDetails.DeleteLevelAndObjects);
        Assert.Contains("PhotonNetwork.Destroy: Pickup near", log);
        Assert.DoesNotContain("Pickup far", log);
        Assert.False(near || far);
    }

    [Fact]
    public void PickupsWithin80UnitsOfThePlayerAreActivatedAndTicked()
    {
        Play();
        CObject near = Pickup("Pickup near"), far = Pickup("Pickup far");
        Assert.True(near.m_active);
        Assert.False(far.m_active);
        Assert.Equal(new Vector3(0, 2, 0), near.transform.eulerAngles);

        // The activation radius is strict: 79.9 units from the player activates far, but exactly
        // 80 deactivates it.
        far.transform.position = Motorcycle_Controller.playerCar.transform.position + new Vector3(79.9f, 0, 0);
        Application.RunFrame();
        Assert.True(far.m_active);
        far.transform.position = Motorcycle_Controller.playerCar.transform.position + new Vector3(80, 0, 0);
        Application.RunFrame();
        Assert.False(far.m_active);

        // When the level isn't playing, pickups aren't updated, so even at zero distance far stays
        // inactive.
        LevelManager.playing = false;
        far.transform.position = Motorcycle_Controller.playerCar.transform.position;
        Application.RunFrame();
        Assert.False(far.m_active);
    }

    [Fact]
    public void FindNearestPickupTakesTheNearestCollectableStrictlyInsideTheRadius()
    {
        Play();
        GameObject source = new GameObject("Source");
        // The source sits at the origin and near at (0, 0, 20), exactly 20 away. A radius of 1000
        // finds near, but a radius of 20 finds nothing, so the distance must be strictly below the
        // radius. Pickups that can't be collected are skipped, which leaves far as the nearest.
        Assert.Same(Pickup("Pickup near"), LevelDetails.findNearestPickup(source, 1000));
        Assert.Null(LevelDetails.findNearestPickup(source, 20));
        Pickup("Pickup near").m_isCollectable = false;
        Assert.Same(Pickup("Pickup far"), LevelDetails.findNearestPickup(source, 1000));
    }

    [Fact]
    public void GetCarReturnsTheSpawnedVehicleOrNullPastTheEnd()
    {
        Play();
        Assert.Same(Motorcycle_Controller.self, LevelDetails.getCar(0));
        // Only two cars spawn, so index 2 is past the end and returns null.
        Assert.Null(LevelDetails.getCar(2));
    }

    /// <summary>
    /// Puts the player in the state the goal needs: on the goal, at rest and with all wheels
    /// grounded.
    /// </summary>
    private static void Land(Motorcycle_Controller player)
    {
        player.transform.position = LevelGoal.Instance.transform.position;
        player.body.velocity = Vector3.zero;
        player.isAllGrounded = true;
    }

    [Fact]
    public void LandingInTheGoalAtRestAfterTheHoopsCompletesTheLevel()
    {
        Play();
        Motorcycle_Controller player = Motorcycle_Controller.self;
        // Landing before any hoop is flown through does not end the level.
        Land(player);
        Application.RunFrame();
        Assert.True(LevelManager.playing);

        foreach (LoopScript hoop in LoopScript.activeLoops.ToList())
        {
            Program.FlyThrough(hoop);
            Application.RunFrame();
        }
        // Each action breaks exactly one condition: 11 units off the goal, moving at 2, airborne,
        // or paused. The level must keep playing for each of them. The pause flag is cleared after
        // each round so it can't carry into the next.
        Action[] breakOne =
        {
            () => player.transform.position += new Vector3(11, 0, 0),
            () => player.body.velocity = new Vector3(0, 0, 2),
            () => player.isAllGrounded = false,
            () => Moo_PauseMenu.inPauseMenu = true,
        };
        foreach (Action unmet in breakOne)
        {
            Land(player);
            unmet();
            Application.RunFrame();
            Assert.True(LevelManager.playing);
            Moo_PauseMenu.inPauseMenu = false;
        }
        Land(player);
        Application.RunFrame();
        Assert.False(LevelManager.playing);
    }

    private static UISprite Dot(LoopScript hoop)
    {
        // targetList and texes are parallel lists, so a target's index also picks its dot. A hoop
        // that is no longer a target gets null.
        int idx = MeshRadar.targetList.IndexOf(hoop.gameObject);
        return idx < 0 ? null : MeshRadar.texes[idx].GetComponent<UISprite>();
    }

    [Fact]
    public void HoopsFlownThroughTheVehicleTriggerCountInOrder()
    {
        Play();
        LoopScript[] hoops = LoopScript.activeLoops.OrderBy(hoop => hoop.id).ToArray();
        Assert.Equal("PlaneHoop:0", hoops[0].name);
        // Only the next hoop in order is white, with its material enabled and its arrows shown;
        // later hoops are green and disabled.
        Assert.Equal(Color.white, Dot(hoops[0]).color);
        Assert.Equal(Color.green, Dot(hoops[1]).color);
        Assert.Equal("loop enabled", hoops[0].hoopQuads[0].renderer.material.name);
        Assert.Equal("loop disabled", hoops[1].hoopQuads[0].renderer.material.name);
        Assert.True(hoops[0].arrows[0].activeSelf);
        Assert.False(hoops[1].arrows[0].activeSelf);

        // Flying through the first hoop plays a sound and removes its radar dot, and the next hoop
        // becomes white and enabled.
        string log = Output(() => { Program.FlyThrough(hoops[0]); Application.RunFrame(); });
        Assert.Contains("Sound: cone once", log);
        Assert.Null(Dot(hoops[0]));
        Assert.Equal(Color.white, Dot(hoops[1]).color);
        Assert.Equal("loop enabled", hoops[1].hoopQuads[0].renderer.material.name);
        Program.FlyThrough(hoops[1]);
        Program.FlyThrough(hoops[2]);
        Assert.Equal(3, LoopScript.numCollected);
        Assert.Equal(3, LoopScript.numCollectedAnyOrder);
        Assert.True(LoopScript.did_get_all_loops);
        Assert.False(LoopScript.missed_one_hoop);

        // A fresh Play restarts the count. Skipping hoop 1 leaves the in-order count at 1 while
        // the any-order count reaches 2, and sets missed_one_hoop.
        Play();
        hoops = LoopScript.activeLoops.OrderBy(hoop => hoop.id).ToArray();
        Program.FlyThrough(hoops[0]);
        Program.FlyThrough(hoops[2]);
        Assert.Equal(1, LoopScript.numCollected);
        Assert.Equal(2, LoopScript.numCollectedAnyOrder);
        Assert.True(LoopScript.missed_one_hoop);
        Assert.False(LoopScript.did_get_all_loops);
    }

    [Fact]
    public void RadarTargetsGetPooledDotsThatLeaveWithThem()
    {
        Play();
        GameObject target = new GameObject("Target");
        // A new target gets a dot named after it, parented to the radar and coloured red by these
        // flags. Removing the target destroys its dot.
        MeshRadar.registerTarget(target, false, false, true);
        GameObject dot = MeshRadar.texes.Last();
        Assert.Equal("Target", dot.name);
        Assert.Same(MeshRadar.self.transform, dot.transform.parent);
        Assert.Equal(Color.red, dot.GetComponent<UISprite>().color);
        MeshRadar.enableTarget(target, false);
        Assert.False(MeshRadar.enabledList.Last());
        MeshRadar.removeTarget(target);
        Assert.False(dot);
        Assert.DoesNotContain(target, MeshRadar.targetList);

        Program.FlyThrough(LoopScript.activeLoops[0]);
        MeshRadar.self.getClosest();
        // shortestDistance is private, so reflection reads it; after the first hoop, getClosest
        // must have stored 60.
        Assert.Equal(60f, typeof(MeshRadar).GetField("shortestDistance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MeshRadar.self));

        GameObject anyDot = MeshRadar.texes[0];
        // clearTargets empties both lists and destroys the dots.
        MeshRadar.clearTargets();
        Assert.Empty(MeshRadar.targetList);
        Assert.Empty(MeshRadar.texes);
        Assert.False(anyDot);
    }

    [Fact]
    public void GaugesHideOnTheirFirstUpdateAndTheAltimeterIsPlacedThroughTheCamera()
    {
        Play();
        // Each gauge hides itself on its first update.
        Assert.False(MeshRadar.self.gameObject.activeSelf);
        Assert.False(MeshAltimeter.self.gameObject.activeSelf);
        Assert.False(MeshVelo.self.gameObject.activeSelf);

        // With the camera at x = 10, setPos must place the altimeter at x = 6 and z = 0.666.
        MooCam.cam.transform.position = new Vector3(10, 0, 0);
        MeshAltimeter.setPos();
        Assert.Equal(6f, MeshAltimeter.self.transform.position.x, 4);
        Assert.Equal(0.666f, MeshAltimeter.self.transform.position.z, 4);
    }

    private static void Near(float[] expected, params float[] actual)
    {
        for (int idx = 0; idx < expected.Length; idx++)
            Assert.Equal(expected[idx], actual[idx], 4);
    }

    [Fact]
    public void HudPlacementFollowsTheScreenWhilePlayingAndIsReadBackInTheEditor()
    {
        Play();
        MooCamPosHorz hud = Live<MooCamPosHorz>().Single();
        Screen.SetResolution(1920, 1080, true);
        Application.RunFrame();
        // At 1920x1080 the adjusted ratio is 4/3, so the default half-screen offset becomes 0.5 ×
        // 4/3 ≈ 0.667.
        Assert.Equal(0.5f * 4 / 3, hud.transform.localPosition.x, 4);

        hud.noScaling = false;
        hud.includeVertical = true;
        hud.edgeNegX = 0;
        hud.edgePosX = 0.5f;
        hud.edgeNegY = 0;
        hud.edgePosY = 0.5f;
        Application.RunFrame();
        // The numbers match the edges scaled by 4/3 horizontally: the X edges 0 to 0.5 give a
        // midpoint of 0.25 × 4/3 = 1/3 and a width of 0.5 × 4/3 = 2/3. The Y edges give 0.25 and
        // 0.5 unscaled.
        Near(new[] { 1 / 3f, 0.25f, 2 / 3f, 0.5f }, hud.transform.localPosition.x, hud.transform.localPosition.y, hud.transform.localScale.x, hud.transform.localScale.y);

        // In the editor the calculation runs the other way. With a width of 0.5 centred on x = 0
        // and y = 0.5, the edges come out as −0.25 to 0.25 and 0.25 to 0.75.
        Application.isPlaying = false;
        hud.setScreenPoint(1920, 1080);
        hud.transform.localPosition = new Vector3(0, 0.5f, 1);
        hud.setScreenPoint(1920, 1080);
        Near(new[] { -0.25f, 0.25f, 0.25f, 0.75f }, hud.edgeNegX, hud.edgePosX, hud.edgeNegY, hud.edgePosY);
        Application.isPlaying = true;
    }

    [Fact]
    public void CameraWorksOutScreenRatiosAndInTheEditorReadsBackHudPlacement()
    {
        Play();
        MooCamPosHorz hud = Live<MooCamPosHorz>().Single();
        Screen.SetResolution(1920, 1080, true);
        Application.isPlaying = false;
        Application.RunFrame();
        // 1920/1080 is about 1.778, but the adjusted ratio is expected to be 4/3.
        Assert.Equal(1920f / 1080, Moo_CamCaller.screenRatio, 4);
        Assert.Equal(4f / 3, Moo_CamCaller.adjustedRatio, 4);

        hud.transform.localPosition = new Vector3(1, 0, 1);
        Application.RunFrame();
        // In the editor, horzVal is read back from the position: 1 / (4/3) = 0.75.
        Assert.Equal(0.75f, hud.horzVal, 4);
        Application.isPlaying = true;
    }

    private class CountingPopup : MooNotify
    {
        /// <summary>
        /// Counts how many times the popup really fires.
        /// </summary>
        public int fired;
        public override void doPopupInternal() { fired++; }
    }

    [Fact]
    public void DelayedPopupFiresAfterItsCountdown()
    {
        Application.ClearScene();
        CountingPopup popup = new GameObject("Popup").AddComponent<CountingPopup>();
        // With no delay set, doPopup fires at once.
        popup.doPopup();
        Assert.Equal(1, popup.fired);

        // With a delay of 2 it hasn't fired after one frame but has after three.
        popup.delayFrames = 2;
        popup.doPopup();
        Application.RunFrame();
        Assert.Equal(1, popup.fired);
        Application.RunFrame();
        Application.RunFrame();
        Assert.Equal(2, popup.fired);

        // A negative delay never fires in these frames.
        popup.delayFrames = -1;
        popup.doPopup();
        Application.RunFrame();
        Application.RunFrame();
        Assert.Equal(2, popup.fired);
    }

    [Fact]
    public void MoreGamesLinkCopiesItsUrl()
    {
        // Clearing the URL first means the equality can only hold if the link copied its own URL
        // during Play.
        StaticBits.moreGamesURL = null;
        Play();
        Assert.Equal(Live<MoreGamesLink>().Single().moreGamesURL, StaticBits.moreGamesURL);
    }
}

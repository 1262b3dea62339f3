// The start: plays the engine's part on the stand-in engine, and no more. It stores the prefabs (blank
// placeholders for the game's art), builds the scenes that the engine would load, runs their frames, and
// plays the physics' part for the player's vehicle. What it prints is computed by the game's scripts.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        BuildPersistentScene();
        Application.RunFrame();
        Console.WriteLine("More-games link: " + StaticBits.moreGamesURL);
        MooCamPosHorz hud = (MooCamPosHorz)Object.FindObjectsOfType(typeof(MooCamPosHorz))[0];
        Console.WriteLine("HUD quad x for " + Screen.width + "x" + Screen.height + ": " + hud.transform.localPosition.x);

        LevelManager.LoadLevel(2);
        BuildLevelScene();
        Application.RunFrame();
        foreach (Motorcycle_Controller car in LevelDetails.self.spawnedCars)
            Console.WriteLine("Spawned " + car.name + " at " + car.transform.position + ", head start " + car.headStartAmount);
        PrintRadar();
        PrintPickups();

        Motorcycle_Controller player = Motorcycle_Controller.self;
        player.body.velocity = new Vector3(0, 0, 20);
        foreach (LoopScript hoop in LoopScript.activeLoops.ToList())
        {
            FlyThrough(hoop);
            Application.RunFrame();
            Console.WriteLine("Through " + hoop.name + ": in order " + LoopScript.numCollected + ", any order " + LoopScript.numCollectedAnyOrder
                + ", all in order " + LoopScript.did_get_all_loops + ", missed one " + LoopScript.missed_one_hoop);
            PrintRadar();
        }
        PrintPickups();

        // Into the goal, at rest with all wheels grounded.
        player.transform.position = LevelGoal.Instance.transform.position;
        player.body.velocity = Vector3.zero;
        player.isAllGrounded = true;
        for (int frame = 0; frame < 10 && LevelManager.playing; frame++)
            Application.RunFrame();
        Console.WriteLine(LevelManager.playing ? "The level did not complete" : "The level is complete");
    }

    // The physics' part: the player's vehicle enters the hoop's trigger.
    public static void FlyThrough(LoopScript hoop)
    {
        Motorcycle_Controller.self.transform.position = hoop.transform.position;
        Motorcycle_Controller.self.gameObject.SendMessage("OnTriggerEnter", hoop.collider);
    }

    // Scene 1, the persistent scene, with the prefabs that the game loads from Resources.
    public static void BuildPersistentScene()
    {
        Screen.SetResolution(1024, 768, false);
        GameObject car = new GameObject("MAINBOOTY_police1");
        car.AddComponent<Rigidbody>();
        car.AddComponent<Motorcycle_Controller>();
        Resources.Add("MAINBOOTY_police1", car);
        GameObject dot = new GameObject("radarsphere");
        dot.AddComponent<UISprite>();
        Resources.Add("radarsphere", dot);

        GameObject camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MooCam>();
        camera.AddComponent<Moo_CamCaller>();
        Child(camera, "HUD quad", new Vector3(0, 0.8f, 1)).AddComponent<MooCamPosHorz>();
        Child(camera, "Altimeter", Vector3.zero).AddComponent<MeshAltimeter>();
        Child(camera, "Speed gauge", Vector3.zero).AddComponent<MeshVelo>();
        GameObject radar = Child(camera, "Radar", Vector3.zero);
        MeshRadar meshRadar = radar.AddComponent<MeshRadar>();
        meshRadar.planeOverlay = Child(radar, "planeOverlay", Vector3.zero);
        meshRadar.needleBit = Child(radar, "needleBit", Vector3.zero);
        meshRadar.otherNeedleBit = Child(radar, "otherNeedleBit", Vector3.zero);

        GameObject root = new GameObject("Persistent");
        root.AddComponent<Persistent>().radar_quad = radar;
        root.AddComponent<LevelManager>();
        root.AddComponent<DeleteTestStuff>();
        LoopManager loops = root.AddComponent<LoopManager>();
        loops.mat_loop_enabled = new Material { name = "loop enabled" };
        loops.mat_loop_disabled = new Material { name = "loop disabled" };
        root.AddComponent<AudioSource>();
        root.AddComponent<SoundHandler>().clip_Cone = new AudioClip { name = "cone" };
        root.AddComponent<MoreGamesLink>();
    }

    // A level scene: start points, hoops and a beacon, the landing goal and two pickups.
    public static void BuildLevelScene()
    {
        GameObject level = new GameObject("Level");
        LevelDetails details = level.AddComponent<LevelDetails>();
        details.m_startPoints = new[] { Child(level, "Start 0", Vector3.zero), Child(level, "Start 1", new Vector3(10, 0, 0)), Child(level, "Start 2", new Vector3(20, 0, 0)) };
        details.m_startPoints[1].SetActive(false);
        details.m_coopStartPoints = new[] { Child(level, "Co-op 0", new Vector3(0, 0, -10)), Child(level, "Co-op 1", new Vector3(10, 0, -10)) };
        for (int id = 0; id < 3; id++)
            Hoop(level, id, new Vector3(0, 10, 60 * (id + 1)), false);
        Hoop(level, 9, new Vector3(100, 10, 0), true);

        GameObject goal = Child(level, "Goal", new Vector3(0, 0, 250));
        goal.transform.localScale = new Vector3(20, 10, 20);
        goal.AddComponent<Collider>();
        goal.AddComponent<LevelGoal>();

        Child(level, "Pickup near", new Vector3(0, 0, 20)).AddComponent<CObject>();
        Child(level, "Pickup far", new Vector3(500, 0, 500)).AddComponent<CObject>();
    }

    private static void Hoop(GameObject level, int id, Vector3 position, bool isBeacon)
    {
        GameObject hoop = Child(level, "Hoop", position);
        hoop.transform.localScale = new Vector3(10, 10, 1);
        hoop.AddComponent<Collider>();
        Child(hoop, "Quad", Vector3.zero).AddComponent<Renderer>().material = new Material { name = "hoop" };
        Child(hoop, "Arrow", Vector3.zero);
        LoopScript loop = hoop.AddComponent<LoopScript>();
        loop.id = id;
        loop.isBeacon = isBeacon;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    private static void PrintRadar()
    {
        Console.WriteLine("Radar: " + string.Join(", ", MeshRadar.texes.Select(dot => dot.name + " " + dot.GetComponent<UISprite>().color)));
    }

    private static void PrintPickups()
    {
        foreach (CObject pickup in Object.FindObjectsOfType(typeof(CObject)))
            Console.WriteLine(pickup.name + " at " + pickup.transform.position + ": " + (pickup.m_active ? "active" : "inactive"));
    }
}

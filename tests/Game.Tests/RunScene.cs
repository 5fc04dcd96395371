using System.Collections.Generic;
using System.Linq;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;

/// <summary>
/// The Gameplay scene, put in place when the scene loads, the way the scene holds it: the game's own
/// classes wired together, values from src/Resources, blank placeholders for art. Frames also do the
/// engine's physics for the run: bodies move by their velocity under gravity, stop on the ground below
/// them, and get their contacts and triggers.
/// </summary>
public class RunScene
{
    public const float Dt = 1f / 60f;
    public const float Gravity = 9.81f;
    /// <summary>How far above a surface the engine keeps a body resting on it.</summary>
    public const float ContactOffset = 0.01f;

    public GameManager Game;
    public Player Player;
    public GameCamera Camera;
    public GameController Controller;
    public LevelManager Level;
    public WorldPart FirstPart;
    public BoulderManager Boulders;
    public DifficultyManager Difficulty;
    public CoinManager Coins;
    public ParalaxStage Background;

    private float m_FirstPartEnd;
    private readonly Dictionary<Rigidbody2D, Collider2D> m_Contacts = new Dictionary<Rigidbody2D, Collider2D>();
    private readonly HashSet<(Collider2D, Collider2D)> m_Overlaps = new HashSet<(Collider2D, Collider2D)>();

    /// <summary>From the main menu, plays the level (0 day, 1 night) through the loading screen, up to the intro's start.</summary>
    public static RunScene Play(int i_Level, float i_FirstPartEnd = 3000f)
    {
        RunScene scene = new RunScene();
        scene.m_FirstPartEnd = i_FirstPartEnd;
        Engine.SceneLoaded += name =>
        {
            if (name == "PoolLoader") Prefabs.Create<PoolSwitcher>();
            if (name == "Gameplay") scene.Build();
        };
        (WindowManager.Instance.GetWindow(WindowID.ID.MainMenuWindow) as MainMenuWindow).OnClick_Play();
        Engine.Frame();
        LevelSelectorWindow selector = WindowManager.Instance.GetWindow(WindowID.ID.LevelSelectorWindow) as LevelSelectorWindow;
        if (i_Level == 0) selector.OnClick_Play_Day(); else selector.OnClick_Play_Night();
        while (WindowManager.Instance.GetWindow(WindowID.ID.LoadingWindow) != null) scene.Frames(1);
        return scene;
    }

    /// <summary>Plays the level through the intro, as the player would, up to the challenge popup.</summary>
    public static RunScene ToChallenge(int i_Level, float i_FirstPartEnd = 3000f)
    {
        new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        Engine.Frames(2);
        RunScene run = Play(i_Level, i_FirstPartEnd);
        run.ThroughIntro();
        return run;
    }

    /// <summary>Waits for the fish's intro, plays its animation's end event as the engine would, and waits for the challenge popup.</summary>
    public void ThroughIntro()
    {
        Animator fish = Player.m_CurrentVehicule.m_Fish.GetComponent<Animator>();
        FramesUntil(() => fish.Triggers.Contains("Intro"));
        fish.SendMessage("OnIntroAnimationDone");
        FramesUntil(() => WindowManager.Instance.GetWindow(WindowID.ID.ChallengePopup) != null);
    }

    /// <summary>Plays the level up to the run's start, the challenge closed.</summary>
    public static RunScene Riding(int i_Level, float i_FirstPartEnd = 3000f)
    {
        RunScene run = ToChallenge(i_Level, i_FirstPartEnd);
        (WindowManager.Instance.GetWindow(WindowID.ID.ChallengePopup) as ChallengePopup).OnClick_Start();
        run.Frames(1);
        return run;
    }

    /// <summary>Takes the boulder out of the run, for tests of what happens away from it.</summary>
    public void WithoutBoulder()
    {
        Boulders.m_Boulder.gameObject.SetActive(false);
    }

    /// <summary>Puts a pooled object in the player's path, i_Ahead in front of it at the height given, as a world part's loader would.</summary>
    public GameObject Spawn(string i_Name, float i_Ahead, float i_Height = 0.5f)
    {
        GameObject obj = PoolManager.Instance.GetObjectForType(i_Name, false);
        obj.transform.SetParent(Game.m_InteractiveHolder);
        obj.transform.position = new Vector3(Player.transform.position.x + i_Ahead, i_Height, 0f);
        return obj;
    }

    /// <summary>Jumps, then waits until the player comes down low over the ground, where a test puts what it lands on.</summary>
    public void JumpAndComeDown()
    {
        Tap();
        FramesUntil(() => Player.m_Rigidbody.velocity.y < 0f && Player.transform.position.y < 4f, 300);
    }

    /// <summary>Holds the screen down (or lets go), as a finger would.</summary>
    public void Hold(bool i_Down)
    {
        Input.SetMouseButton(0, i_Down);
    }

    /// <summary>A press and release, one frame each.</summary>
    public void Tap()
    {
        Hold(true);
        Frames(1);
        Hold(false);
        Frames(1);
    }

    private static T Add<T>(GameObject i_Parent, string i_Name) where T : Component
    {
        GameObject go = new GameObject(i_Name);
        go.transform.SetParent(i_Parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>A parallax stage with its first piece, as the scene holds it.</summary>
    private static ParalaxStage Paralax(GameObject i_Root, string i_Name)
    {
        ParalaxStage stage = Add<ParalaxStage>(i_Root, i_Name);
        stage.m_PrefabHolder = stage.transform;
        stage.m_FirstParalax = new GameObject("Paralax_00").transform;
        stage.m_FirstParalax.SetParent(stage.transform, false);
        stage.m_ParalaxList = new List<Transform> { stage.m_FirstParalax };
        return stage;
    }

    private void Build()
    {
        GameObject root = new GameObject("Gameplay");
        root.SetActive(false);

        Game = Add<GameManager>(root, "GameManager");

        FirstPart = Add<WorldPart>(root, "WorldPart_00");
        GameObject ground = new GameObject("Ground");
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.transform.SetParent(FirstPart.transform, false);
        FirstPart._GroundTerrain = ground.AddComponent<Ferr2DT_PathTerrain>();
        FirstPart._GroundPath = ground.AddComponent<Ferr2D_Path>();
        FirstPart._GroundPath.pathVerts.AddRange(new[] { new Vector2(-100f, 0f), new Vector2(m_FirstPartEnd, 0f) });
        FirstPart.m_Renderer = FirstPart.gameObject.AddComponent<MeshRenderer>();
        FirstPart.m_Renderer.materials = new[] { new Material(), new Material() };

        Player = Add<Player>(root, "Player");
        Player.gameObject.layer = LayerMask.NameToLayer("Player");
        Player.gameObject.AddComponent<Rigidbody2D>().gravityScale = 3f;
        Player.m_PowerupInventory = Add<PowerupInventory>(Player.gameObject, "PowerupInventory");
        Player.m_PowerupInventory.m_Owner = Player.gameObject;

        Camera = Add<GameCamera>(root, "GameCamera");
        Camera.m_Camera = Camera.gameObject.AddComponent<Camera>();
        Camera.m_Camera.orthographicSize = 8f;
        Camera.transform.position = new Vector3(0f, 0f, -10f);
        Camera.m_Player = Player;
        Camera.m_Goal = Player.gameObject;

        Controller = Add<GameController>(root, "GameController");

        Level = Add<LevelManager>(root, "LevelManager");
        Level.m_FirstWorldPart = FirstPart;
        Level.m_PrefabHolder = new GameObject("WorldParts").transform;
        Level.m_PrefabHolder.SetParent(root.transform, false);
        Level.m_Target = Player.transform;

        Boulders = Add<BoulderManager>(root, "BoulderManager");
        Difficulty = Add<DifficultyManager>(root, "DifficultyManager");
        Coins = Add<CoinManager>(root, "CoinManager");
        ParalaxStage mushrooms = Paralax(root, "MushroomParalax");
        mushrooms.gameObject.SetActive(false);
        Background = Paralax(root, "BackgroundParalax");
        Transform interactive = new GameObject("Interactive").transform;
        interactive.SetParent(root.transform, false);

        Game.m_Player = Player;
        Game.m_Camera = Camera;
        Game.m_Controller = Controller;
        Game.m_StartWorldPart = FirstPart;
        Game.m_MushroomParalax = mushrooms;
        Game.m_DifficultyManager = Difficulty;
        Game.m_CoinManager = Coins;
        Game.m_BoulderManager = Boulders;
        Game.m_InteractiveHolder = interactive;
        Game.m_RollbackTr = new List<Transform>();
        Game.LAYER_GROUND = LayerMask.GetMask("Ground");
        Game.LAYER_OBSTACLE_GROUND_MASK = LayerMask.GetMask("Obstacle_Ground");
        Game.LAYER_SECOND_GROUND_MASK = LayerMask.GetMask("Second_Ground");
        Game.LAYER_UNDER_GROUND_MASK = LayerMask.GetMask("Under_Ground");

        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true)) Prefabs.Fill(script);
        root.SetActive(true);
    }

    /// <summary>Runs frames, each followed by the physics step.</summary>
    public void Frames(int i_Count)
    {
        for (int i = 0; i < i_Count; i++)
        {
            Engine.Frame(Dt);
            Step(Dt);
        }
    }

    /// <summary>Runs frames until the condition holds, at most i_Max; returns whether it held.</summary>
    public bool FramesUntil(System.Func<bool> i_Condition, int i_Max = 3000)
    {
        for (int i = 0; i < i_Max; i++)
        {
            if (i_Condition()) return true;
            Frames(1);
        }
        return i_Condition();
    }

    private void Step(float i_Dt)
    {
        int groundMask = LayerMask.GetMask("Ground", "Obstacle_Ground", "Second_Ground", "Under_Ground");
        Rigidbody2D[] bodies = Engine.RootObjects.SelectMany(g => g.GetComponentsInChildren<Rigidbody2D>()).ToArray();
        foreach (Rigidbody2D body in bodies)
        {
            if (body.isKinematic || !body.simulated || !body.gameObject.activeInHierarchy)
            {
                // A kinematic body reports no contact with the ground; touching it again as a dynamic one is a new contact.
                m_Contacts.Remove(body);
                continue;
            }
            Vector2 velocity = body.velocity;
            velocity.y -= Gravity * body.gravityScale * i_Dt;
            Vector2 position = (Vector2)body.transform.position + velocity * i_Dt;

            Collider2D contact = null;
            RaycastHit2D hit = Physics2D.Raycast(position + Vector2.up * 2f, Vector2.down, 2.1f, groundMask);
            if (hit && velocity.y <= 0f)
            {
                position.y = hit.point.y + ContactOffset;
                velocity.y = 0f;
                contact = hit.collider;
            }
            body.velocity = velocity;
            body.transform.position = new Vector3(position.x, position.y, body.transform.position.z);

            // Both sides of a contact hear of it: the body, and the object it touches.
            m_Contacts.TryGetValue(body, out Collider2D previous);
            if (previous != contact)
            {
                Collider2D own = body.GetComponentsInChildren<Collider2D>().FirstOrDefault(c => !c.isTrigger);
                if (previous != null) body.gameObject.BroadcastMessage("OnCollisionExit2D", new Collision2D(previous));
                if (previous != null && own != null) previous.gameObject.SendMessage("OnCollisionExit2D", new Collision2D(own));
                if (contact != null) body.gameObject.BroadcastMessage("OnCollisionEnter2D", new Collision2D(contact, new ContactPoint2D(hit.point, hit.normal)));
                if (contact != null && own != null) contact.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(own, new ContactPoint2D(hit.point, hit.normal)));
                m_Contacts[body] = contact;
            }
        }

        Collider2D[] colliders = Engine.RootObjects.SelectMany(g => g.GetComponentsInChildren<Collider2D>()).Where(c => c.enabled && !(c is EdgeCollider2D)).ToArray();
        HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
        foreach (Collider2D trigger in colliders.Where(c => c.isTrigger))
        {
            foreach (Collider2D other in colliders)
            {
                // Two triggers never meet, a body's own colliders neither, and one side needs a body.
                if (other == trigger || other.isTrigger || SameBody(trigger, other)) continue;
                if (trigger.GetComponentInParent<Rigidbody2D>() == null && other.GetComponentInParent<Rigidbody2D>() == null) continue;
                if (Overlap(trigger.bounds, other.bounds)) now.Add((trigger, other));
            }
        }
        foreach ((Collider2D trigger, Collider2D other) in now)
        {
            if (m_Overlaps.Contains((trigger, other)) || trigger == null || other == null) continue;
            trigger.gameObject.SendMessage("OnTriggerEnter2D", other);
            if (trigger != null && other != null) other.gameObject.SendMessage("OnTriggerEnter2D", trigger);
        }
        foreach ((Collider2D trigger, Collider2D other) in m_Overlaps)
        {
            if (now.Contains((trigger, other)) || trigger == null || other == null) continue;
            trigger.gameObject.SendMessage("OnTriggerExit2D", other);
        }
        m_Overlaps.Clear();
        m_Overlaps.UnionWith(now);
    }

    private static bool SameBody(Component a, Component b)
    {
        Rigidbody2D ba = a.GetComponentInParent<Rigidbody2D>(), bb = b.GetComponentInParent<Rigidbody2D>();
        return ba != null && ba == bb;
    }

    private static bool Overlap(Bounds a, Bounds b)
    {
        return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
    }
}

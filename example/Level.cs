// The engine's part of loading the scene, on the stand-ins in stubs/: builds the objects and prefabs that
// the scripts of src/ look up or are handed, starts the Mirror host, plays typed input through the frame
// loop and tells what the player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Level
{
    public const int Ground = 8, Wall = 9, JumpPad = 10, SlowPad = 11;

    static readonly Dictionary<string, string> Axes = new Dictionary<string, string>
    {
        { "Horizontal", "Horizontal" }, { "Vertical", "Vertical" },
        { "MouseX", "Mouse X" }, { "MouseY", "Mouse Y" }, { "Scroll", "Mouse ScrollWheel" }
    };
    static readonly string[] Buttons = { "Jump", "F", "R", "Q", "Mouse0", "Mouse1" };

    static GameObject Make(string name, Vector3 localPosition, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = localPosition;
        return g;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, int layer = 0, Transform parent = null)
    {
        GameObject g = Make(name, position, parent);
        g.layer = layer;
        g.AddComponent<Collider>().size = size;
        return g;
    }

    static AudioClip Clip(float length) => new AudioClip { name = "blank", length = length };

    // A weapon prefab held at the camera's lower right, with its pickup prefab.
    static GameObject Weapon<T>(string name, float reloadSeconds) where T : Usable, new()
    {
        GameObject weapon = Make(name, new Vector3(0.3f, -0.3f, 0.5f));
        Engine.Prefab(weapon);
        weapon.AddComponent<LineRenderer>().enabled = false;
        Make("Exit", new Vector3(0, 0, 0.3f), weapon.transform);
        Make("Flash", new Vector3(0, 0, 0.3f), weapon.transform).AddComponent<Light>().enabled = false;
        GameObject pickup = Make(name + " Pickup", new Vector3());
        Engine.Prefab(pickup);
        GameObject body = Box("Body", new Vector3(), new Vector3(0.5f, 0.5f, 0.5f), 0, pickup.transform);
        body.AddComponent<Rigidbody>();
        body.AddComponent<Pickup>().pickupItem = weapon;
        dynamic gun = weapon.AddComponent<T>();
        gun.hitMarkerEffect = Clip(0.1f);
        gun.fireSoundEffect = Clip(0.2f);
        gun.reloadingSoundEffect = Clip(reloadSeconds);
        gun.pickupPrefab = pickup;
        return weapon;
    }

    public static void Load()
    {
        Engine.Reset();
        // UIManager shows the frame's state and hides the pickup prompt, then Pickup shows it again.
        Engine.executionOrder[typeof(UIManager)] = 1;
        Engine.executionOrder[typeof(Pickup)] = 2;

        GameObject canvas = Make("Canvas", new Vector3());
        foreach (string text in new[] { "Health", "AmmoCount", "PickupText" })
            Make(text, new Vector3(), canvas.transform).AddComponent<Text>();
        Make("HitMarker", new Vector3(), canvas.transform).AddComponent<Image>().enabled = false;
        GameObject spawns = Make("Spawns", new Vector3());
        Make("Spawn A", new Vector3(20, 1, 20), spawns.transform);
        Make("Spawn B", new Vector3(-20, 1, 20), spawns.transform);

        GameObject pistol = Weapon<Pistol>("Pistol", 1f), rifle = Weapon<Rifle>("Rifle", 1.5f);
        GameObject unarmed = Make("Unarmed", new Vector3());
        Engine.Prefab(unarmed);
        unarmed.AddComponent<Unarmed>();

        GameObject player = Make("Player", new Vector3());
        Engine.Prefab(player);
        player.tag = "Player";
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.size = new Vector3(1, 2, 1);
        playerMovement movement = player.AddComponent<playerMovement>();
        movement.controller = controller;
        movement.groundCheck = Make("GroundCheck", new Vector3(0, -1, 0), player.transform).transform;
        movement.orientation = player.transform;
        movement.groundMask = 1 << Ground;
        movement.wallMask = 1 << Wall;
        movement.jumpPadMask = 1 << JumpPad;
        movement.slowPadMask = 1 << SlowPad;
        player.AddComponent<mouseLook>();
        player.AddComponent<Shootable>().player = player;
        player.AddComponent<UIManager>();
        GameObject eye = Make("Main Camera", new Vector3(), player.transform);
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        weaponManager weapons = eye.AddComponent<weaponManager>();
        weapons.weapons = new GameObject[2];
        weapons.prefabs = new[] { pistol, rifle };
        weapons.unarmedPrefab = unarmed;

        Vector3 pad = new Vector3(4, 0.1f, 4);
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), Ground);
        Box("Wall", new Vector3(3, 5, 10), new Vector3(1, 10, 30), Wall);
        Box("Slow Pad", new Vector3(-8, -0.05f, 0), pad, SlowPad);
        Box("Jump Pad", new Vector3(0, -0.05f, -8), pad, JumpPad);
        Box("Hazard", new Vector3(-8, -0.05f, -8), pad).tag = "Hazard";
        Box("Target", new Vector3(0, 1, 15), new Vector3(1, 2, 1)).AddComponent<Shootable>();
        Object.Instantiate(rifle.GetComponent<Rifle>().pickupPrefab, new Vector3(-5, 0.25f, 5), Quaternion.identity);

        GameObject me = Object.Instantiate(player, new Vector3(0, 1, 0), Quaternion.identity);
        NetworkClient.active = true;
        me.GetComponent<playerMovement>().hasAuthority = true;
        me.GetComponent<mouseLook>().hasAuthority = true;
        me.GetComponent<UIManager>().hasAuthority = true;
    }

    // One line of input: a count of frames, then the axes and buttons held during them.
    public static bool Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
            return false;
        var axes = new Dictionary<string, float>();
        var held = new HashSet<string>();
        foreach (string word in words.Skip(1))
        {
            string[] pair = word.Split('=');
            if (pair.Length == 2 && Axes.ContainsKey(pair[0]) && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                axes[Axes[pair[0]]] = value;
            else if (Buttons.Contains(word))
                held.Add(word);
            else
                return false;
        }
        Input.axes = axes;
        Input.held = held;
        for (int i = 0; i < frames; i++)
            Engine.Frame(1f / 60);
        return true;
    }

    public static GameObject Player => GameObject.Find("Player");
    public static Behaviour Hud(string name) => GameObject.Find("Canvas").transform.Find(name).GetComponent<Behaviour>();
    public static string HudText(string name) => ((Text)Hud(name)).text;

    public static Usable InHand()
    {
        weaponManager w = Player.transform.Find("Main Camera").GetComponent<weaponManager>();
        return w.weapons[w.selected].GetComponent<Usable>();
    }

    public static string Status()
    {
        Transform body = Player.transform, eye = body.Find("Main Camera");
        var parts = new List<string>
        {
            $"t={Time.time:F2}", $"pos={body.position}",
            $"yaw={Math.Atan2(body.forward.x, body.forward.z) * 180 / Math.PI:F0}",
            $"pitch={0 - Math.Asin(Mathf.Clamp(eye.forward.y, -1, 1)) * 180 / Math.PI:F0}",
            "health=" + HudText("Health"), "ammo=" + HudText("AmmoCount")
        };
        if (Hud("PickupText").enabled)
            parts.Add("prompt=\"" + HudText("PickupText") + "\"");
        if (Hud("HitMarker").enabled)
            parts.Add("hitmarker");
        parts.Add("hand=" + InHand().GetType().Name);
        parts.Add("targets=[" + string.Join(", ", Object.FindObjectsOfType<Shootable>()
            .Where(s => s.gameObject.tag != "Player").Select(s => s.name + " " + s.GetHealth())) + "]");
        parts.Add("pickups=[" + string.Join(", ", Object.FindObjectsOfType<Pickup>()
            .Select(p => p.pickupItem.name + " at " + p.transform.position)) + "]");
        return string.Join(" ", parts);
    }
}

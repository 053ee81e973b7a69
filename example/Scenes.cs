// The example's scenes, built in code as the editor's scene files would set them up: every value
// here is one that the editor shows on the object. Art and sound are blank placeholders: renderers
// with no image and clips named after their field.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using cakeslice;

/// <summary>
/// Builders for Engine.scenes: each one creates its objects with new GameObject, which adds them to
/// the loaded scene. Engine.LoadScene wakes them only after the builder returns, so every reference
/// set here is in place before any Awake runs.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["Title"] = () => MenuScene(("Play", "Main"));
        Engine.scenes["Win"] = () => MenuScene(("Retry", "Main"), ("Title", "Title"));
        // Lose takes the same delegate as Win, so both scenes build a Retry option leading to Main
        // above a Title option.
        Engine.scenes["Lose"] = Engine.scenes["Win"];
        Engine.scenes["Main"] = Level;
    }

    private static void MenuScene(params (string name, string scene)[] entries)
    {
        GameObject menu = new GameObject("Menu");
        List<Transform> options = new List<Transform>();

        foreach ((string name, string scene) in entries)
        {
            // Each option sits one unit below the one before, since options.Count grows per entry:
            // Retry at y 0, Title at y -1.
            GameObject option = Make(name, "Untagged", 0, -options.Count, menu.transform);
            option.AddComponent<SpriteRenderer>();
            option.AddComponent<MenuOption>().scene = scene;
            options.Add(option.transform);
        }

        Set(menu.AddComponent<Menu>(), "options", options);
    }

    private static void Level()
    {
        // One curve instance, rising from 0 at time 0 to 1 at time 1, goes to both the hero and
        // the camera.
        AnimationCurve ease = AnimationCurve.Linear(0, 0, 1, 1);

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.gameObject.AddComponent<AudioSource>();
        manager.itemContainer = new GameObject("Items").transform;
        manager.enemyContainer = new GameObject("Enemies").transform;
        // Gravity is taken off the vertical speed once a frame for each unit of weight.
        Set(manager, "gravity", 1f, "maxFallSpeed", 25f);

        // Only non-public fields are read. Each AudioClip field gets a clip named after the field
        // and each List of AudioClip a one-clip list, so Program.Show prints field names as sound
        // names.
        foreach (FieldInfo field in typeof(GameManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(manager, new AudioClip(field.Name));
            else if (field.FieldType == typeof(List<AudioClip>))
                field.SetValue(manager, new List<AudioClip> { new AudioClip(field.Name) });
        }

        // The floor is 68 wide with its top at y 0. The walls are 16 wide at x -26 and 26, so
        // their inner faces are at -18 and 18, and they reach from y 0 to 20.
        Tile("Floor", "Floor", 0, -0.5f, 68, 1);
        Tile("WallLeft", "Wall", -26, 10, 16, 20);
        Tile("WallRight", "Wall", 26, 10, 16, 20);
        // Out of a jump's reach: only the doors lead up to it.
        Tile("Ledge", "Floor", 11, 5.75f, 6, 0.5f);
        // Each door is 2 high. DoorDown at y 1 stands on the floor, and DoorUp at y 7 stands on
        // the ledge, whose top is 5.75 + 0.25 = 6.
        Door doorDown = Outlined(Tile("DoorDown", "Door", -8, 1, 1, 2)).AddComponent<Door>();
        Door doorUp = Outlined(Tile("DoorUp", "Door", 11, 7, 1, 2)).AddComponent<Door>();
        doorDown.opposite = doorUp.transform;
        doorUp.opposite = doorDown.transform;

        Item bucket = Thing("Bucket", 2, 3, 0.4f, 0.8f, manager.itemContainer);
        Item plunger = Thing("Plunger", 1, 3, 4.5f, 0.6f, manager.itemContainer);
        plunger.stuck = true;
        plunger.stuckTo = bucket.transform;
        Thing("Crate", 3, -3, 0.5f, 1, manager.itemContainer);

        // Prefab takes Roll out of Engine.objects, so it is never shown, updated or woken; the
        // boss and the toilets keep its transform for Instantiate to copy.
        GameObject roll = Engine.Prefab(Outlined(Body("Roll", "Enemy", 0, 0, 1.29f, 1.38f, null)));
        roll.GetComponent<SpriteRenderer>().sortingOrder = 5;
        roll.AddComponent<Animator>();
        Set(roll.AddComponent<ToiletPaper>(), "weight", 1, "dazeTime", 3.5f, "moveSpeed", 5f);

        GameObject boss = Engine.Prefab(Outlined(Body("Boss", "Boss", 0, 0, 2, 2, null)));
        boss.AddComponent<Animator>();
        Set(boss.AddComponent<Boss>(), "weight", 3, "capacity", 2f, "toiletpaper", roll.transform, "jump", new Vector2(0.1f, 20), "thinkTime", 1f, "spawnTime", 2f, "totalHealth", 3, "jumpsToSpawn", 3, "dazeTime", 6f);

        foreach ((string name, float x) in new[] { ("ToiletA", -6f), ("ToiletB", 6f) })
        {
            // The toilets at x -6 and 6 are 1.2 high with their centre at 0.6, so they rest on the
            // floor's top.
            GameObject toilet = Body(name, "Toilet", x, 0.6f, 1.2f, 1.2f, null);
            toilet.AddComponent<Animator>();
            Set(toilet.AddComponent<Toilet>(), "capacity", 3f, "toiletpaper", roll.transform, "bigboss", boss.transform);
        }

        GameObject hero = Body("Hero", "Player", 0, 0.75f, 1, 1.5f, null);
        hero.AddComponent<Animator>();
        // Its collider marks the top of the head, where the stack starts.
        GameObject possessions = Make("Possessions", "Untagged", 0, 0.75f, hero.transform);
        // Make parents Possessions before placing it, so world (0, 0.75) becomes local (0, 0)
        // under the hero and the child moves with it.
        possessions.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.5f);
        Set(hero.AddComponent<Player>(), "weight", 1, "impulse", 15f, "health", 3, "moveSpeed", 5f, "throwPower", 0.2f, "possessions", possessions, "animationCurve", ease, "invulnerableTime", 3f);

        // The MainCamera tag is what lets Camera.main find this object.
        GameObject camera = Make("Camera", "MainCamera", 0, 2.75f, null);
        camera.AddComponent<Camera>();
        camera.AddComponent<OutlineEffect>();
        // The bars at world y 8.75 and -3.25 become children 6 above and 6 below the camera at
        // 2.75, so they move with it.
        GameObject top = Body("TopBar", "Untagged", 0, 8.75f, 20, 1, camera.transform);
        GameObject bottom = Body("BottomBar", "Untagged", 0, -3.25f, 20, 1, camera.transform);
        Set(camera.AddComponent<CameraSystem>(), "target", hero.transform, "animationCurve", ease, "topBar", top.transform, "bottomBar", bottom.transform, "shakePower", 0.2f, "shakeDuration", 0.25f);
    }

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates, which the position
    /// setter turns into local ones.
    /// </summary>
    private static GameObject Make(string name, string tag, float x, float y, Transform parent)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.position = new Vector2(x, y);
        return go;
    }

    /// <summary>
    /// A Tile gets a collider but no renderer, so Program.Show leaves the floor, walls and ledge
    /// out; the doors get a renderer from Outlined.
    /// </summary>
    private static GameObject Tile(string name, string tag, float x, float y, float width, float height)
    {
        GameObject go = Make(name, tag, x, y, null);
        go.AddComponent<TilemapCollider2D>().size = new Vector2(width, height);
        return go;
    }

    private static GameObject Body(string name, string tag, float x, float y, float width, float height, Transform parent)
    {
        GameObject go = Make(name, tag, x, y, parent);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    private static Item Thing(string name, int weight, float x, float y, float size, Transform container)
    {
        return Set(Outlined(Body(name, "Item", x, y, size, size, container)).AddComponent<Item>(), "weight", weight);
    }

    /// <summary>Outlines start off: the hero turns them on for what it touches.</summary>
    private static GameObject Outlined(GameObject go)
    {
        // Body has already added a SpriteRenderer, so this check keeps it to one, while Tile
        // objects such as the doors get theirs here.
        if (!go.GetComponent<Renderer>())
            go.AddComponent<SpriteRenderer>();

        // This is set before the scene wakes, so the enabled setter sends no OnDisable.
        go.AddComponent<Outline>().enabled = false;
        return go;
    }

    /// <summary>Sets fields by name, private ones included, as a scene file does.</summary>
    private static T Set<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            FieldInfo field = null;

            // DeclaredOnly limits each lookup to one class, so walking up the base types is what
            // finds private fields of base classes. A name that no class declares runs out at a
            // null type and throws.
            for (Type t = target.GetType(); field == null; t = t.BaseType)
                field = t.GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

            field.SetValue(target, namesAndValues[i + 1]);
        }

        return target;
    }
}

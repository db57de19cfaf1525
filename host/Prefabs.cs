/*
 * Builds every pooled level template in code, plus the block template, the sprite library and the
 * background star field. Build runs once: it sets the static pool root first, then makes each
 * template through the helpers, deactivates the templates and hands them to ObjectPool, so each
 * template's position in the array becomes its pool id. Make, Part, Collider, Body and Animated
 * are the shared steps. Make and Floating compare a parent with the pool root to tell a top-level
 * template from a part inside a group, so they must run after the root exists. The three trailing
 * builders fill CubeManager, SpriteManager and BackgroundManager.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The level's prefabs that a scene would hold: the object pool with one inactive template per
/// pool id (the level table's ObjectID), the block template of CubeManager, SpriteManager's
/// sprites and animators, and the background stars.
/// </summary>
internal static class Prefabs
{
    /// <summary>
    /// Root transform of every top-level template. Make and Floating use it as the test for "is
    /// this object a part of a group": any parent other than this root means it is.
    /// </summary>
    static Transform pool;

    public static void Build()
    {
        // The root has to exist before any helper below runs, because Make and Floating compare
        // their parent against it.
        pool = global::Build.Obj("ObjectPool", null).transform;
        // Order here is the pool id. Select keeps this order when the startup pools are made, so
        // inserting or moving an entry shifts the id of every entry after it. The trailing numbers
        // are the ids the level table has to use.
        GameObject[] prefabs =
        {
            Gate("NewLevel_Gate", false), // 0
            Gate("Bonus_Gate", true), // 1
            Coins("Coins_Line", 90, 0), // 2
            Coins("Coins_Column", 0, 90), // 3
            Pickup(Make("Powerup", pool, GameParameters.PREFAB_GENERAL, 90, 90), false), // 4
            Pickup(Make("Powerup_Fuel", pool, GameParameters.PREFAB_GENERAL, 90, 90), true), // 5
            PowerupPair(), // 6
            Rock(), // 7
            WideRock(), // 8
            Floating("Floating_Astroid", pool, 100, 0.1f, 0), // 9
            Floating("Floating_Astroid_Big", pool, 180, 0.2f, 10), // 10
            Flying("Flying_Astroid", false), // 11
            Flying("Flying_Astroid_Straight", true), // 12
            Sat(), // 13
            Ship("Spaceship_Small", Spaceship.shipSizeEnum.Small, 140, 140), // 14
            Ship("Spaceship_Big", Spaceship.shipSizeEnum.Big, 180, 220), // 15
            Moving("Moving_Astroid_Small", true, 4, 120, 120), // 16
            Moving("Moving_Astroid_Wide", false, 3, 360, 130), // 17
            Dancing(), // 18
            Planet(), // 19
            Laser("Lazer_Horizontal", Lazer.LazerOrientation.Horizontal, false, false, false), // 20
            Laser("Lazer_OnOff", Lazer.LazerOrientation.Horizontal, true, false, false), // 21
            Laser("Lazer_Rotating", Lazer.LazerOrientation.Horizontal, false, true, false), // 22
            Laser("Lazer_Diagonal_Left", Lazer.LazerOrientation.DiagonalLeft, false, false, false), // 23
            Laser("Lazer_Diagonal_Right", Lazer.LazerOrientation.DiagonalRight, false, false, false), // 24
            Laser("Lazer_Quick_OnOff", Lazer.LazerOrientation.Vertical, true, false, true), // 25
            Electric(), // 26
            AstroidField(), // 27
            Hidden(), // 28
        };
        foreach (GameObject prefab in prefabs)
        {
            // Templates are switched off so none of them is in play as a live obstacle. Only the
            // copies the pool makes from them take part.
            prefab.SetActive(false);
        }
        // Each template becomes one startup pool of size 2, in array order.
        pool.gameObject.AddComponent<ObjectPool>().startupPools = prefabs.Select(p => new ObjectPool.StartupPool { prefab = p, size = 2 }).ToArray();

        // The block template is made directly rather than through Make, so it gets no
        // ObjectParameters and no art. It sits under the pool root but is not in the startup pool
        // list.
        GameObject cube = global::Build.Obj("Cube", pool, typeof(Rigidbody2D), typeof(CubeHolder));
        // A kinematic body is not moved by gravity or forces, so a block stays where it is placed.
        cube.GetComponent<Rigidbody2D>().isKinematic = true;
        cube.SetActive(false);
        global::Build.Obj("CubeManager", null).AddComponent<CubeManager>().cubePrefab = cube;

        BuildSpriteManager();
        BuildStars();
    }

    /// <summary>
    /// An object with its placeholder sprite (which also sizes its colliders) and ObjectParameters;
    /// parts of a group keep their scale when the group is resized.
    /// </summary>
    static GameObject Make(string name, Transform parent, string tag, float width, float height, int layer = 0)
    {
        // A width of 0 marks a group holder, such as a coin line, the powerup pair or the asteroid
        // field. It gets a bare object with no sprite; its visible parts are its children.
        GameObject obj = width > 0 ? global::Build.Renderer(name, parent, width, height).gameObject : global::Build.Obj(name, parent);
        obj.tag = tag;
        obj.layer = layer;
        // For example, Coins_Line itself gets false because its parent is the pool root. Each Coin
        // under it gets true.
        obj.AddComponent<ObjectParameters>().dontResize = parent != pool;
        return obj;
    }

    static SpriteRenderer Part(string name, GameObject parent, float width, float height, float x = 0, float y = 0)
    {
        SpriteRenderer part = global::Build.Renderer(name, parent.transform, width, height);
        // The offset is local to the parent, because Renderer parents the object without keeping
        // its world position.
        part.transform.localPosition = new Vector3(x, y, 0);
        return part;
    }

    static T Collider<T>(GameObject obj, bool trigger) where T : Collider2D
    {
        T collider = obj.AddComponent<T>();
        // A trigger collider reports overlaps without pushing anything. Gates, coins, pickups,
        // ships, lasers and the electric field are triggers; rocks and floating asteroids are
        // solid.
        collider.isTrigger = trigger;
        return collider;
    }

    /// <summary>A kinematic body without gravity: the scripts make it dynamic when it flies.</summary>
    static void Body(GameObject obj)
    {
        Rigidbody2D body = obj.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        body.gravityScale = 0;
    }

    static AnimationEvent Event(string function, float time, int value = 0)
    {
        // DontRequireReceiver lets an event fire on an object that has no matching method without
        // raising an error. intParameter carries the value the receiving method gets, as the 1 and
        // 0 of the electric field show.
        return new AnimationEvent { functionName = function, time = time, intParameter = value, messageOptions = SendMessageOptions.DontRequireReceiver };
    }

    /// <summary>A sprite part whose animator plays one clip, firing the clip's events.</summary>
    static GameObject Animated(string name, GameObject parent, float width, float height, float length, bool loop, params AnimationEvent[] events)
    {
        GameObject part = Part(name, parent, width, height).gameObject;
        // The state is the name without underscores, e.g. LazerLinesAnimationTURN, as Lazer plays it.
        part.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(name, new AnimationClip(name.Replace("_", ""), length, loop, events));
        return part;
    }

    static GameObject Gate(string name, bool bonus)
    {
        // At 1440 wide the gate spans the full width of the view, twice the 720 half-extent used
        // by the star field.
        GameObject gate = Make(name, pool, GameParameters.PREFAB_GENERAL, 1440, 40);
        Collider<BoxCollider2D>(gate, true);
        gate.AddComponent<NewLevel>().bonusLevel = bonus;
        // A spinning star marks the gate; Rotation gets speed 90.
        Part(name + "_Star", gate, 60, 60).gameObject.AddComponent<Rotation>().rotationSpeed = 90;
        return gate;
    }

    static GameObject Coins(string name, float dx, float dy)
    {
        GameObject group = Make(name, pool, GameParameters.PREFAB_COLLECTIBLE, 0, 0);
        // i runs from -2 to 2, giving five coins. For Coins_Line (dx 90) they sit at x = -180,
        // -90, 0, 90 and 180. Coins_Column uses dy instead, so the same steps run along y.
        for (int i = -2; i <= 2; i++)
        {
            GameObject coin = Make("Coin", group.transform, "Collectible", 50, 50);
            coin.transform.localPosition = new Vector3(i * dx, i * dy, 0);
            Collider<CircleCollider2D>(coin, true);
            // Each coin gets its own kinematic body, so it can be moved on its own once the
            // scripts make it dynamic.
            Body(coin);
            coin.AddComponent<Collectible>();
        }
        return group;
    }

    static GameObject Pickup(GameObject obj, bool isFuel)
    {
        obj.AddComponent<Animator>();
        Collider<CircleCollider2D>(obj, true);
        global::Build.Particles("Powerup_ParticleSystem", obj.transform);
        // isFuel is the only difference between pool ids 4 and 5.
        obj.AddComponent<Powerup>().isFuel = isFuel;
        return obj;
    }

    static GameObject PowerupPair()
    {
        GameObject group = Make("Powerup_Pair", pool, GameParameters.PREFAB_POWERUP, 0, 0);
        // The pair holds one plain pickup 100 to the left and one fuel pickup 100 to the right.
        // Both are parts, so neither is resized with the group.
        Pickup(Make("Powerup", group.transform, GameParameters.PREFAB_GENERAL, 90, 90), false).transform.localPosition = new Vector3(-100, 0, 0);
        Pickup(Make("Powerup", group.transform, GameParameters.PREFAB_GENERAL, 90, 90), true).transform.localPosition = new Vector3(100, 0, 0);
        return group;
    }

    static PolygonCollider2D[] Shapes(GameObject obj, int count)
    {
        // Adds count solid polygon colliders to the same object; ToArray runs the Select at once.
        // The counts used (4 for the small shapes, 3 for the wide ones) match the sprite counts
        // that Numbered gives the matching SpriteManager arrays.
        return Enumerable.Range(0, count).Select(i => Collider<PolygonCollider2D>(obj, false)).ToArray();
    }

    static GameObject Rock()
    {
        GameObject astroid = Make("Static_Astroid", pool, "Obstacle", 120, 120);
        StaticAstroid script = astroid.AddComponent<StaticAstroid>();
        script.astroidColliderArr = Shapes(astroid, 4);
        script.canRotate = true;
        return astroid;
    }

    static GameObject WideRock()
    {
        GameObject astroid = Make("Wide_Static_Astroid", pool, "Obstacle", 400, 140);
        WideStaticAstroid script = astroid.AddComponent<WideStaticAstroid>();
        script.wideColliderArr = Shapes(astroid, 3);
        // mikous and tuzzBeer are placed at the same offset, 90 above the centre.
        script.mikous = Part("Mikous", astroid, 60, 60, 0, 90).gameObject;
        script.tuzzBeer = Part("TuzzBeer", astroid, 60, 60, 0, 90).gameObject;
        return astroid;
    }

    static GameObject Floating(string name, Transform parent, float size, float deductFuel, int shake)
    {
        GameObject astroid = Make(name, parent, "FloatingAstroid", size, size);
        Body(astroid);
        Collider<CircleCollider2D>(astroid, false);
        FloatingAstroid script = astroid.AddComponent<FloatingAstroid>();
        script.deductFuelAmount = deductFuel;
        script.shakeAmount = shake;
        // Top-level templates (ids 9 and 10) get no holder. Each asteroid built inside
        // Astroid_Field or Hidden_Astroid gets that group's transform.
        script.prefabHolder = parent == pool ? null : parent;
        return astroid;
    }

    static GameObject Flying(string name, bool straight)
    {
        GameObject astroid = Make(name, pool, "FireObstacle", 110, 110, 11);
        Body(astroid);
        Collider<CircleCollider2D>(astroid, false);
        FlyingAstroid script = astroid.AddComponent<FlyingAstroid>();
        script.isStaright = straight;
        // Speeds are set as-is, with maxSpeed above minSpeed.
        script.minSpeed = 60000;
        script.maxSpeed = 90000;
        script.deductFuelAmount = 0.2f;
        script.shakeAmount = 10;
        script.flameHolder = global::Build.Particles("Flame_Holder", astroid.transform).gameObject;
        return astroid;
    }

    static GameObject Sat()
    {
        GameObject satellite = Make("Satellite", pool, "Obstacle", 140, 100, 11);
        Body(satellite);
        Collider<BoxCollider2D>(satellite, false);
        satellite.AddComponent<Satellite>();
        return satellite;
    }

    /// <summary>
    /// A ship starts 200 past a side edge and counts as gone once three half-widths past it, so
    /// its sprite is at least 134 wide, or it would be recycled as soon as it comes down in view.
    /// </summary>
    static GameObject Ship(string name, Spaceship.shipSizeEnum size, float width, float height)
    {
        GameObject ship = Make(name, pool, "Obstacle", width, height, 11);
        Body(ship);
        Collider<BoxCollider2D>(ship, true);
        Spaceship script = ship.AddComponent<Spaceship>();
        script.shipSize = size;
        script.forceAmount = 60000;
        // The rocket fire sits at the ship's bottom edge, for example at y = -70 for the 140-high
        // small ship.
        global::Build.Particles("Rocket_Fire", ship.transform).transform.localPosition = new Vector3(0, -height / 2, 0);
        return ship;
    }

    static GameObject Moving(string name, bool small, int shapes, float width, float height)
    {
        GameObject astroid = Make(name, pool, "Obstacle", width, height);
        Body(astroid);
        MovingObstacle script = astroid.AddComponent<MovingObstacle>();
        script.small = small;
        // small and wide are always opposites here, so each moving asteroid is exactly one kind.
        script.wide = !small;
        script.movingAstroidPolyArr = Shapes(astroid, shapes);
        return astroid;
    }

    static GameObject Dancing()
    {
        GameObject dancing = Make("Dancing_Astroids", pool, "Obstacle", 40, 40);
        dancing.AddComponent<DancingAstroids>();
        // The holder's own 40 x 40 sprite has no collider. Only the two asteroids, 170 either
        // side, are tagged Obstacle and can be hit.
        foreach (float x in new[] { -170f, 170f })
        {
            GameObject astroid = Part("Dancing_Astroid", dancing, 100, 100, x).gameObject;
            astroid.tag = "Obstacle";
            Collider<CircleCollider2D>(astroid, false);
        }
        return dancing;
    }

    static GameObject Planet()
    {
        GameObject planet = Make("Static_Planet", pool, "Obstacle", 300, 300);
        Collider<CircleCollider2D>(planet, false);
        StaticPlanet script = planet.AddComponent<StaticPlanet>();
        // The ring is given as a one-element array.
        script.ringParticleSystem = new[] { global::Build.Particles("Planet_Ring", planet.transform) };
        script.giraff = Part("Giraff", planet, 80, 80, 0, 170).gameObject;
        Part("Planet_Crater", planet, 60, 60, 60, 40);
        // The planet's pull, wider than the planet.
        GameObject lure = global::Build.Obj("Planet_Lure", planet.transform, typeof(TEMPLURE));
        // A radius of 350 reaches well past the planet's 300-wide sprite, whose half-width is 150.
        Collider<CircleCollider2D>(lure, true).radius = 350;
        return planet;
    }

    /// <summary>
    /// A laser between two balls. On/off lasers cycle on their animation events: the TURN clip
    /// switches the collider on and then the laser (SetLazer.ActivateLazer), the TURNOFF clip
    /// switches the collider off and waits for the next turn (SetLazer.WaitAndLazer).
    /// </summary>
    static GameObject Laser(string name, Lazer.LazerOrientation orientation, bool onOff, bool rotating, bool quick)
    {
        GameObject lazer = Make(name, pool, "FireObstacle", 560, 24);
        Collider<BoxCollider2D>(lazer, true);
        // The beam is 560 wide, so it spans -280 to 280. Each 40-wide ball centred at ±290 covers
        // 270 to 310 and caps one end.
        Part("Lazer_Ball_Left", lazer, 40, 40, -290);
        Part("Lazer_Ball_Right", lazer, 40, 40, 290);
        Part("Lazer_Lines_Animation_ON", lazer, 560, 24);
        Part("Lazer_Light_Animation_ON", lazer, 560, 60);
        // Only on/off lasers (ids 21 and 25) get the four TURN and TURNOFF parts.
        if (onOff)
        {
            // In the 0.5 s TURN clip the collider comes on at 0.45 s, just before ActivateLazer at
            // 0.5 s. Only the Lines parts carry events and a SetLazer, so the Light parts just
            // animate.
            Animated("Lazer_Lines_Animation_TURN", lazer, 560, 24, 0.5f, false, Event("ActivateCollider", 0.45f), Event("ActivateLazer", 0.5f)).AddComponent<SetLazer>();
            Animated("Lazer_Light_Animation_TURN", lazer, 560, 60, 0.5f, false);
            // In the 0.3 s TURNOFF clip the collider goes off at 0.1 s, and WaitAndLazer fires at
            // the clip's end, 0.3 s.
            Animated("Lazer_Lines_Animation_TURNOFF", lazer, 560, 24, 0.3f, false, Event("DisableCollider", 0.1f), Event("WaitAndLazer", 0.3f)).AddComponent<SetLazer>();
            Animated("Lazer_Light_Animation_TURNOFF", lazer, 560, 60, 0.3f, false);
        }
        Lazer script = lazer.AddComponent<Lazer>();
        script.lazerOrientation = orientation;
        script.isOnOff = onOff;
        script.rotateableLazer = rotating;
        script.quickLazer = quick;
        return lazer;
    }

    /// <summary>
    /// An electric field whose looping animation switches its collider on for 1.2 s of every 2 s.
    /// </summary>
    static GameObject Electric()
    {
        GameObject field = Make("Electric_Field", pool, "Electrify", 420, 60);
        Collider<BoxCollider2D>(field, true);
        field.AddComponent<Electrify>().fuelDeductAmount = 0.15f;
        // The looping 2 s clip sends SetParentCollider with 1 at 0 s and with 0 at 1.2 s.
        // SetCollider on this child receives both events, on the same object as the animator.
        Animated("Electrify_Animation", field, 420, 60, 2f, true, Event("SetParentCollider", 0f, 1), Event("SetParentCollider", 1.2f, 0)).AddComponent<SetCollider>();
        return field;
    }

    static GameObject AstroidField()
    {
        GameObject field = Make("Astroid_Field", pool, GameParameters.PREFAB_GENERAL, 0, 0);
        field.AddComponent<ObstacleHolder>();
        // Three asteroids at fixed offsets. Because each has the field as its parent, each gets
        // dontResize true and the field as its prefabHolder.
        foreach (Vector3 at in new[] { new Vector3(-250, 0, 0), new Vector3(0, 150, 0), new Vector3(250, -50, 0) })
        {
            Floating("Floating_Astroid", field.transform, 100, 0.1f, 0).transform.localPosition = at;
        }
        return field;
    }

    /// <summary>A marker whose asteroid only comes out once the marker is seen (Visibility).</summary>
    static GameObject Hidden()
    {
        GameObject marker = Make("Hidden_Astroid", pool, GameParameters.PREFAB_GENERAL, 60, 60);
        GameObject astroid = Floating("Floating_Astroid", marker.transform, 100, 0.1f, 0);
        // The obstacle is looked up on the asteroid made just above, which is a child of the
        // marker.
        marker.AddComponent<Visibility>().myObstacle = astroid.GetComponent<Obstacle>();
        return marker;
    }

    /// <summary>Placeholder sprites named with the digit that picks each shape's collider.</summary>
    static Sprite[] Numbered(string name, int count, float width, float height)
    {
        // Range starts at 1, so for example count 4 gives Astroid_Small_1 to Astroid_Small_4.
        return Enumerable.Range(1, count).Select(i => global::Build.Art(name + "_" + i, width, height)).ToArray();
    }

    static void BuildSpriteManager()
    {
        SpriteManager sprites = global::Build.Obj("SpriteManager", null).AddComponent<SpriteManager>();
        // The small sprites count 4 and the wide ones 3, the same as the collider counts of the
        // matching rock and moving asteroid templates.
        sprites.smallStaticAstroidSpriteArr = Numbered("Astroid_Small", 4, 120, 120);
        sprites.wideStaticAstroidSpriteArr = Numbered("Astroid_Wide", 3, 400, 140);
        sprites.smallMovingAstroidSpriteArr = Numbered("Astroid_MovingSmall", 4, 120, 120);
        sprites.wideMovingAstroidSpriteArr = Numbered("Astroid_MovingWide", 3, 360, 130);
        sprites.heartAnimator = global::Build.Controller("Heart", "Heart");
        sprites.fuelAnimator = global::Build.Controller("Fuel", "Fuel");
        sprites.slowmoSprite = global::Build.Art("Slowmo", 90, 90);
        sprites.bottleSprite = global::Build.Art("Bottle", 90, 90);
        sprites.magnetSprite = global::Build.Art("Magnet", 90, 90);
        sprites.collectibleSprites = new[] { global::Build.Art("Coin", 50, 50) };
        sprites.firstLineLazer = global::Build.Art("Lazer_Lines_First", 560, 24);
        sprites.firstLightLazer = global::Build.Art("Lazer_Light_First", 560, 60);
        sprites.lastLineLazer = global::Build.Art("Lazer_Lines_Last", 560, 24);
        sprites.lastLightLazer = global::Build.Art("Lazer_Light_Last", 560, 60);
    }

    /// <summary>Stars scattered over the 720 x 1280 half-extents of the game view; every third a mini star.</summary>
    static void BuildStars()
    {
        Transform manager = global::Build.Obj("BackgroundManager", null, typeof(BackgroundManager)).transform;
        // A fixed seed gives the same star layout on every run.
        System.Random random = new System.Random(1);
        for (int i = 0; i < 24; i++)
        {
            // Of i = 0 to 23, every index divisible by 3 (0, 3, …, 21) makes a mini star. That
            // gives 8 mini stars at 3 x 3 and 16 stars at 6 x 6.
            bool mini = i % 3 == 0;
            SpriteRenderer star = global::Build.Renderer("Star", manager, mini ? 3 : 6, mini ? 3 : 6);
            // Next's upper bound is exclusive, so x falls in -720 to 719 and y in -1280 to 1279. z
            // = 10 puts the stars behind the objects at z = 0, as seen from the camera at z = -10.
            star.transform.localPosition = new Vector3(random.Next(-720, 720), random.Next(-1280, 1280), 10);
            star.gameObject.AddComponent<BackgroundStar>().miniStar = mini;
        }
    }
}

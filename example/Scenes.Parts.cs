/*
 * The level's parts, as the prefabs and scene objects of the Unity project held them: the player
 * car with every child that Car, its wheels and TurnOffMe look up, the zombie and doll prefabs, the
 * bullet and gun, the rear weapon on its chain, the props that PuttRandomly and SimplePlacer lay
 * out, the bombing KillTimeArea, the laser, the light and the water. Tuning fields are set to
 * values that play sensibly in the stand-in engine's plain physics.
 */
using Calretro.Game;
using Calretro.Game.Car;
using Calretro.Game.Car.CrushBullet;
using Calretro.Game.Car.DeployZombie;
using Calretro.Game.Car.Guns;
using Calretro.Game.Car.Knifes;
using Calretro.Game.Enemy;
using Calretro.Game.Enemy.Zombie;
using Calretro.Game.Enemy.Zombie.Big;
using Calretro.Game.MyCamera;
using Calretro.Game.PuttRandomly;
using UnityEngine;

namespace Calretro.Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The particle children under each FallOutUnder side, one per emitting ground.
        /// </summary>
        public static readonly string[] EMITS = { "sand", "water", "oil" };

        #region Car

        /// <summary>
        /// The player car, tagged Player on the Player layer, with a Rigidbody and its children:
        /// WheelColliders and WheelTransform (FL, FR, RL, RR), "Collider To Destroy" and
        /// "Collider Friction" (trigger colliders with ColliderHit), ColliderTop, ColliderBottom,
        /// sound (SoundsHit), car (the body mesh), knifes (KnifesManager and one knife), Guns
        /// (GunManager and the machine, fire and rocket guns), FallOutUnder with its two sides, and
        /// WeaponsBack (WeaponsBackManager and one rear weapon on a chain of joints).
        /// </summary>
        public static Car PlayerCar(Vector3 position)
        {
            var root = Obj("Car", null, position, LayersManager.LAYER_INDEX_PLAYER);
            root.tag = "Player";
            var body = root.AddComponent<Rigidbody>();
            body.mass = 50f;
            var t = root.transform;

            // wheels: colliders that move the body, and their visuals
            var colliders = Obj(Car.WHEELS, t, Vector3.zero, LayersManager.LAYER_INDEX_WHEELS);
            var visuals = Obj(Car.WHEELS_TRANSFORM, t);
            string[] names = { Car.WHEELS_FL, Car.WHEELS_FR, Car.WHEELS_RL, Car.WHEELS_RR };
            Vector3[] at = { new Vector3(-0.85f, 0.4f, 1.3f), new Vector3(0.85f, 0.4f, 1.3f),
                new Vector3(-0.85f, 0.4f, -1.3f), new Vector3(0.85f, 0.4f, -1.3f) };
            for (int i = 0; i < names.Length; i++)
            {
                var wheel = Obj(names[i], colliders.transform, at[i], LayersManager.LAYER_INDEX_WHEELS).AddComponent<WheelCollider>();
                wheel.radius = 0.4f;
                MeshOf(Obj(names[i], visuals.transform, at[i]), 0.4f);
            }

            // trigger colliders: layer-10 contact ends the run, layer-13 contact pushes props
            var destroy = Obj("Collider To Destroy", t, Vector3.zero, LayersManager.LAYER_INDEX_PLAYER);
            Box(destroy, new Vector3(0, 0.6f, 0), new Vector3(1.8f, 1.2f, 3.8f), true);
            destroy.AddComponent<ColliderHit>();
            var friction = Obj("Collider Friction", t, Vector3.zero, LayersManager.LAYER_INDEX_PLAYER);
            Box(friction, new Vector3(0, 0.6f, 0), new Vector3(2.4f, 1.2f, 4.4f), true);
            friction.AddComponent<ColliderHit>();
            Box(Obj("ColliderTop", t, Vector3.zero, LayersManager.LAYER_INDEX_PLAYER), new Vector3(0, 1.3f, -0.2f), new Vector3(1.6f, 0.4f, 2.2f), false);
            Box(Obj("ColliderBottom", t, Vector3.zero, LayersManager.LAYER_INDEX_PLAYER), new Vector3(0, 0.6f, 0), new Vector3(1.8f, 0.5f, 3.8f), false);

            var sound = Obj("sound", t);
            sound.AddComponent<AudioSource>();
            sound.AddComponent<SoundsHit>();

            MeshOf(Obj("car", t, new Vector3(0, 0.8f, 0)), 1f);

            // knifes: the children are the knives, inactive until KnifesManager picks one
            var knifes = Obj("knifes", t);
            var knife = Obj("knife", knifes.transform, new Vector3(0, 0.5f, 2.3f));
            knife.SetActive(false);
            MeshOf(knife, 0.5f);
            var knifesManager = knifes.AddComponent<KnifesManager>();
            knifesManager.reach = 1.5f;
            knifesManager.power = 1;

            // guns: one of each type, inactive until GunManager picks one
            var guns = Obj("Guns", t, new Vector3(0, 1.5f, 0));
            CarGun(guns.transform, "machine", Calretro.Game.Car.Guns.Gun.Type.machine, Bullet.Type.normal, 0.3f);
            CarGun(guns.transform, "fire", Calretro.Game.Car.Guns.Gun.Type.fire, Bullet.Type.fire, 0.2f);
            CarGun(guns.transform, "rocket", Calretro.Game.Car.Guns.Gun.Type.rocket, Bullet.Type.explo, 0.8f);
            guns.AddComponent<GunManager>();

            // surface particles under each side
            var fall = Obj("FallOutUnder", t);
            Side(fall.transform, "side left", new Vector3(-0.9f, 0.3f, 0));
            Side(fall.transform, "side right", new Vector3(0.9f, 0.3f, 0));
            fall.AddComponent<FallOutUnder>();

            // rear weapons: child n - 1 is the weapon curshAttach n
            var back = Obj("WeaponsBack", t);
            RearWeapon(back.transform, "1");
            back.AddComponent<WeaponsBackManager>();

            var car = root.AddComponent<Car>();
            car.lowestSteerAtSpeed = 40f;
            car.lowSpeedSteerAngel = 35f;
            car.highSpeedSteerAngel = 15f;
            car.decellarationSpeed = 10f;
            car.maxTorque = 40f;
            car.topSpeed = 40f;
            car.maxReverseSpeed = 20f;
            car.maxBrakeTorque = 60f;
            car.centerOfMass = new Vector3(0, 0.3f, 0);
            car.destroyShowPrefab = WreckPrefab();
            return car;
        }

        /// <summary>
        /// The zombie deployer on the car: ZombieSmall prefabs spawned in a ring around it.
        /// </summary>
        public static DeplayZombie Deployer(GameObject car)
        {
            var deploy = car.AddComponent<DeplayZombie>();
            deploy.zombies = new ZombieEnemy[] { ZombiePrefab() };
            deploy.discardRay = 8f;
            deploy.maxZombiesPut = 10;
            return deploy;
        }

        /// <summary>
        /// A gun under the car's Guns: Gun with its own Bullet prefab, inactive.
        /// </summary>
        public static Gun CarGun(Transform guns, string name, Gun.Type type, Bullet.Type bulletType, float pause)
        {
            var go = Obj(name, guns);
            go.SetActive(false);
            MeshOf(go, 0.3f);
            var gun = go.AddComponent<Gun>();
            gun.type = type;
            gun.bullet = BulletPrefab("bullet_" + name, bulletType);
            gun.range = 15f;
            gun.pause = pause;
            gun.maxAmmo = 40;
            return gun;
        }

        /// <summary>
        /// A bullet prefab: Bullet with its "sprite" child.
        /// </summary>
        public static Bullet BulletPrefab(string name, Bullet.Type type)
        {
            var go = EngineHost.Prefab(name);
            MeshOf(Obj("sprite", go.transform), 0.1f);
            var bullet = go.AddComponent<Bullet>();
            bullet.type = type;
            bullet.speed = 20f;
            bullet.live = 2.5f;
            bullet.power = 1;
            return bullet;
        }

        /// <summary>
        /// A FallOutUnder side: a marker with one ParticleSystem child per emitting ground.
        /// </summary>
        public static Transform Side(Transform fall, string name, Vector3 local)
        {
            var side = Obj(name, fall, local);
            foreach (var e in EMITS)
            {
                Obj(e, side.transform).AddComponent<ParticleSystem>();
            }
            return side.transform;
        }

        /// <summary>
        /// A rear weapon (inactive): two chain links and the weapon body with CurshingBullet, each
        /// a Rigidbody whose Joint is connected to the next link toward the car, the first link to
        /// the rig's "hook", a kinematic body with no Joint just behind the car, so that the
        /// chain's walk ends there and not at the car. Each link has a "chain" visual and an
        /// inactive "fx_broken".
        /// </summary>
        public static CurshingBullet RearWeapon(Transform back, string name)
        {
            var rig = Obj(name, back);
            rig.SetActive(false);
            var hook = Obj("hook", rig.transform, new Vector3(0, 0.5f, -2f)).AddComponent<Rigidbody>();
            hook.isKinematic = true;
            var link1 = ChainLink(rig.transform, "link 1", new Vector3(0, 0.5f, -3f), hook);
            var link2 = ChainLink(rig.transform, "link 2", new Vector3(0, 0.5f, -4.2f), link1);
            var weapon = ChainLink(rig.transform, "weapon", new Vector3(0, 0.5f, -5.4f), link2);
            var sphere = weapon.gameObject.AddComponent<SphereCollider>();
            sphere.radius = 0.6f;
            MeshOf(Obj("sprite", weapon.transform), 0.6f);
            var crush = weapon.gameObject.AddComponent<CurshingBullet>();
            crush.power = 1;
            crush.showFxTime = 2f;
            return crush;
        }

        static Rigidbody ChainLink(Transform parent, string name, Vector3 local, Rigidbody connected)
        {
            var go = Obj(name, parent, local, LayersManager.LAYER_INDEX_CHAIN);
            MeshOf(Obj("chain", go.transform), 0.2f);
            Obj("fx_broken", go.transform).SetActive(false);
            var body = go.AddComponent<Rigidbody>();
            body.mass = 5f;
            var joint = go.AddComponent<HingeJoint>();
            joint.connectedBody = connected;
            return body;
        }

        /// <summary>
        /// The wreck shown where the car was destroyed; it shakes the camera.
        /// </summary>
        public static GameObject WreckPrefab()
        {
            var go = EngineHost.Prefab("wreck");
            MeshOf(go, 1f);
            var shake = go.AddComponent<CameraShake>();
            shake.shakeScale = 1f;
            shake.maxTimeActive = 0.3f;
            return go;
        }

        #endregion Car

        #region Zombies

        /// <summary>
        /// The ZombieSmall prefab: root on the Enemy layer with a trigger SphereCollider, child
        /// "sprite" with an Animation holding zom_mini_idle and zom_mini_walk, and its dolls.
        /// </summary>
        public static ZombieSmall ZombiePrefab()
        {
            var go = EngineHost.Prefab("ZombieSmall");
            go.layer = LayersManager.LAYER_INDEX_ENEMY;
            var sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.center = new Vector3(0, 0.9f, 0);
            sphere.radius = 0.6f;

            var sprite = Obj("sprite", go.transform);
            MeshOf(sprite, 0.5f);
            var anim = sprite.AddComponent<Animation>();
            anim.AddClip(new AnimationClip { length = 1f }, "zom_mini_idle");
            anim.AddClip(new AnimationClip { length = 0.8f }, "zom_mini_walk");

            var zombie = go.AddComponent<ZombieSmall>();
            zombie.dieDoll = DollPrefab("dieDoll", true);
            zombie.exploDoll = DollPrefab("exploDoll", false);
            zombie.cutDoll = DollPrefab("cutDoll", false);
            zombie.fireDoll = DollPrefab("fireDoll", false);
            zombie.dollLiveTime = 5f;
            zombie.eyeRadius = 14f;
            zombie.moveSpeed = 2.5f;
            zombie.animSpeedIdle = 1f;
            zombie.animSpeedWalk = 1f;
            zombie.hitCountValue = 1;
            return zombie;
        }

        /// <summary>
        /// A doll prefab; the die doll has a "Bone_torso" child with a Rigidbody.
        /// </summary>
        public static GameObject DollPrefab(string name, bool torso)
        {
            var go = EngineHost.Prefab(name);
            go.layer = LayersManager.LAYER_INDEX_RAG;
            if (torso)
            {
                var bone = Obj("Bone_torso", go.transform, new Vector3(0, 0.9f, 0), LayersManager.LAYER_INDEX_RAG);
                MeshOf(bone, 0.4f);
                bone.AddComponent<Rigidbody>().mass = 1f;
            }
            else
            {
                MeshOf(go, 0.4f);
            }
            return go;
        }

        #endregion Zombies

        #region Props

        /// <summary>
        /// A crash prop (layer 13): StaticCrash with its collider, a "sprite" and an inactive
        /// "crash" holding debris with Rigidbodies.
        /// </summary>
        public static GameObject CrashPrefab(string name)
        {
            var go = EngineHost.Prefab(name);
            go.layer = LayersManager.LAYER_INDEX_ENVIRONMENT_CRASH;
            Box(go, new Vector3(0, 0.6f, 0), new Vector3(1.2f, 1.2f, 1.2f), false);
            MeshOf(Obj("sprite", go.transform), 0.6f);
            var crash = Obj("crash", go.transform);
            crash.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                var piece = Obj("piece " + i, crash.transform, new Vector3(0.3f * (i - 1), 0.5f, 0), LayersManager.LAYER_INDEX_RAG);
                MeshOf(piece, 0.3f);
                piece.AddComponent<Rigidbody>().mass = 1f;
            }
            go.AddComponent<StaticCrash>().showDestructionTime = 5f;
            return go;
        }

        /// <summary>
        /// An obstacle (layer 10, ends the run on contact): StaticShake with its collider and a
        /// "sprite" whose Animation shakes.
        /// </summary>
        public static GameObject ShakePrefab(string name)
        {
            var go = EngineHost.Prefab(name);
            go.layer = LayersManager.LAYER_INDEX_ENVIRONMENT_STATIC;
            Box(go, new Vector3(0, 1f, 0), new Vector3(1.5f, 2f, 1.5f), false);
            var sprite = Obj("sprite", go.transform);
            MeshOf(sprite, 1f);
            sprite.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "shake");
            go.AddComponent<StaticShake>();
            return go;
        }

        /// <summary>
        /// Emitting ground (layer 14): a flat collider with StaticEmit naming the particles to start.
        /// </summary>
        public static GameObject EmitPrefab(string name, string emitName)
        {
            var go = EngineHost.Prefab(name);
            go.layer = LayersManager.LAYER_INDEX_ENVIRONMENT_EMIT;
            Box(go, new Vector3(0, 0.05f, 0), new Vector3(5f, 0.1f, 5f), false);
            MeshOf(Obj("sprite", go.transform), 2.5f);
            go.AddComponent<StaticEmit>().emitName = emitName;
            return go;
        }

        /// <summary>
        /// A No_Walk obstacle (layer 17) that stops zombies seeing the car through it.
        /// </summary>
        public static GameObject NoWalkPrefab(string name)
        {
            var go = EngineHost.Prefab(name);
            go.layer = LayersManager.LAYER_INDEX_NO_WALK;
            Box(go, new Vector3(0, 0.5f, 0), new Vector3(6f, 2f, 0.5f), false);
            MeshOf(Obj("sprite", go.transform), 3f);
            return go;
        }

        /// <summary>
        /// One PrefabPut entry: between amount and amountMax copies of a footprint width x length,
        /// turned by quarter turns.
        /// </summary>
        public static PrefabPut Put(GameObject prefab, int amount, int amountMax, float width, float length)
        {
            return new PrefabPut
            {
                unitPrefab = prefab,
                amount = amount,
                amountMax = amountMax,
                sizeMin = new Size { width = width, length = length },
                randomRotate = true,
                onlyNintyDegrees = true,
                randomSpriteScale = true,
                spriteMin = 0.9f,
                spriteMax = 1.1f
            };
        }

        /// <summary>
        /// A PuttRandomly area of width x length centred at position.
        /// </summary>
        public static PuttRandomly Putt(string name, Vector3 position, float width, float length, params PrefabPut[] prefabs)
        {
            var putt = Obj(name, null, position).AddComponent<PuttRandomly>();
            putt.size = new Size { width = width, length = length };
            putt.prefabs = prefabs;
            return putt;
        }

        /// <summary>
        /// A SimplePlacer with one child point a local position, placing each prefab on its own point.
        /// </summary>
        public static Calretro.Game.SimplePlacer.SimplePlacer Placer(string name, Vector3 position, Vector3[] points, params GameObject[] prefabs)
        {
            var go = Obj(name, null, position);
            for (int i = 0; i < points.Length; i++)
            {
                Obj("point " + i, go.transform, points[i]);
            }
            var placer = go.AddComponent<Calretro.Game.SimplePlacer.SimplePlacer>();
            placer.pref = prefabs;
            placer.randomRotation = true;
            placer.randomNinetyDegree = true;
            return placer;
        }

        #endregion Props

        #region Hazards

        /// <summary>
        /// The airborne KillTimeArea with its marker and bomb prefabs. A bomb is a falling body on
        /// layer 10: landing on the car's "Collider To Destroy" ends the run as a crash; beside
        /// the car it lies there like any other obstacle.
        /// </summary>
        public static Calretro.Game.KillTimeArea.KillTimeArea KillTimeArea(Vector3 position)
        {
            var go = Obj("KillTimeArea", null, position);
            MeshOf(go, 1f);
            var area = go.AddComponent<Calretro.Game.KillTimeArea.KillTimeArea>();
            var marker = EngineHost.Prefab("marker");
            MeshOf(marker, 1f);
            var bomb = EngineHost.Prefab("bomb");
            bomb.layer = LayersManager.LAYER_INDEX_ENVIRONMENT_STATIC;
            MeshOf(bomb, 0.3f);
            bomb.AddComponent<Rigidbody>();
            bomb.AddComponent<SphereCollider>().radius = 0.3f;
            area.showUnitDown = marker;
            area.bombUnit = new Calretro.Game.KillTimeArea.KillTimeArea.BombArea { width = 2f, area = new Vector2(4f, 4f), bomb = bomb, count = 3 };
            area.areaRay = 10f;
            area.timeToThrow = 2f;
            area.showTime = 5f;
            area.dumpTime = 2f;
            area.delayThrowTime = 1f;
            return area;
        }

        /// <summary>
        /// A laser pair (not in the levels: the big zombie that switches it on is not in the
        /// project): LaserManager with an AudioSource, children laserL and laserR, each with a
        /// "point" child holding a LineRenderer; the beams run from each laser to its point.
        /// </summary>
        public static LaserManager Laser(Vector3 position, Vector3 direction)
        {
            var go = Obj("Laser", null, position);
            go.AddComponent<AudioSource>();
            foreach (var side in new[] { "laserL", "laserR" })
            {
                var x = side == "laserL" ? -0.5f : 0.5f;
                var laser = Obj(side, go.transform, new Vector3(x, 0, 0));
                Obj("point", laser.transform, direction.normalized).AddComponent<LineRenderer>();
            }
            return go.AddComponent<LaserManager>();
        }

        #endregion Hazards

        #region Scenery

        /// <summary>
        /// The sun: a Light with LightShadow.
        /// </summary>
        public static Light SunLight()
        {
            var go = Obj("Directional Light", null, new Vector3(0, 30, 0));
            var light = go.AddComponent<Light>();
            go.AddComponent<LightShadow>();
            return light;
        }

        /// <summary>
        /// The water: a grid mesh of columns x rows vertices with FXWave.
        /// </summary>
        public static FXWave Water(Vector3 position, int columns, int rows)
        {
            var go = Obj("Water", null, position);
            var vertices = new Vector3[columns * rows];
            for (int z = 0; z < rows; z++)
            {
                for (int x = 0; x < columns; x++)
                {
                    vertices[z * columns + x] = new Vector3(x * 10f, 0, z * 10f);
                }
            }
            var mesh = new Mesh();
            mesh.vertices = vertices;
            go.AddComponent<MeshFilter>().mesh = mesh;
            var wave = go.AddComponent<FXWave>();
            wave.border = new Vector2(columns, rows);
            return wave;
        }

        /// <summary>
        /// A placeholder mesh (a cube's eight corners of half size h) on a MeshFilter.
        /// </summary>
        public static MeshFilter MeshOf(GameObject go, float h)
        {
            var mesh = new Mesh();
            mesh.vertices = new[] {
                new Vector3(-h, -h, -h), new Vector3(h, -h, -h), new Vector3(h, h, -h), new Vector3(-h, h, -h),
                new Vector3(-h, -h, h), new Vector3(h, -h, h), new Vector3(h, h, h), new Vector3(-h, h, h) };
            var filter = go.AddComponent<MeshFilter>();
            filter.mesh = mesh;
            return filter;
        }

        /// <summary>
        /// A BoxCollider on go.
        /// </summary>
        public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        #endregion Scenery
    }
}

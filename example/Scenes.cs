// The scenes, built in code as Unity would load them: just the objects the scripts look up, with
// blank placeholder art (named clips, sounds and textures with nothing in them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Set on the player, and cleared from the guns' layerMask: ~(1 &lt;&lt; 8) keeps every layer
	/// except 8.
	/// </summary>
	public const int PlayerLayer = 8;

	public static void Register()
	{
		// The menu is a single object whose MenuScript does the rest.
		Engine.scenes["menu"] = () => Obj("Menu", null, typeof(MenuScript));
		Engine.scenes["selectmap"] = SelectMap;
		Engine.scenes["selectlevel"] = SelectLevel;
		Engine.scenes["shop"] = Shop;
		// scene1 through scene5 share one builder, so every level has the same layout.
		for (int i = 1; i <= 5; i++) Engine.scenes["scene" + i] = Level;
	}

	static GameObject Obj(string name, GameObject parent, params Type[] types)
	{
		// The parent's local position and rotation are reset so that the child sits at its
		// parent's origin, whatever the parent setter kept.
		GameObject go = new GameObject(name, types);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
		}
		return go;
	}

	static GameObject Ui(string name, GameObject parent, params Type[] types)
	{
		// UI objects get a RectTransform ahead of the other requested components.
		return Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
	}

	static GameObject Txt(string name, GameObject parent) { return Ui(name, parent, typeof(Text)); }

	static GameObject At(GameObject go, float x, float y, float z)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Hidden(GameObject go)
	{
		// A hidden object gets no Awake at load, because Engine.Load wakes only objects that are
		// active in the hierarchy.
		go.SetActive(false);
		return go;
	}

	/// <summary>An effect prefab that puts itself away after its time.</summary>
	static GameObject Effect(string name, string tag = "Untagged")
	{
		// Once turned into a prefab, the effect leaves the scene, so only clones of it ever run.
		GameObject go = Obj(name, null, typeof(BloodEffect), typeof(ParticleSystem));
		go.tag = tag;
		return Engine.Prefab(go);
	}

	/// <summary>
	/// Every screen that has it builds the coin panel hidden, with BuyCoinsScript on it.
	/// </summary>
	static void BuyCoinsPanel(GameObject canvas) { Hidden(Ui("Shop", canvas, typeof(BuyCoinsScript))); }

	static void SelectMap()
	{
		Obj("SelectMap", null, typeof(SelectMapScript));
		GameObject canvas = Ui("Canvas", null);
		Ui("ButtonBuyCoins", canvas);
		Ui("Image", Hidden(Ui("Image", canvas)));
		GameObject scroll = Ui("MapScroll", canvas);
		// The map buttons map1 to map5 sit under MapScroll.
		for (int i = 1; i <= 5; i++) Ui("map" + i, scroll);
		Txt("TextPrice", Ui("UnLock", canvas));
		Txt("Text", Ui("Image", Ui("TextCoins", canvas)));
		Txt("Text", Hidden(Ui("ImageToast", canvas)));
		Hidden(Ui("ImageBoxQuestion", canvas));
		Hidden(Ui("Setting", canvas));
		BuyCoinsPanel(canvas);
	}

	static void SelectLevel()
	{
		// parentList points at the panel, whose 20 children are "Button 0" to "Button 19". Each
		// one has Text, Box and Lock children, and "click Button 3" finds it by that name.
		SelectLevelScript script = Obj("SelectLevel", null, typeof(SelectLevelScript)).GetComponent<SelectLevelScript>();
		GameObject panel = Ui("Panel", Ui("Canvas", null));
		script.parentList = panel.transform;
		for (int i = 0; i < 20; i++)
		{
			GameObject button = Ui("Button " + i, panel, typeof(Button));
			Txt("Text", button);
			Ui("Box", button);
			Ui("Lock", button);
		}
	}

	static void Shop()
	{
		GameObject canvas = Ui("Canvas", null);
		Txt("TextCoins", canvas);
		Txt("TextHP", canvas);
		Ui("Image", Ui("ImageHP", canvas));
		Ui("ButtonBuyCoins", canvas);
		Txt("Text", Hidden(Ui("ImageToast", canvas)));
		Txt("TextLevel", canvas);
		Ui("Image", Hidden(Ui("ImageLoading", canvas)));
		BuyCoinsPanel(canvas);
		ShopActionScript shop = Obj("ShopAction", null, typeof(ShopActionScript)).GetComponent<ShopActionScript>();
		// Each public GameObject field of ShopActionScript gets a fresh object on the canvas,
		// named after the field. Fields whose names start with "text" get a Text component, and
		// fields of any other type are left alone.
		foreach (FieldInfo f in typeof(ShopActionScript).GetFields().Where(f => f.FieldType == typeof(GameObject)))
			f.SetValue(shop, f.Name.StartsWith("text") ? Txt(f.Name, canvas) : Ui(f.Name, canvas));
		// The gun model's single clip, idle, lasts 1 s.
		Obj("GunModel", null, typeof(Animation), typeof(rotate), typeof(rotatemodel)).GetComponent<Animation>().AddClip("idle", 1f);
	}

	static void Level()
	{
		Obj("ControlFreak", null, typeof(TouchController));
		GameObject canvas = Ui("Canvas", null);
		GameObject hub = Ui("Hub", canvas);
		Txt("TextLevel", hub);
		Txt("TextEnemy", hub);
		Txt("Text", Ui("Money", hub));
		GameObject hp = Ui("HP", hub);
		Txt("Text", hp);
		Ui("ImageHP", hp);
		Txt("Text", Ui("HPInc", hub));
		Txt("TextToast", hub);
		Txt("Text", Ui("Bullet", hub));
		Hidden(Ui("PanelGameOver", canvas));
		BuyCoinsPanel(canvas);

		// The box is centred at y = -0.5 and is 1 high, so its top face is at y = 0, just under
		// the player at y = 1.
		GameObject ground = At(Obj("Ground", null, typeof(BoxCollider)), 0, -0.5f, 0);
		ground.tag = "Terrain";
		ground.GetComponent<BoxCollider>().size = new Vector3(400, 1, 400);
		GameObject spawnPoints = Obj("SpawnPoints", null);
		spawnPoints.tag = "WPPathfinder";
		// Three spawn points at x = -6, 0 and 6, each at y 1 and z 30.
		for (int i = -1; i <= 1; i++) At(Obj("SpawnPoint", spawnPoints, typeof(MeshRenderer), typeof(MeshFilter)), 6 * i, 1, 30);
		At(Obj("Waypoints", Obj("WaypointPathfinder", null)), 0, 1, 2);

		ObjectPooler pooler = Obj("ObjectPooler", null, typeof(ObjectPooler)).GetComponent<ObjectPooler>();
		// Only Blood sets shouldExpand; the others have three and two pooled copies.
		pooler.itemsToPool = new List<ObjectPooler.ObjectPoolItem>
		{
			new ObjectPooler.ObjectPoolItem { objectToPool = Effect("Blood", "Blood"), amountToPool = 3, shouldExpand = true },
			new ObjectPooler.ObjectPoolItem { objectToPool = Effect("Smoke", "Smoke"), amountToPool = 3 },
			new ObjectPooler.ObjectPoolItem { objectToPool = Effect("Explosion", "Explosion"), amountToPool = 2 },
		};

		SpawEnemy spawner = Obj("SpawEnemy", null, typeof(SpawEnemy)).GetComponent<SpawEnemy>();
		string[] kinds = { "Beast", "NormalZombie", "FastZombie", "AxeZombie", "EnemyRobot", "EnemyM1", "EnemyM2" };
		for (int i = 0; i < kinds.Length; i++)
		{
			GameObject enemy = Obj(kinds[i], null, typeof(CapsuleCollider), typeof(NavMeshAgent), typeof(AINavTerrorist), typeof(EnemyDamage));
			enemy.tag = "Enemy";
			// Kinds map to fields by index: i = 0, Beast, goes to objectGen1, and i = 6 to
			// objectGen7. A field that does not exist makes GetField return null and SetValue
			// throw.
			typeof(SpawEnemy).GetField("objectGen" + (i + 1)).SetValue(spawner, Engine.Prefab(enemy));
		}

		// The hidden corpse object is handed both to CNController, as deadPlayer, and to
		// PlayerDamageNew, as the Transform deadReplacement.
		GameObject dead = Hidden(Obj("DeadPlayer", null));
		// The player sits 1 above its FPSController parent, which stays at the origin.
		GameObject player = At(Obj("Player", Obj("FPSController", null), typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource), typeof(CNController), typeof(PlayerDamageNew)), 0, 1, 0);
		player.tag = "Player";
		player.layer = PlayerLayer;
		// The camera, and with it the weapons, rides 0.6 above the player's origin.
		GameObject camera = At(Obj("MainCamera", player), 0, 0.6f, 0);
		camera.tag = "MainCamera";
		GameObject weapons = Obj("Weapons", camera, typeof(Animation), typeof(AudioSource), typeof(WeaponManager));
		Clips(weapons, "Run", "IdleBreath");
		GameObject bloodParticle = Effect("BloodParticle");
		Wire(player.GetComponent<CNController>(), new Dictionary<string, object>
		{
			{ "playerWeapons", weapons }, { "deadPlayer", dead }, { "bloodParticle", bloodParticle },
			{ "concrete", new[] { new AudioClip("step1"), new AudioClip("step2") } },
		});
		Wire(player.GetComponent<PlayerDamageNew>(), new Dictionary<string, object> { { "deadReplacement", dead.transform }, { "bloodParticle", bloodParticle } });

		// One set of hit effects and the mask, shared by the firearms; Weapon copies it before
		// adding its own keys.
		Dictionary<string, object> gun = new Dictionary<string, object>
		{
			{ "Blood", Effect("BloodHit") }, { "untagged", Effect("BulletMark") }, { "meleeHitEnemy", Effect("KnifeHitEnemy") },
			{ "meleeHitUntagged", Effect("KnifeMark") }, { "layerMask", new LayerMask { value = ~(1 << PlayerLayer) } },
		};
		GameObject rocket = Obj("Rocket", null, typeof(Rigidbody), typeof(BoxCollider), typeof(MyBullet));
		Obj("Trail", rocket, typeof(TrailRenderer));
		rocket.GetComponent<Rigidbody>().useGravity = false;
		rocket.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
		// Wire does no conversion: the boxed 200 fits only an int field and 3f only a float field,
		// so a field of another type keeps its default.
		Wire(rocket.GetComponent<MyBullet>(), new Dictionary<string, object> { { "type", MyBullet.BulletType.Rocket }, { "damage", 200 }, { "radius", 3f } });
		GameObject grenade = Obj("Grenade", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(DelayExpolde));
		grenade.GetComponent<CapsuleCollider>().radius = 0.1f;
		grenade.GetComponent<CapsuleCollider>().height = 0.2f;
		Wire(grenade.GetComponent<DelayExpolde>(), new Dictionary<string, object> { { "explosion", Effect("GrenadeExplosion") }, { "time", 2f } });

		// Slot order is the index shown as "holding slot": 0 Knife through 4 ShotGun, 5 AwpSniper,
		// 6 RPG, 7 Grenade.
		weapons.GetComponent<WeaponManager>().weaponArr = new[]
		{
			Weapon(weapons, "Knife", typeof(Knife), gun, "stabmiss", "stab", "midsplash", "idle", "draw"),
			Weapon(weapons, "Pistol", typeof(Pistol), gun, "idle", "shoot", "shootlast", "reload", "draw"),
			Weapon(weapons, "AKA47", typeof(AKA47), gun, "idle", "draw", "shoot", "reload"),
			Weapon(weapons, "M4a1", typeof(WeaponPistolAndScar), gun, "idle", "shoot1", "reload", "draw"),
			Weapon(weapons, "ShotGun", typeof(ShotGun), gun, "Fire", "Start_Reload", "Insert", "After_Reload", "Draw"),
			Obj("AwpSniper", weapons),
			Weapon(weapons, "RPG", typeof(RocketLauncherCS), new Dictionary<string, object> { { "projectile", Engine.Prefab(rocket).GetComponent<Rigidbody>() } }),
			Weapon(weapons, "Grenade", typeof(Grenade), new Dictionary<string, object>(gun)
				{ { "grenade", Engine.Prefab(grenade) }, { "scriptWpManager", weapons.GetComponent<WeaponManager>() } }, "Throw", "Idle", "Draw"),
		};
		// Indices 6 and 7 are the RPG and Grenade slots: the rocket's muzzle point sits 0.8 ahead
		// of the RPG, and the throw point is offset from the grenade slot.
		At(Obj("muzzle_flash", weapons.GetComponent<WeaponManager>().weaponArr[6]), 0, 0, 0.8f);
		At(Obj("posThrow", weapons.GetComponent<WeaponManager>().weaponArr[7]), 0.3f, 0, 0.5f);

		Radar radar = Obj("Radar", null, typeof(Radar)).GetComponent<Radar>();
		radar.centerObject = player.transform;
		radar.radarLocation = Radar.RadarLocationValues.TopRight;
		foreach (string t in new[] { "radarBackground", "compassBackground", "blip", "blipChasing" })
			typeof(Radar).GetField(t).SetValue(radar, new Texture(t));
	}

	static void Clips(GameObject go, params string[] clips)
	{
		// Clips whose names contain "draw" in any case, such as "Draw", last 1 s; the rest last
		// 0.5 s, so "After_Reload" gives 0.5.
		foreach (string clip in clips) go.GetComponent<Animation>().AddClip(clip, clip.ToLower().Contains("draw") ? 1f : 0.5f);
	}

	/// <summary>A weapon slot: its script, a model with the clips it plays, and a muzzle flash.</summary>
	static GameObject Weapon(GameObject weapons, string name, Type script, Dictionary<string, object> values, params string[] clips)
	{
		// Each slot gets its script, a Model child holding the clips, and a MuzzleFlash child with
		// a renderer and a light.
		GameObject w = Obj(name, weapons, script);
		GameObject model = Obj("Model", w, typeof(Animation));
		Clips(model, clips);
		GameObject flash = Obj("MuzzleFlash", w, typeof(MeshRenderer), typeof(Light));
		// The values are copied so the shared dictionary is not altered. Because the initializer
		// uses Add, passing weaponAnim, muzzleFlash or muzzleLight in values throws.
		Wire(w.GetComponent(script), new Dictionary<string, object>(values)
			{ { "weaponAnim", model }, { "muzzleFlash", flash.GetComponent<MeshRenderer>() }, { "muzzleLight", flash.GetComponent<Light>() } });
		return w;
	}

	/// <summary>Sets the script's public fields as the Inspector would: the named values, and a
	/// blank clip for each sound.</summary>
	static void Wire(object script, Dictionary<string, object> values)
	{
		// GetFields with no flags also returns public static fields, so a static AudioClip field
		// would get a blank clip too.
		foreach (FieldInfo f in script.GetType().GetFields())
			if (values.ContainsKey(f.Name) && f.FieldType.IsInstanceOfType(values[f.Name])) f.SetValue(script, values[f.Name]);
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip(f.Name));
	}
}

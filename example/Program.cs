/*
 * Runs the game's opening headlessly. It resets the engine to a "Logo" scene, builds the splash
 * objects, then steps 0.02 s frames until the sceneLoaded handler has seen "Menu" and built the
 * main menu. After half a second more, it prints which menu buttons are active, whether the sound
 * icon is the "on" sprite, each save slot with a non-blank label, and how many errors the engine
 * logged.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game's first scene. It builds the splash scene, steps
/// frames, builds the main menu when the splash loads "Menu", and prints what the menu shows.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Reset("Logo");
		GUISrc menu = null;
		// Registered before the splash exists, so a load of "Menu" in any stepped frame is caught.
		// The lambda writes menu, which the loop below polls.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			Console.WriteLine($"{Time.time:0.00}s scene loaded: {scene.name}");
			if (scene.name == "Menu") menu = Scenes.BuildMenu();
		};
		Console.WriteLine("scene: Logo");
		Scenes.BuildSplash();
		// Runs at most 150 frames of 0.02 s, which is 3 s of real time, and stops at the first
		// frame after which menu is set.
		for (int i = 0; i < 150 && menu == null; i++) Host.Step(0.02f);
		if (menu == null) { Console.WriteLine("the splash never loaded the Menu scene"); Environment.Exit(1); }
		// Lets the newly built menu run 25 more frames, so its scripts have started before their
		// state is read.
		Host.Run(0.5f);

		Console.WriteLine("main menu:");
		foreach (var b in new[] { menu.btnew, menu.btload, menu.btmore, menu.btexit })
			Console.WriteLine($"  button {b.name}: {(b.activeSelf ? "shown" : "hidden")}");
		Console.WriteLine($"  sound: {(menu.btn_audio.image.sprite == menu.img_sndon ? "on" : "off")}");
		// Each label is paired with its index before blanks are dropped, so slot numbers stay
		// true: ["A", " ", "B"] prints BT_0: A and BT_2: B.
		var slots = menu.saveds.Select((label, slot) => (label, slot)).Where(s => s.label.Trim() != "").ToList();
		Console.WriteLine($"  saved slots: {slots.Count}");
		foreach (var (label, slot) in slots) Console.WriteLine($"    BT_{slot}: {label}");
		Console.WriteLine(Host.Errors.Count == 0 ? "no engine errors" : $"{Host.Errors.Count} engine errors");
	}
}

/// <summary>The objects the splash and main-menu scenes hold, with only what their scripts look up.</summary>
public static class Scenes
{
	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject { name = name };
		// Passing false keeps the child's local position as set, rather than its world position.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static LogoSrc BuildSplash()
	{
		var logo = Make("logo");
		logo.AddComponent<Animator>();
		var src = Make("Logo").AddComponent<LogoSrc>();
		src.logo = logo;
		return src;
	}

	static GameObject Panel(string name, GameObject canvas)
	{
		var panel = Make(name, canvas, false);
		panel.AddComponent<Animator>();
		return panel;
	}

	/// <summary>The slot-button template: a prefab with a Button, its Text, Text_S and a Remove button.</summary>
	static GameObject SlotButton()
	{
		// The template is a prefab asset, so it and its children stay outside the scene and get no
		// messages.
		var prefab = Host.Prefab("Botao");
		var text = Make("Text", prefab);
		var shadow = Make("Text_S", prefab);
		var remove = Make("Remove", prefab);
		prefab.AddComponent<Button>();
		text.AddComponent<Text>();
		shadow.AddComponent<Text>();
		remove.AddComponent<Button>();
		return prefab;
	}

	public static GUISrc BuildMenu()
	{
		var canvas = Make("Canvas");
		var music = Make("Music").AddComponent<AudioSource>();
		music.loop = true;
		music.clip = Resources.Load<AudioClip>("Audio/menu");
		music.Play();
		var audio = Make("BtAudio", canvas);
		// Resources.Load hands back one cached Sprite per path, so this icon is the very object
		// later stored in img_sndon. Main compares the two by reference to print "sound on".
		audio.AddComponent<Image>().sprite = Resources.Load<Sprite>("UI/snd_on");
		var gui = Make("GUI");
		for (int i = 0; i < 4; i++) gui.AddComponent<AudioSource>();
		var more = Panel("More", canvas);
		var src = gui.AddComponent<GUISrc>();
		src.background = Make("Background", canvas).AddComponent<Image>();
		src.btnew = Make("BtNew", canvas);
		src.btload = Make("BtLoad", canvas);
		src.btmore = Make("BtMore", canvas);
		src.btexit = Make("BtExit", canvas);
		src.mnnew = Panel("MnNew", canvas);
		src.mnload = Panel("MnLoad", canvas);
		src.confirmdel = Panel("ConfirmDel", canvas);
		src.confirmext = Panel("ConfirmExit", canvas);
		src.more = more;
		src.btfec_more = Make("BtClose", more, false);
		src.scr_canvas = Make("Slots", src.mnload);
		src.pre_botao = SlotButton();
		src.img_sndon = Resources.Load<Sprite>("UI/snd_on");
		src.img_sndoff = Resources.Load<Sprite>("UI/snd_off");
		src.btn_audio = audio.AddComponent<Button>();
		src.music = music;
		src.mixer = Resources.Load<AudioMixer>("Mixer");
		// Starts empty, so Main lists no save slot unless the menu's scripts add labels.
		src.saveds = new System.Collections.Generic.List<string>();
		return src;
	}
}

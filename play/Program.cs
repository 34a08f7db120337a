// The start, doing Unity's part: it loads the title, reads a step a line, runs its frames and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main(){
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Levels.Register();
		Engine.Load("title");
		for(string line; (line = Console.ReadLine()) != null;){
			if(line.Trim() != ""){
				Console.WriteLine(Step(line));
			}
		}
	}

	// "<frames> <key or button>... <axis>=<value>...": held through the frames, pressed on the first
	public static string Step(string line){
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Input.held.Clear();
		Input.axes.Clear();
		foreach(string word in words.Skip(1)){
			string[] axis = word.Split('=');
			if(axis.Length == 2){
				Input.axes[axis[0].Replace('_', ' ')] = float.Parse(axis[1]);
			}
			else{
				Input.held.Add(word);
			}
		}
		Input.pressed.UnionWith(Input.held);
		for(int i = int.Parse(words[0]); i > 0; i--){
			Engine.Frame();
			Input.pressed.Clear();
		}
		return Shown();
	}

	static string Shown(){
		string shown = "[" + Application.loadedLevelName + "]";
		GameController gc = GameController.gc;
		if(gc){
			PlayerScript p = gc.player;
			shown += $" {p.transform.position} {p.transform.rotation.eulerAngles.y:F0}° | {gc.lootText.text} | {p.bulletsText.text} | \"{p.GetComponent<Checkintractability>().interactableText.text}\" | {Levels.fps.text}"
				+ $" | keycards {string.Join(",", p.inventory.ownedItems)} | visibility {p.visibility:F2}" + (gc.gameOverScreen.activeSelf ? " | GAME OVER" : "") + (gc.gameEndScreen.activeSelf ? " | THE END" : "");
		}
		float fade = Levels.fader.GetComponent<Image>().color.a;
		return shown + (fade > 0 ? $" | faded {fade:F2}" : "") + (UnityEngine.Screen.lockCursor ? " | cursor locked" : " | cursor free");
	}
}
